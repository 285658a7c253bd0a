using System;
using Torrimex.Navsuite.CommandQueue;
using Xunit;

namespace Torrimex.Navsuite.RadarServer.Tests
{
    /// <summary>
    /// The built server program started beside the radar, stopped by SIGTERM. Its power-on action is a
    /// word that names no action, so it takes its default one: power on in standby. It runs under a German locale,
    /// whose decimal separator is a comma.
    /// </summary>
    public class StartTests
    {
        [Fact]
        public void ProgramStartsBesideTheRadarPublishesRadarServerAndStopsOnSigterm()
        {
            TestMaster.Ensure();
            using (RadarModuleProcess radar = RadarModuleProcess.StartRadar("Real"))
            using (RadarModuleProcess server = RadarModuleProcess.StartServer("Bogus"))
            {
                // Port 48100 must match the URL used for the remote proxy.
                server.WaitForLine(0, "Radar server started on port 48100", 30);
                radar.WaitForLine(0, "<- QueryAllRadar", 30);
                radar.WaitForLine(0, "<- QueryAllTargets", 30);
                // SetTransmit 0 is searched after SetPower 1, so power on must come before the
                // standby.
                radar.WaitForLine(radar.WaitForLine(0, "<- SetPower 1", 30), "<- SetTransmit 0", 30);
                radar.WaitForLine(0, "<- ConfigBoatAntennaHeight 12500 mm", 30);
                server.WaitForLine(0, "Radar Mode Data Received, length 16, state 1", 30);
                radar.WaitForLine(0, "<- WatchDog", 30);
                radar.WaitForLine(0, "<- SOG/COG", 30);

                // Proxy to the started server process, not to the RadarServer that TestMaster
                // publishes in this process.
                RadarServer remote = (RadarServer)Activator.GetObject(typeof(RadarServer), "tcp://localhost:48100/" + RadarServer.ObjectUri);
                Exception thrown;
                remote.TryExecuteCommand(new DoNothingCommand(), out thrown);
                Assert.Null(thrown);

                // SIGTERM must end the program with exit code 0.
                Assert.Equal(0, server.Terminate());
                server.WaitForLine(0, "Radar server stopped", 5);
            }
        }
    }
}
