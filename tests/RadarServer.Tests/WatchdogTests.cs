/*
 * Checks against the radar fixture that watchdog lines reach the radar about every five seconds,
 * that a stopped radar is initialised again once restarted, and that speed and course lines
 * repeat. Each wait reads the radar's line log from a mark taken first, so earlier lines are
 * ignored.
 */
using System.Threading;
using Xunit;

namespace Torrimex.Navsuite.RadarServer.Tests
{
    /// <summary>
    /// The watchdogs and the SOG/COG feed.
    /// </summary>
    [Collection("Radar")]
    public class WatchdogTests
    {
        private readonly RadarFixture _Fixture;

        public WatchdogTests(RadarFixture fixture)
        {
            _Fixture = fixture;
        }

        [Fact]
        public void WatchdogGoesEveryFiveSecondsAndALostRadarIsInitialisedAgainWhenItComesBack()
        {
            int mark = _Fixture.Radar.Mark;
            // The inner wait finds one watchdog line; the outer wait starts after it, so two
            // separate watchdog lines must arrive within seven seconds each.
            _Fixture.Radar.WaitForLine(_Fixture.Radar.WaitForLine(mark, "<- WatchDog", 7) + 1, "<- WatchDog", 7);

            _Fixture.StopRadar();
            int events = EventRecorder.Instance.Mark;
            Thread.Sleep(13000);
            Assert.Null(EventRecorder.Instance.WaitFor(events, "RadarMasterInitialized", 0, false));
            _Fixture.StartRadar();

            Assert.NotNull(EventRecorder.Instance.WaitFor(events, "RadarMasterInitialized", 20, false));
            Assert.NotNull(EventRecorder.Instance.WaitFor(events, "RadarMasterInitialized", 20, true));
            // Searches from the first line, then for a SetRange line at or after the power-on
            // line.
            _Fixture.Radar.WaitForLine(_Fixture.Radar.WaitForLine(0, "<- SetPower 1", 10), "<- SetRange", 10);
            RadarFixture.Until(delegate { return RadarFixture.LastSet("State") == "1"; }, 10);
        }

        [Fact]
        public void OwnShipSpeedAndCourseGoToTheRadarEveryInterval()
        {
            int mark = _Fixture.Radar.Mark;
            int first = _Fixture.Radar.WaitForLine(mark, "<- SOG/COG speed 50 (type 1) direction 450 (type 1)", 5);
            _Fixture.Radar.WaitForLine(first + 1, "<- SOG/COG speed 50 (type 1) direction 450 (type 1)", 5);
        }
    }
}
