/*
 * Exercises radar data logging from two sides: logging commands run on a slave node against this
 * master server, and RadarLogDataManager used directly. Row counts and the newest spoke row are
 * read from the cached RadarLog dataset under its lock. Written records are checked in the
 * captured trace text.
 */
using System;
using System.Data;
using System.Threading;
using Torrimex.Navsuite.CommandQueue;
using Torrimex.Navsuite.Data.GlobalData;
using Torrimex.Navsuite.DataCaching;
using Torrimex.Navsuite.EventMediator;
using Torrimex.Navsuite.EventMediatorPublishableEvents;
using Torrimex.Navsuite.Geo;
using Torrimex.Navsuite.RadarCommands;
using Torrimex.Navsuite.VoyageControl;
using Xunit;

namespace Torrimex.Navsuite.RadarServer.Tests
{
    /// <summary>
    /// The radar data log, switched by the logging commands from a slave node.
    /// </summary>
    [Collection("Radar")]
    public class RadarLogTests
    {
        private readonly NRadarServer _Server = NRadarServer.Instance;

        /// <summary>
        /// Taking the fixture makes xUnit start the shared server first, and TestMaster.Ensure then
        /// runs for each test.
        /// </summary>
        public RadarLogTests(RadarFixture fixture)
        {
            TestMaster.Ensure();
        }

        private static int Rows(string table)
        {
            RadarLog log = (RadarLog)DataCache.Instance.GetDataSet(typeof(RadarLog));
            lock (log)
            {
                return log.Tables[table].Rows.Count;
            }
        }

        private static string LastSpoke(string column)
        {
            RadarLog log = (RadarLog)DataCache.Instance.GetDataSet(typeof(RadarLog));
            lock (log)
            {
                DataTable table = log.Tables["RadarSpokeDataLog"];
                // Reads the newest row; it is only called after a wait has seen rows in this
                // table, since index Count - 1 needs one.
                return (string)table.Rows[table.Rows.Count - 1][column];
            }
        }

        [Fact]
        public void LoggingCommandsFromASlaveSwitchEachLogAnswerTheSwitchesWriteTheSpokeLogAndClear()
        {
            using (SlaveDomain slave = new SlaveDomain("Slave.config"))
            using (TraceCapture trace = new TraceCapture())
            {
                SlaveNode node = slave.Node;
                // Position and ground vector are published before logging starts. The spoke rows
                // below are expected to carry them as "Lat 52.00, Log 4.50" and "6.50".
                EventMediatorFacade.Publish(new PositionChangedEventArgs(new GlobePoint(Angle.Deg(52), Angle.Deg(4.5)), PositionStatus.Valid, 0));
                EventMediatorFacade.Publish(new GroundVectorChangedEventArgs(new Vector(Angle.Deg(10), Speed.MetersPerSecond(6.5))));
                // Cleared first, so counts start from empty tables.
                node.Execute(new RadarLoggingClearCommand());
                _Server.SetPower(true);
                _Server.SetTransmit(true);
                try
                {
                    node.Execute(new RadarLoggingSpokesEnableCommand(1));
                    node.Execute(new RadarLoggingRadarStateDataEnableCommand(1));
                    // Only spokes and radar state were enabled, so the getters for the other three
                    // logs answer 0.
                    Assert.Equal(new object[] { 1, 1, 0, 0, 0 }, new object[] { node.Execute(new RadarLoggingSpokesGetCommand()),
                        node.Execute(new RadarLoggingRadarStateGetCommand()), node.Execute(new RadarLoggingTargetStateGetCommand()),
                        node.Execute(new RadarLoggingTargetAlarmGetCommand()), node.Execute(new RadarLoggingTargetDataGetCommand()) });
                    RadarFixture.Until(delegate { return Rows("RadarSpokeDataLog") > 0 && Rows("RadarStateDataLog") > 0; }, 10);
                    Assert.Equal("Lat 52.00, Log 4.50", LastSpoke("Position"));
                    Assert.Equal("6.50", LastSpoke("GroundSpeed"));
                    Assert.Equal(0, Rows("TargetStateDataLog"));

                    node.Execute(new RadarLogDataWriteCommand(true));
                    // The write command turns on writing of spoke packets into the trace; the wait
                    // proves at least one was written.
                    RadarFixture.Until(delegate { return trace.Text.Contains("SpokesPacket"); }, 10);
                    node.Execute(new RadarLogDataWriteCommand(false));
                    node.Execute(new RadarLoggingSpokesEnableCommand(0));
                    // Writing and spoke logging are now off. After a 500 ms settle, the trace and
                    // the row count are taken; 1.5 s later both must be unchanged.
                    Thread.Sleep(500);
                    string written = trace.Text;
                    int spokes = Rows("RadarSpokeDataLog");
                    Thread.Sleep(1500);
                    // Splitting on SpokesPacket gives one piece more than its occurrences, so
                    // equal lengths mean no new packet was written.
                    Assert.Equal(written.Split(new string[] { "SpokesPacket" }, StringSplitOptions.None).Length,
                        trace.Text.Split(new string[] { "SpokesPacket" }, StringSplitOptions.None).Length);
                    Assert.Equal(spokes, Rows("RadarSpokeDataLog"));

                    node.Execute(new RadarLoggingTargetStateDataEnableCommand(1));
                    node.Execute(new RadarLoggingTargetAlarmDataEnableCommand(1));
                    node.Execute(new RadarLoggingTargetDataEnableCommand(1));
                    _Server.SetHistoryLength(60);
                    _Server.SetDangerZoneTime(600);
                    // The target logs were enabled first, so the target acquired here fills the
                    // three target tables.
                    _Server.AquireTarget(2000, 900, false, 0);
                    RadarFixture.Until(delegate { return Rows("TargetStateDataLog") > 0 && Rows("TargetAlarmDataLog") > 0 && Rows("TargetDataLog") > 0; }, 10);
                    // 305 more state records on top of those already logged, yet the table holds
                    // 300 rows at most.
                    for (int i = 0; i < 305; i++)
                    {
                        RadarLogger.Instance.LogRadarStateData(new byte[] { (byte)i, 0xAB });
                    }
                    Assert.Equal(300, Rows("RadarStateDataLog"));
                }
                finally
                {
                    // Every log is switched off even if an assertion failed, then targets are
                    // removed and transmit stopped.
                    foreach (ICommand off in new ICommand[] { new RadarLoggingRadarStateDataEnableCommand(0), new RadarLoggingTargetStateDataEnableCommand(0),
                        new RadarLoggingTargetAlarmDataEnableCommand(0), new RadarLoggingTargetDataEnableCommand(0) })
                    {
                        node.Execute(off);
                    }
                    _Server.RemoveAllTargets();
                    _Server.SetTransmit(false);
                }
                // Clearing after the logs are off is expected to leave every RadarLog table empty.
                node.Execute(new RadarLoggingClearCommand());
                foreach (DataTable table in ((RadarLog)DataCache.Instance.GetDataSet(typeof(RadarLog))).Tables)
                {
                    Assert.Equal(0, Rows(table.TableName));
                }
            }
        }

        [Fact]
        public void DataManagerLogsTheSpokeWithOwnShipDataOnlyWhileLogging()
        {
            using (RadarLogDataManager manager = new RadarLogDataManager())
            using (TraceCapture trace = new TraceCapture())
            {
                EventMediatorFacade.Publish(new PositionChangedEventArgs(new GlobePoint(Angle.Deg(52), Angle.Deg(4.5)), PositionStatus.Valid, 0));
                EventMediatorFacade.Publish(new GroundVectorChangedEventArgs(new Vector(Angle.Deg(10), Speed.MetersPerSecond(6.5))));
                // The water vector's 12° and the flag true are expected back as HeadingInDeg and
                // IsHeadingFromSensorsAvailable.
                EventMediatorFacade.Publish(new WaterVectorChangedEventArgs(new Vector(Angle.Deg(12), Speed.MetersPerSecond(6)), true));
                RadarSetup setup = new RadarSetup();
                setup.Range = 27780;
                setup.PulsWidthNS = 80;
                // Range and pulse width reach the manager only as these setup bytes.
                manager.SetRadarSetupData(StructConvertor.RadarSetupToBytes(setup));

                // Before StartLogging a spoke is not written.
                manager.SetRadarSpokeData(new byte[] { 0xCA, 0xFE });
                Assert.DoesNotContain("CAFE", trace.Text);

                manager.StartLogging();
                manager.SetRadarSpokeData(new byte[] { 0xBE, 0xEF });
                manager.StopLogging();
                // After StopLogging a spoke is not written either, so CAFE must not show up at
                // all.
                manager.SetRadarSpokeData(new byte[] { 0xCA, 0xFE });

                string text = trace.Text;
                // Spoke bytes appear in the trace as hex, so BEEF is the one logged spoke.
                Assert.Contains("BEEF", text);
                Assert.DoesNotContain("CAFE", text);
                // Own-ship values come from the events published above, and range and pulse from
                // the setup.
                Assert.Matches(@"VesselPosition\s+: 52\.000000, 4\.500000", text);
                Assert.Matches(@"SpeedInMPerSec\s+: 6\.5", text);
                Assert.Matches(@"HeadingInDeg\s+: 12", text);
                Assert.Matches(@"IsHeadingFromSensorsAvailable\s+: True", text);
                Assert.Matches(@"RangeInM\s+: 27780", text);
                Assert.Matches(@"PulseInNS\s+: 80", text);
            }
        }
    }
}
