/*
 * Checks target tracking on the fixture's radar. Acquired targets fill RadarTargets with true
 * values and history, and danger-zone alarms are raised and cleared. Wrong-length packets are
 * refused, and an eleventh target raises TooManyTargets. Target commands and settings reach the
 * radar and come back, target alarms cancel targets, and heading availability drives the heading
 * alarms. xUnit builds a new instance for each test, so the constructor and Dispose run around
 * every one.
 */
using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using Torrimex.Navsuite.Alarm.Common;
using Torrimex.Navsuite.AlarmManagement;
using Torrimex.Navsuite.Core;
using Torrimex.Navsuite.Data.GlobalData;
using Torrimex.Navsuite.EventMediator;
using Torrimex.Navsuite.EventMediatorPublishableEvents;
using Torrimex.Navsuite.Geo;
using Torrimex.Navsuite.RadarCommands;
using Xunit;

namespace Torrimex.Navsuite.RadarServer.Tests
{
    /// <summary>
    /// Target tracking, target commands and the alarm reactions.
    /// </summary>
    [Collection("Radar")]
    public class TargetTests : IDisposable
    {
        private readonly RadarFixture _Fixture;
        private readonly NRadarServer _Server = NRadarServer.Instance;

        public TargetTests(RadarFixture fixture)
        {
            _Fixture = fixture;
            _Server.SetPower(true);
            _Server.SetTransmit(true);
            // State 2 is awaited here after power and transmit, and State 1 in Dispose after
            // transmit stops.
            RadarFixture.Until(delegate { return RadarFixture.LastSet("State") == "2"; }, 10);
        }

        public void Dispose()
        {
            // Puts the danger zone back to 500 and removes every target, waiting until the table
            // is empty before transmit is turned off.
            _Server.SetDangerZoneDistance(500);
            _Server.RemoveAllTargets();
            RadarFixture.Until(delegate { return TargetIds().Length == 0; }, 10);
            _Server.SetTransmit(false);
            RadarFixture.Until(delegate { return RadarFixture.LastSet("State") == "1"; }, 10);
        }

        private static int[] TargetIds()
        {
            return RadarFixture.ReadTargets(delegate(RadarTargets targets)
            {
                return targets.Targets.Rows.Cast<RadarTargets.TargetsRow>().Select(delegate(RadarTargets.TargetsRow row) { return row.ServerTargetId; }).ToArray();
            });
        }

        private int[] AcquireAndWait(int count)
        {
            // Targets left from earlier are ignored through the set difference; the wait needs
            // exactly count new ids.
            int[] before = TargetIds();
            for (int i = 0; i < count; i++)
            {
                // Each target gets its own place: with count 2, the targets are range 1500 azimuth
                // 450 and range 2500 azimuth 1350.
                _Server.AquireTarget(1500 + i * 1000, 450 + i * 900, false, 0);
            }
            RadarFixture.Until(delegate { return TargetIds().Except(before).Count() == count; }, 10);
            return TargetIds().Except(before).ToArray();
        }

        [Fact]
        public void TrackedTargetsFillRadarTargetsWithTrueValuesFromTheOwnShipAndTrimmedHistory()
        {
            int[] ids = AcquireAndWait(2);
            System.Threading.Thread.Sleep(3 * 2400);
            Vessel vessel = NavSpace.Vessel;
            RadarFixture.ReadTargets(delegate(RadarTargets targets)
            {
                foreach (int id in ids)
                {
                    RadarTargets.TargetsRow row = targets.Targets.FindByServerTargetId(id);
                    // Bearings are in tenths of a degree, as the division by 10 below shows, so
                    // the true bearing is the relative one plus 400, while true and relative
                    // distance are equal.
                    Assert.Equal(row.RelBearing + 400, row.TrueBearing);
                    Assert.Equal(row.RelDistance, row.TrueDistance);
                    // True motion is the relative vector, in tenths of a degree and tenths of a
                    // metre per second, added to the vessel's ground vector. It is then scaled
                    // back by 10 and rounded by Convert.ToInt32, which rounds halves to even.
                    Vector trueMotion = new Vector(Angle.Deg(row.RelCourse / 10.0), Speed.MetersPerSecond(row.RelSpeed / 10.0)) + vessel.GroundVector;
                    Assert.Equal(Convert.ToInt32(trueMotion.Course.InDeg * 10), row.TrueCourse);
                    Assert.Equal(Convert.ToInt32(trueMotion.Speed.InMetersPerSecond * 10), row.TrueSpeed);
                    // The position is the vessel's position moved along the true bearing by the
                    // true distance on the nautical-mile curve, compared in radians to 9 decimals.
                    GlobePoint position = GlobeCalc.Instance(Curve.NauticalMile).Travel(vessel.Position, Angle.Deg(row.TrueBearing / 10.0), Distance.Meters(row.TrueDistance));
                    Assert.Equal(position.Lat, row.PositionLatRad, 9);
                    Assert.Equal(position.Lon, row.PositionLonRad, 9);
                    Assert.Equal(2, targets.TargetsHistory.Select("ServerTargetId = " + id).Length);
                }
                return 0;
            });
        }

        [Fact]
        public void StatusChangesRaiseAndClearTargetAlarmsAndAnInvalidRecordDeletesTheTarget()
        {
            int id = AcquireAndWait(1)[0];
            int events = EventRecorder.Instance.Mark;
            // A 5000 zone takes in the target and a 100 zone leaves it out; each alarm carries
            // just the target's id.
            _Server.SetDangerZoneDistance(5000);
            Assert.Equal(new string[] { id.ToString() }, EventRecorder.Instance.WaitForAlarm(events, "Radar.DangerousTarget", State.Raised, 10));
            _Server.SetDangerZoneDistance(100);
            Assert.Equal(new string[] { id.ToString() }, EventRecorder.Instance.WaitForAlarm(events, "Radar.DangerousTarget", State.Cleared, 10));

            _Server.SetDangerZoneDistance(5000);
            // The mark is taken again, so the clear found next is the one caused by RemoveTarget,
            // not the earlier one.
            events = EventRecorder.Instance.Mark;
            Assert.NotNull(EventRecorder.Instance.WaitForAlarm(events, "Radar.DangerousTarget", State.Raised, 10));
            _Server.RemoveTarget(id);
            Assert.Equal(new string[] { id.ToString() }, EventRecorder.Instance.WaitForAlarm(events, "Radar.DangerousTarget", State.Cleared, 10));
            RadarFixture.Until(delegate { return !TargetIds().Contains(id); }, 10);
            Assert.Equal(0, RadarFixture.ReadTargets(delegate(RadarTargets targets) { return targets.TargetsHistory.Select("ServerTargetId = " + id).Length; }));
        }

        [Fact]
        public void TrackedTargetPacketOfAWrongLengthIsRefused()
        {
            using (TraceCapture trace = new TraceCapture())
            using (UdpClient radar = new UdpClient())
            {
                // A 65-byte all-zero packet is sent straight to the tracked-target socket, and the
                // trace must report its length as not valid.
                radar.Send(new byte[65], 65, new IPEndPoint(IPAddress.Parse("239.255.20.5"), 47015));
                RadarFixture.Until(delegate { return trace.Text.Contains("OnTrackedTargetsReceivedError: Tracked Target Packet length is not valid."); }, 10);
            }
        }

        [Fact]
        public void TargetBeyondTheTenthRaisesTooManyTargets()
        {
            // Acquires only as many targets as are missing up to 10, so the acquire that follows
            // is the eleventh.
            AcquireAndWait(10 - TargetIds().Length);
            int events = EventRecorder.Instance.Mark;
            _Server.AquireTarget(900, 0, false, 0);
            Assert.NotNull(EventRecorder.Instance.WaitForAlarm(events, "Radar.TooManyTargets", State.Raised, 10));
        }

        [Fact]
        public void TargetCommandsReachTheRadarAndTheSettingsItSendsBackAreSaved()
        {
            RadarModuleProcess radar = _Fixture.Radar;
            int mark = radar.Mark;
            Assert.True(_Server.AquireTarget(1200, 100, true, 1));
            Assert.True(_Server.AquireTarget(1300, 200, false, 0));
            // Acquire lines are found by their range, azimuth and true-motion flag, and the second
            // id must be one above the first.
            int first = radar.WaitForLine(mark, "range 1200 azimuth 100 trueMotion 1", 10);
            int second = radar.WaitForLine(mark, "range 1300 azimuth 200 trueMotion 0", 10);
            Assert.Equal(IdOf(radar.LinesSince(first)[0]) + 1, IdOf(radar.LinesSince(second)[0]));
            _Server.AcquireAllTargets();
            radar.WaitForLine(mark, "<- QueryAllTargets", 10);

            _Server.SetHistoryLength(90);
            _Server.SetVectorLength(120);
            _Server.SetDangerZoneDistance(700);
            _Server.SetDangerZoneTime(300);
            RadarFixture.Until(delegate
            {
                return RadarFixture.LastSet("HistoryLengthInSec") == "90" && RadarFixture.LastSet("VectorLengthInSec") == "120"
                    && RadarFixture.LastSet("DangerZoneDistanceInMetres") == "700" && RadarFixture.LastSet("DangerZoneTimeInSec") == "300";
            }, 10);

            // ids[0] is the first row in the table, which need not be the first target acquired.
            RadarFixture.Until(delegate { return TargetIds().Length >= 2; }, 10);
            int[] ids = TargetIds();
            RadarServerSingleton.Instance.ExecuteCommand(new RemoveTargetCommand(ids[0]));
            radar.WaitForLine(mark, "<- CancelTarget " + ids[0], 10);
            _Server.RemoveAllTargets();
            radar.WaitForLine(mark, "<- CancelAll", 10);
            RadarFixture.Until(delegate { return TargetIds().Length == 0; }, 10);
            // Sets history, vector and danger-zone time to 60, 300 and 600; Dispose sets the
            // danger-zone distance to 500.
            _Server.SetHistoryLength(60);
            _Server.SetVectorLength(300);
            _Server.SetDangerZoneTime(600);
        }

        [Fact]
        public void RaisedTargetAlarmsCancelTheTargetAtTheRadarAndClearedOnesDoNot()
        {
            RadarModuleProcess radar = _Fixture.Radar;
            // Keys 71, 72 and 73 go to the three alarms in turn, and each key is the target id
            // expected in CancelTarget.
            int key = 71;
            foreach (string alarm in new string[] { "Radar.TargetLost", "Radar.UnableToAcquireTarget", "Radar.TargetLostOutOfRange" })
            {
                int mark = radar.Mark;
                AlarmManager.Instance.RaiseDynamicAlarm(alarm, key, key.ToString());
                radar.WaitForLine(mark, "<- CancelTarget " + key, 10);
                mark = radar.Mark;
                AlarmManager.Instance.ClearDynamicAlarm(alarm, key.ToString());
                // Clearing must send no CancelTarget; the 500 ms pause gives a stray one time to
                // arrive before the lines are checked.
                System.Threading.Thread.Sleep(500);
                Assert.DoesNotContain(radar.LinesSince(mark), delegate(string line) { return line.Contains("<- CancelTarget"); });
                key++;
            }
        }

        [Fact]
        public void HeadingAvailabilityRaisesAndClearsTheHeadingAlarms()
        {
            int events = EventRecorder.Instance.Mark;
            EventMediatorFacade.Publish(new HeadingAvailableEventArgs(false));
            EventMediatorFacade.Publish(new QualityHeadingAvailableEventArgs(false));
            // Both alarms are raised on false and cleared on true, and all four are found after
            // the single mark taken at the start.
            Assert.NotNull(EventRecorder.Instance.WaitForAlarm(events, "Radar.Heading", State.Raised, 5));
            Assert.NotNull(EventRecorder.Instance.WaitForAlarm(events, "Radar.HeadingLost", State.Raised, 5));
            EventMediatorFacade.Publish(new HeadingAvailableEventArgs(true));
            EventMediatorFacade.Publish(new QualityHeadingAvailableEventArgs(true));
            Assert.NotNull(EventRecorder.Instance.WaitForAlarm(events, "Radar.Heading", State.Cleared, 5));
            Assert.NotNull(EventRecorder.Instance.WaitForAlarm(events, "Radar.HeadingLost", State.Cleared, 5));
        }

        private static int IdOf(string acquireLine)
        {
            // Returns the word after "id", so a line holding "id 5" gives 5; without "id", IndexOf
            // gives -1 and the first word is parsed instead.
            string[] words = acquireLine.Split(' ');
            return int.Parse(words[Array.IndexOf(words, "id") + 1]);
        }
    }
}
