/*
 * Drives guard zones through the shared radar fixture. Before acting, each test takes a mark of
 * the module's lines and one of the recorded events. It then waits for lines sent to the module,
 * saved settings and published events. Both tests are in the Radar collection, and the first ends
 * with transmission off, the state the second waits for.
 */
using Torrimex.Navsuite.Alarm.Common;
using Xunit;

namespace Torrimex.Navsuite.RadarServer.Tests
{
    /// <summary>
    /// Guard zones sent and saved; their alarms raised and disarmed.
    /// </summary>
    [Collection("Radar")]
    public class GuardZoneTests
    {
        private readonly RadarFixture _Fixture;

        public GuardZoneTests(RadarFixture fixture)
        {
            _Fixture = fixture;
        }

        [Fact]
        public void GuardZoneIsSentAndSavedAndItsSimulatedAlarmIsRaisedAndDisarmedWhileTransmitting()
        {
            NRadarServer server = NRadarServer.Instance;
            RadarModuleProcess radar = _Fixture.Radar;
            int mark = radar.Mark;
            int events = EventRecorder.Instance.Mark;
            // Kept so the settings check below proves that configuring zone index 0 left the GZ2
            // shape unchanged.
            string gz2Shape = RadarFixture.LastSet("GZ2Type");

            System.Threading.Thread.Sleep(500);
            server.SetGuardZoneAlarm(1, 0);
            Assert.Equal("0", RadarFixture.LastSet("GZ2AlarmType"));
            server.SetGZSetup(0, 1, 300, 900, 100, 600);
            server.SetGZState(0, 1);
            server.SetGZSensitivity(70);
            radar.WaitForLine(mark, "<- SetGuardZone 0 northRel 1 range 300-900 azimuth 100 width 600", 10);
            radar.WaitForLine(mark, "<- SetGuardZoneOn 0 1", 10);
            radar.WaitForLine(mark, "<- SetGuardZoneAlarm 1 type 0", 10);
            radar.WaitForLine(mark, "<- SetGuardZoneSensitivity 70", 10);
            // Zone index 0 is saved under the GZ1 names. The angles are saved as the sent azimuth
            // and width divided by ten: 100 becomes 10 and 600 becomes 60.
            RadarFixture.UntilSettings("GZ1Orientation", "NorthRelative", "GZ1StartRange", "300", "GZ1EndRange", "900", "GZ1StartAngle", "10", "GZ1EndAngle", "60", "GZ1Type", "Sector", "GZ1On", "true", "GZ2Type", gz2Shape, "GZSensitivity", "70");
            Assert.NotNull(EventRecorder.Instance.WaitFor(events, "RadarGuardZoneOnOffChanged", 5, 1, "true"));

            server.SetPower(true);
            server.SetTransmit(true);
            RadarFixture.Until(delegate { return RadarFixture.LastSet("State") == "2"; }, 10);
            // Taken after transmitting starts, so the SetAlarmStatus line must come after the
            // simulated alarm.
            mark = radar.Mark;
            server.SimulateGZAlarm(0, 0);
            string[] values = EventRecorder.Instance.WaitForAlarm(events, "Radar.GuardZone1", State.Raised, 10);
            Assert.Equal(new string[] { "Entered", "1" }, values);
            radar.WaitForLine(mark, "<- SetAlarmStatus guard zone 0 type 0 command 0", 10);
            server.SetTransmit(false);
            RadarFixture.Until(delegate { return RadarFixture.LastSet("State") == "1"; }, 10);
        }

        [Fact]
        public void GuardZoneAlarmIsNotRaisedWhenNotTransmitting()
        {
            RadarFixture.Until(delegate { return RadarFixture.LastSet("State") == "1"; }, 10);
            int mark = _Fixture.Radar.Mark;
            int events = EventRecorder.Instance.Mark;
            NRadarServer.Instance.SimulateGZAlarm(1, 1);
            _Fixture.Radar.WaitForLine(mark, "-> RadarAlarm guard zone 1 type 1 state 1", 10);
            // Waits only 2 s, so passing means no Raised alarm for zone 2 arrived in that time.
            Assert.Null(EventRecorder.Instance.WaitForAlarm(events, "Radar.GuardZone2", State.Raised, 2));
        }
    }
}
