using System.Net.NetworkInformation;

namespace Torrimex.Toolkit.NetworkTools
{
    /// <summary>
    /// Tells whether a network is available.
    /// </summary>
    public class NetworkAvailabilityHandler
    {
        private static readonly NetworkAvailabilityHandler _Instance = new NetworkAvailabilityHandler();

        private NetworkAvailabilityHandler()
        {
        }

        /// <summary>
        /// The single instance.
        /// </summary>
        public static NetworkAvailabilityHandler Instance
        {
            get { return _Instance; }
        }

        /// <summary>
        /// True when any network connection is available.
        /// </summary>
        public bool IsNetworkAvailable
        {
            get { return NetworkInterface.GetIsNetworkAvailable(); }
        }
    }
}
