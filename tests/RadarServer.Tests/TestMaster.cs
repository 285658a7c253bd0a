using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Tcp;
using Torrimex.Navsuite.Common;

namespace Torrimex.Navsuite.RadarServer.Tests
{
    /// <summary>
    /// Makes this test process a master node for remoting: its TCP channel on App.config's ServerPort
    /// and the published RadarServer.rem, as RadarServerApplication does.
    /// </summary>
    public static class TestMaster
    {
        /// <summary>
        /// A static constructor runs once per application domain. The channel port is registered
        /// and the server started only once, however many classes call Ensure.
        /// </summary>
        static TestMaster()
        {
            ChannelServices.RegisterChannel(new TcpChannel(AppSettingsHelper.ServerPort), false);
            RadarServer.Start();
        }

        /// <summary>Registers the channel and publishes the server, once.</summary>
        public static void Ensure()
        {
        }
    }
}
