using System;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Tcp;
using Mono.Unix;
using Mono.Unix.Native;
using Torrimex.Navsuite.Common;
using Torrimex.Navsuite.Core;
using Torrimex.Navsuite.Logging;

namespace Torrimex.Navsuite.RadarServer
{
    /// <summary>
    /// The radar server program: publishes the RadarServer remoting object, starts the radar server on
    /// this master node and the own-ship sensors, and runs until Ctrl+C or SIGTERM.
    /// </summary>
    public static class RadarServerApplication
    {
        /// <summary>
        /// Starts the radar server, waits for Ctrl+C or SIGTERM, then stops it.
        /// </summary>
        public static void Main()
        {
            ChannelServices.RegisterChannel(new TcpChannel(AppSettingsHelper.ServerPort), false);
            RadarServer.Start();
            NRadarServer.Instance.Init();
            NRadarServer.Instance.HandleMasterStartingLocally();
            NavSpace.Start();
            TraceLogFilter.Default.WriteLine("Radar server started on port {0}", AppSettingsHelper.ServerPort);

            UnixSignal[] signals = new UnixSignal[] { new UnixSignal(Signum.SIGINT), new UnixSignal(Signum.SIGTERM) };
            int signal = UnixSignal.WaitAny(signals);
            TraceLogFilter.Default.WriteLine("Radar server stopping on {0}", signals[signal].Signum);

            NRadarServer.Instance.Dispose();
            RadarServerSingleton.Instance.Shutdown();
            TraceLogFilter.Default.WriteLine("Radar server stopped");
        }
    }
}
