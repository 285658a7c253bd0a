/*
 * Checks the gain range rider. Once it is on, a gain set at one range is kept for that range and
 * sent again when the radar comes back to it. Turning it off sends the stored manual gain, and a
 * gain or sea value set by hand turns both riders off. Radar lines are searched after marks taken
 * before each step, and events after EventRecorder marks.
 */
using Torrimex.Navsuite.RadarCommands;
using Torrimex.Navsuite.RadarNetwork.Radar;
using Xunit;

namespace Torrimex.Navsuite.RadarServer.Tests
{
    /// <summary>
    /// The range rider keeps gain and sea per range.
    /// </summary>
    [Collection("Radar")]
    public class RangeRiderTests
    {
        private readonly RadarFixture _Fixture;

        public RangeRiderTests(RadarFixture fixture)
        {
            _Fixture = fixture;
        }

        [Fact]
        public void RangeRiderKeepsTheGainPerRangeAndReappliesItWhenTheRangeChanges()
        {
            RadarModuleProcess radar = _Fixture.Radar;
            using (RadarControl otherCommander = new RadarControl())
            using (RangeRiderLoader rangeRider = new RangeRiderLoader())
            {
                // The test starts at 27780, so the gain set below belongs to that range.
                otherCommander.SetRange(27780);
                RadarFixture.Until(delegate { return RadarFixture.LastSet("Range") == "27780"; }, 10);
                int events = EventRecorder.Instance.Mark;
                int mark = radar.Mark;

                RadarServerSingleton.Instance.ExecuteCommand(new RadarSetRangeRiderForGainCommand());
                Assert.NotNull(EventRecorder.Instance.WaitFor(events, "RadarSetRangeRiderForGain", 5, true));
                Assert.Equal("True", RadarFixture.LastSet("RangeRiderGainActive"));
                // Switching the rider on makes the server send a mode 0 gain, and GainSent waits
                // for it.
                string gain = GainSent(radar, mark);

                mark = radar.Mark;
                NRadarServer.Instance.SetGain(8, 90, 27780);
                radar.WaitForLine(mark, "<- SetGain mode 8 value 90", 10);
                RadarFixture.UntilSettings("Gain", "90");
                Assert.Equal("90", rangeRider.GetLastSetValueForRange("Gain", 27780));

                mark = radar.Mark;
                otherCommander.SetRange(55560);
                // The search starts at the index of the SetRange 55560 line, so the gain found
                // must follow that line; it must equal the value the rider holds for 55560.
                gain = GainSent(radar, radar.WaitForLine(mark, "<- SetRange 55560", 10));
                Assert.Equal(rangeRider.GetLastSetValueForRange("Gain", 55560), gain);
                mark = radar.Mark;
                otherCommander.SetRange(27780);
                // Back at 27780, the 90 stored for that range is sent again.
                Assert.Equal("90", GainSent(radar, radar.WaitForLine(mark, "<- SetRange 27780", 10)));

                mark = radar.Mark;
                RadarServerSingleton.Instance.ExecuteCommand(new RadarResetRangeRiderForGainCommand(0));
                Assert.NotNull(EventRecorder.Instance.WaitFor(events, "RadarSetRangeRiderForGain", 5, false));
                Assert.Equal("False", RadarFixture.LastSet("RangeRiderGainActive"));
                // Turning the rider off sends a mode 0 gain equal to the stored GainManual.
                radar.WaitForLine(mark, "<- SetGain mode 0 value " + RadarFixture.LastSet("GainManual"), 10);

                events = EventRecorder.Instance.Mark;
                NRadarServer.Instance.QueryRangeRiderStatusCommand();
                Assert.NotNull(EventRecorder.Instance.WaitFor(events, "RadarGainRangeRiderStatus", 5, false));
                Assert.NotNull(EventRecorder.Instance.WaitFor(events, "RadarSeaRangeRiderStatus", 5, false));
            }
        }

        /// <summary>Waits for the next gain the radar receives and for the server to mirror it; returns it.</summary>
        private static string GainSent(RadarModuleProcess radar, int mark)
        {
            // WaitForLine returns the index of the matching line, and LinesSince from that index
            // puts that line first. The value is the last word, so "<- SetGain mode 0 value 90"
            // gives "90".
            string line = radar.LinesSince(radar.WaitForLine(mark, "<- SetGain mode 0 value ", 10))[0];
            string gain = line.Substring(line.LastIndexOf(' ') + 1);
            RadarFixture.UntilSettings("Gain", gain);
            return gain;
        }

        [Fact]
        public void ManualGainOrSeaEndsTheRangeRiderAndItsSavedFlag()
        {
            // The settings are asserted right after ExecuteCommand, with no wait, so these
            // commands have taken effect by the time it returns.
            RadarServerSingleton.Instance.ExecuteCommand(new RadarSetRangeRiderForGainCommand());
            RadarServerSingleton.Instance.ExecuteCommand(new RadarSetRangeRiderForSeaCommand());
            Assert.Equal("True", RadarFixture.LastSet("RangeRiderGainActive"));
            Assert.Equal("True", RadarFixture.LastSet("RangeRiderSeaActive"));
            int events = EventRecorder.Instance.Mark;

            // Mode 0 gain and sea set by hand end both riders, and the status events then report
            // false.
            NRadarServer.Instance.SetGain(0, 100, 27780);
            NRadarServer.Instance.SetSTCSea(0, 40, 27780);

            Assert.Equal("False", RadarFixture.LastSet("RangeRiderGainActive"));
            Assert.Equal("False", RadarFixture.LastSet("RangeRiderSeaActive"));
            Assert.NotNull(EventRecorder.Instance.WaitFor(events, "RadarGainRangeRiderStatus", 5, false));
            Assert.NotNull(EventRecorder.Instance.WaitFor(events, "RadarSeaRangeRiderStatus", 5, false));
        }
    }
}
