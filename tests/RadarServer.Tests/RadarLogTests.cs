using System;
using System.Data;
using Torrimex.Navsuite.Data.GlobalData;
using Torrimex.Navsuite.DataCaching;
using Torrimex.Navsuite.EventMediator;
using Torrimex.Navsuite.EventMediatorPublishableEvents;
using Torrimex.Navsuite.Geo;
using Torrimex.Navsuite.VoyageControl;
using Xunit;

namespace Torrimex.Navsuite.RadarServer.Tests
{
    /// <summary>
    /// Job 17: the radar data log.
    /// </summary>
    public class RadarLogTests
    {
        private static int Rows(string table)
        {
            RadarLog log = (RadarLog)DataCache.Instance.GetDataSet(typeof(RadarLog));
            lock (log)
            {
                return log.Tables[table].Rows.Count;
            }
        }

        [Fact]
        public void LoggerAddsRowsWhileInitialisedKeepsAtMost300AndClears()
        {
            RadarLogger logger = RadarLogger.Instance;
            logger.ClearLogData();
            logger.LogRadarStateData(new byte[] { 1, 2 });
            Assert.Equal(0, Rows("RadarStateDataLog"));

            logger.Initialise();
            try
            {
                byte[] spoke = new byte[24];
                spoke[18] = 0x10;
                logger.LogSpokesData(spoke);
                logger.LogTargetStateData(new byte[] { 3 });
                logger.LogTargetAlarmData(new byte[] { 4 });
                logger.LogTargetData(new byte[] { 5 });
                Assert.Equal(1, Rows("RadarSpokeDataLog"));
                Assert.Equal(1, Rows("TargetStateDataLog"));
                Assert.Equal(1, Rows("TargetAlarmDataLog"));
                Assert.Equal(1, Rows("TargetDataLog"));
                for (int i = 0; i < 305; i++)
                {
                    logger.LogRadarStateData(new byte[] { (byte)i, 0xAB });
                }
                Assert.Equal(300, Rows("RadarStateDataLog"));
                Assert.Equal(1, Rows("RadarSpokeDataLog"));

                logger.ClearLogData();
                Assert.Equal(0, Rows("RadarStateDataLog"));
                Assert.Equal(0, Rows("RadarSpokeDataLog"));
            }
            finally
            {
                logger.Shutdown();
            }
            logger.LogTargetData(new byte[] { 5 });
            Assert.Equal(0, Rows("TargetDataLog"));
        }

        [Fact]
        public void DataManagerLogsTheSpokeWithOwnShipDataOnlyWhileLogging()
        {
            using (RadarLogDataManager manager = new RadarLogDataManager())
            using (TraceCapture trace = new TraceCapture())
            {
                EventMediatorFacade.Publish(new PositionChangedEventArgs(new GlobePoint(Angle.Deg(52), Angle.Deg(4.5)), PositionStatus.Valid, 0));
                EventMediatorFacade.Publish(new GroundVectorChangedEventArgs(new Vector(Angle.Deg(10), Speed.MetersPerSecond(6.5))));
                EventMediatorFacade.Publish(new WaterVectorChangedEventArgs(new Vector(Angle.Deg(12), Speed.MetersPerSecond(6)), true));
                RadarSetup setup = new RadarSetup();
                setup.Range = 27780;
                setup.PulsWidthNS = 80;
                manager.SetRadarSetupData(StructConvertor.RadarSetupToBytes(setup));

                manager.SetRadarSpokeData(new byte[] { 0xCA, 0xFE });
                Assert.DoesNotContain("CAFE", trace.Text);

                manager.StartLogging();
                manager.SetRadarSpokeData(new byte[] { 0xBE, 0xEF });
                manager.StopLogging();
                manager.SetRadarSpokeData(new byte[] { 0xCA, 0xFE });

                string text = trace.Text;
                Assert.Contains("BEEF", text);
                Assert.DoesNotContain("CAFE", text);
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
