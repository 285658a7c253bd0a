/*
 * Checks simulate mode, server availability and bearing mode. Switching SimulateMode to Real sends
 * the server's queries to a second radar process started in Real mode, and switching back to
 * Simulator returns them to the fixture's radar. An availability request is answered with an
 * event, and magnetic bearing mode changes a target's stored true bearing.
 */
using Torrimex.Navsuite.Data.GlobalData;
using Torrimex.Navsuite.DataCaching;
using Torrimex.Navsuite.EventMediator;
using Torrimex.Navsuite.EventMediatorPublishableEvents;
using Torrimex.Navsuite.SetupProperties;
using Xunit;

namespace Torrimex.Navsuite.RadarServer.Tests
{
    /// <summary>
    /// Simulate mode, availability and bearing mode.
    /// </summary>
    [Collection("Radar")]
    public class SimulateModeTests
    {
        private readonly RadarFixture _Fixture;

        public SimulateModeTests(RadarFixture fixture)
        {
            _Fixture = fixture;
        }

        [Fact]
        public void SimulateModeMovesTheRadarSocketsToTheOtherModesAddressesAndBack()
        {
            using (RadarModuleProcess real = RadarModuleProcess.StartRadar("Real"))
            {
                try
                {
                    // Set before the query, so the query goes to the Real process, which answers
                    // with State 0.
                    GlobalProperties.Instance.SimulateMode = SimulateModeEnum.Real;
                    NRadarServer.Instance.QueryMode();
                    real.WaitForLine(0, "<- QueryMode", 10);
                    RadarFixture.Until(delegate { return RadarFixture.LastSet("State") == "0"; }, 10);
                    using (TraceCapture trace = new TraceCapture())
                    {
                        // Power and transmit make the Real radar send spokes; State 2 is also what
                        // TargetTests waits for after power and transmit.
                        NRadarServer.Instance.SetPower(true);
                        NRadarServer.Instance.SetTransmit(true);
                        RadarFixture.Until(delegate { return trace.Text.Contains("Spoke Packet Length 536"); }, 10);
                        Assert.Equal("2", RadarFixture.LastSet("State"));
                    }
                }
                finally
                {
                    // Returns to Simulator even when the block fails, so later tests in the Radar
                    // collection reach the fixture's radar.
                    GlobalProperties.Instance.SimulateMode = SimulateModeEnum.Simulator;
                }
                int mark = _Fixture.Radar.Mark;
                int realMark = real.Mark;
                NRadarServer.Instance.QueryMode();
                _Fixture.Radar.WaitForLine(mark, "<- QueryMode", 10);
                RadarFixture.Until(delegate { return RadarFixture.LastSet("State") == "1"; }, 10);
                // No QueryMode reached the Real process after its mark, so the second query went
                // only to the fixture's radar.
                Assert.DoesNotContain(real.LinesSince(realMark), delegate(string line) { return line.Contains("<- QueryMode"); });
            }
        }

        [Fact]
        public void AvailabilityRequestIsAnsweredAndBearingModeAddsTheMagneticVariation()
        {
            int events = EventRecorder.Instance.Mark;
            EventMediatorFacade.Publish(new RequestRadarServerAvailableEventArgs());
            Assert.NotNull(EventRecorder.Instance.WaitFor(events, "RadarServerAvailable", 5, true));

            TrackedTarget target = new TrackedTarget();
            target.Valid = 1;
            target.TrueTarget = 1;
            target.ServerTargetId = 901;
            target.TrueBearing = 900;
            target.TrueDistance = 1000;
            target.StatusType = 1;
            try
            {
                EventMediatorFacade.Publish(new RadarBearingModeEventArgs(true));
                Assert.True(NRadarServer.Instance.IsBearingInMagMode);
                // TrueBearing is in tenths of a degree, as TargetTests divides it by 10. Magnetic
                // mode stores 885, 1.5° below the 900 written, and leaving that mode stores 900
                // again.
                Assert.Equal(885, UpdatedTrueBearing(target));
                EventMediatorFacade.Publish(new RadarBearingModeEventArgs(false));
                Assert.Equal(900, UpdatedTrueBearing(target));
            }
            finally
            {
                // Target 901 is removed even on failure, so it stays out of the tables other tests
                // read.
                TargetsUpdater.Instance.DeleteTarget(901);
            }
        }

        private static int UpdatedTrueBearing(TrackedTarget target)
        {
            DataCache.Instance.AccessDataCache(new TargetUpdateCacheAccessor(target, 2));
            return RadarFixture.ReadTargets(delegate(RadarTargets targets) { return targets.Targets.FindByServerTargetId(901).TrueBearing; });
        }
    }
}
