using System.Net;
using System.Net.NetworkInformation;

namespace Torrimex.Toolkit.NetworkTools
{
    /// <summary>
    /// Helpers for the IP addresses of this host.
    /// </summary>
    public static class IPAddressListHelper
    {
        /// <summary>
        /// True when the address is a loopback address or an address of one of this host's interfaces.
        /// </summary>
        public static bool IsLocalIpAddress(IPAddress address)
        {
            if (IPAddress.IsLoopback(address))
            {
                return true;
            }
            foreach (NetworkInterface networkInterface in NetworkInterface.GetAllNetworkInterfaces())
            {
                foreach (UnicastIPAddressInformation information in networkInterface.GetIPProperties().UnicastAddresses)
                {
                    if (information.Address.Equals(address))
                    {
                        return true;
                    }
                }
            }
            return false;
        }
    }
}
