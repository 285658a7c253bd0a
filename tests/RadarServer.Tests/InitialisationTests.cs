using Xunit;

namespace Torrimex.Navsuite.RadarServer.Tests
{
    /// <summary>
    /// Power-on initialisation on the first state change.
    /// </summary>
    [Collection("Radar")]
    public class InitialisationTests
    {
        private readonly RadarFixture _Fixture;

        public InitialisationTests(RadarFixture fixture)
        {
            _Fixture = fixture;
        }

        [Fact]
        public void FirstModePacketRunsPowerOnActionAndSendsInstallationAndLastSetSettings()
        {
            RadarModuleProcess radar = _Fixture.Radar;
            // WaitForLine returns the position of the found line. The later waits start from it,
            // so they only accept commands sent after power-on.
            int power = radar.WaitForLine(0, "<- SetPower 1", 10);
            radar.WaitForLine(power, "<- SetTransmit 0", 10);
            // Several entries end before their arguments, so only the command itself is pinned.
            foreach (string command in new string[] { "ConfigBoatAntennaHeight 12500 mm", "SetZeroBearingOffset 0", "SetParkPosition 0",
                "SetZeroRangeOffset 0", "SetRange 27780", "SetGain mode 0 value", "SetSTCSea mode 0", "SetSTCRain mode 0",
                "SetInterferenceReject", "SetTargetExpansion", "SetGuardZone 0", "SetGuardZone 1", "SetGuardZoneOn 0", "SetGuardZoneAlarm 1",
                "SetGuardZoneSensitivity", "SetHistoryLength", "SetVectorLength", "SetDangerZoneDistance", "SetDangerZoneTime" })
            {
                radar.WaitForLine(power, "<- " + command, 10);
            }
            Assert.Equal("true", RadarFixture.LastSet("MasterInitialized"));
            Assert.Equal("1", RadarFixture.LastSet("State"));
            // Events are searched from StartMark, the recorder mark taken before the server
            // started.
            Assert.NotNull(EventRecorder.Instance.WaitFor(_Fixture.StartMark, "RadarMasterInitialized", 1, true));
            Assert.NotNull(EventRecorder.Instance.WaitFor(_Fixture.StartMark, "RadarServerAvailable", 1, true));

            using (TraceCapture trace = new TraceCapture())
            {
                // The trace is captured only around this call, and is expected to include
                // SetSTCRain but not SetSuperRain.
                NRadarServer.Instance.QueryInitialisation();
                Assert.Contains("SetSTCRain", trace.Text);
                Assert.DoesNotContain("SetSuperRain", trace.Text);
            }
        }
    }
}
