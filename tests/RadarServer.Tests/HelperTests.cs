/*
 * Checks helpers that other parts call. Covered are the byte conversion of the radar structs and
 * their length checks, the tracked target list, the range rider store, and the data cache
 * accessors over a RadarTargets data set. Most checks build their own input. The settings checks
 * go through the TargetsUpdater and DataCache singletons.
 */
using System;
using System.Collections;
using System.Data;
using System.Runtime.InteropServices;
using Torrimex.Navsuite.Data.GlobalData;
using Xunit;

namespace Torrimex.Navsuite.RadarServer.Tests
{
    /// <summary>
    /// The helpers that other Navsuite parts call.
    /// </summary>
    public class HelperTests
    {
        [Fact]
        public void StructConvertorReadsTheRadarsStructsAndChecksTheirLengths()
        {
            RadarSetup setup = new RadarSetup();
            setup.Range = 55560;
            setup.Gain = 99;
            setup.GZ2.RangeEnd = 1234;
            setup.GuardZone2AlarmSuppressed = 1;
            // The round trip through bytes must keep each field that was set, including the nested
            // GZ2 range end.
            RadarSetup read = StructConvertor.BytesToRadarSetup(StructConvertor.RadarSetupToBytes(setup));
            Assert.Equal(55560, read.Range);
            Assert.Equal(99, read.Gain);
            Assert.Equal(1234, read.GZ2.RangeEnd);
            Assert.Equal(1, read.GuardZone2AlarmSuppressed);

            // A zeroed buffer of the declared size with one byte set shows where the reader takes
            // a field; here byte 0 becomes State 2.
            byte[] mode = new byte[StructConvertor.SCANER_SETTINGS];
            mode[0] = 2;
            Assert.Equal(2, StructConvertor.BytesToScannerSettings(mode).State);
            byte[] alarm = new byte[] { 1, 0, 0, 0, 0, 1, 0, 0, 0 };
            Assert.Equal(1, StructConvertor.BytesToRadarAlarmSetup(alarm).GuardZoneID);
            Assert.Equal(1, StructConvertor.BytesToRadarAlarmSetup(alarm).AlarmState);
            byte[] target = new byte[StructConvertor.TRACKED_TARGET_STRUCT_SIZE];
            target[0] = 1;
            target[10] = 7;
            target[14] = 2;
            Assert.Equal(7, StructConvertor.BytesToTrackedTarget(target).ServerTargetId);
            Assert.Equal(2, StructConvertor.BytesToTrackedTarget(target).StatusType);
            // Ties the declared record size to the marshalled layout, which the array reading
            // below relies on.
            Assert.Equal(StructConvertor.TRACKED_TARGET_STRUCT_SIZE, Marshal.SizeOf(typeof(TrackedTarget)));
            byte[] targets = new byte[2 * StructConvertor.TRACKED_TARGET_STRUCT_SIZE];
            // Set only after the single-record reads, so only the copied second record has
            // TowardsCPA; the first record stays all zero and reads as id 0.
            target[63] = 1;
            Buffer.BlockCopy(target, 0, targets, StructConvertor.TRACKED_TARGET_STRUCT_SIZE, target.Length);
            TrackedTarget[] records = StructConvertor.BytesToTrackedTargets(targets);
            Assert.Equal(new int[] { 0, 7 }, new int[] { records[0].ServerTargetId, records[1].ServerTargetId });
            Assert.Equal(new bool[] { false, true }, new bool[] { records[0].TowardsCPA, records[1].TowardsCPA });
            // Writing the records back must give identical bytes, so no field is lost in either
            // direction.
            Assert.Equal(targets, StructConvertor.TrackedTargetsToBytes(records));
            byte[] properties = new byte[StructConvertor.RADAR_PROPERTIES_STRUCT_SIZE];
            properties[28] = 2;
            properties[32] = 7;
            RadarProperties readProperties = StructConvertor.BytesToRadarProperties(properties);
            Assert.Equal(new int[] { 2, 7 }, new int[] { readProperties.ScannerType, readProperties.OperationTime });
            byte[] diagnostics = new byte[StructConvertor.RADAR_DIAGNOSTICS_STRUCT_SIZE];
            diagnostics[427] = 1;
            Assert.Equal(1, StructConvertor.BytesToRadarDiagnostics(diagnostics).GZActive);
            Assert.Equal(0, StructConvertor.BytesToRadarDiagnostics(diagnostics).TTActive);

            // Each wrong length throws ArgumentOutOfRangeException, and an empty or null buffer
            // throws ArgumentNullException. Assert.Throws requires the exact type, so a derived
            // exception fails.
            Assert.Throws<ArgumentOutOfRangeException>(delegate { StructConvertor.BytesToRadarSetup(new byte[96]); });
            Assert.Throws<ArgumentNullException>(delegate { StructConvertor.BytesToRadarSetup(new byte[0]); });
            Assert.Throws<ArgumentOutOfRangeException>(delegate { StructConvertor.BytesToScannerSettings(new byte[15]); });
            Assert.Throws<ArgumentOutOfRangeException>(delegate { StructConvertor.BytesToRadarProperties(new byte[128]); });
            Assert.Throws<ArgumentOutOfRangeException>(delegate { StructConvertor.BytesToRadarConfiguration(new byte[63]); });
            Assert.Throws<ArgumentOutOfRangeException>(delegate { StructConvertor.BytesToTargetAlarmSettings(new byte[9]); });
            Assert.Throws<ArgumentOutOfRangeException>(delegate { StructConvertor.BytesToTargetDisplaySettings(new byte[7]); });
            Assert.Throws<ArgumentOutOfRangeException>(delegate { StructConvertor.BytesToTrackedTarget(new byte[65]); });
            Assert.Throws<ArgumentOutOfRangeException>(delegate { StructConvertor.BytesToRadarAlarmSetup(new byte[10]); });
            Assert.Throws<ArgumentNullException>(delegate { StructConvertor.BytesToRadarDiagnostics(null); });
        }

        [Fact]
        public void TargetListManagerKeepsUpToTenTargetsAndNumbersThem()
        {
            using (TargetListManager list = new TargetListManager())
            {
                // Each read of NextAvailableNumber hands out the next number, so two reads give 0
                // and 1, and Current then shows 2.
                Assert.Equal(0, list.NextAvailableNumber);
                Assert.Equal(1, list.NextAvailableNumber);
                Assert.Equal(2, list.Current);
                for (int id = 1; id <= 10; id++)
                {
                    TrackedTarget target = new TrackedTarget();
                    target.ServerTargetId = id;
                    // Ten targets with distinct ids fill the list, and HasMaxTargets turns true
                    // only after the tenth.
                    Assert.False(list.HasMaxTargets());
                    Assert.True(list.UpdateTarget(target));
                }
                Assert.True(list.HasMaxTargets());
                // Removal takes the id as a string. The first removal frees a place, and a second
                // removal of the same id returns false.
                Assert.True(list.RemoveTarget("3"));
                Assert.False(list.RemoveTarget("3"));
                Assert.False(list.HasMaxTargets());
                Assert.Equal(9, list.GetTargetList().Count);
                list.RemoveAll();
                Assert.Empty(list.GetTargetList());
            }
        }

        [Fact]
        public void RangeRiderKeepsGainAndSeaForTheListedRangesOnly()
        {
            using (RangeRider rider = new RangeRider())
            {
                rider.UpdateGain(1500, 77);
                rider.UpdateSea(3000, 33);
                // 1234 is not a kept range, so its gain is dropped and reads 0, as does the sea
                // value never set for 1500.
                rider.UpdateGain(1234, 10);
                Assert.Equal(77, rider.GetGain(1500));
                Assert.Equal(0, rider.GetSea(1500));
                Assert.Equal(33, rider.GetSea(3000));
                Assert.Equal(0, rider.GetGain(1234));
                Hashtable loaded = new Hashtable();
                // Loaded tables use string range keys and byte values.
                loaded["6000"] = (byte)120;
                rider.LoadGainRange(loaded);
                rider.LoadSeaRange(loaded);
                Assert.Equal(120, rider.GetGain(6000));
                Assert.Equal(120, rider.GetSea(6000));
            }
        }

        [Fact]
        public void TargetSettingsAndAlarmTargetAreKeptInTheCachedTargets()
        {
            TargetDisplaySettings display = new TargetDisplaySettings();
            display.VectorLength = 240;
            display.HistoryLength = 45;
            // The second update must replace the first: one settings row remains, with
            // HistoryLength 50 and VectorLength 240 kept.
            TargetsUpdater.Instance.UpdateTargetDisplaySettings(display);
            display.HistoryLength = 50;
            TargetsUpdater.Instance.UpdateTargetDisplaySettings(display);
            TargetAlarmSettings alarm = new TargetAlarmSettings();
            alarm.DangerZoneInM = 800;
            alarm.DangerZoneInSec = 420;
            TargetsUpdater.Instance.UpdateTargetAlarmSettings(alarm);

            TargetDisplaySettings readDisplay = (TargetDisplaySettings)Torrimex.Navsuite.DataCaching.DataCache.Instance.AccessDataCache(new TargetGetTargetDisplaySettingsCacheAccessor());
            Assert.Equal(240, readDisplay.VectorLength);
            Assert.Equal(50, readDisplay.HistoryLength);
            Assert.Equal(1, RadarFixture.ReadTargets(delegate(RadarTargets targets) { return targets.TargetDisplaySettings.Count; }));
            TargetAlarmSettings readAlarm = (TargetAlarmSettings)Torrimex.Navsuite.DataCaching.DataCache.Instance.AccessDataCache(new TargetGetTargetAlarmSettingsCacheAccessor());
            Assert.Equal(800, readAlarm.DangerZoneInM);
            Assert.Equal(420, readAlarm.DangerZoneInSec);

            RadarTargets filled = new RadarTargets();
            // On an empty data set the alarm target accessor gives a zero TargetInfo, and the
            // alarm settings accessor gives null.
            Assert.True(((TargetInfo)new TargetGetTargetInfoToRaiseTheAlarmCacheAccessor().AccessCache(filled)).IsZero);
            Assert.Null(new TargetGetTargetAlarmSettingsCacheAccessor().AccessCache(filled));
            AddTarget(filled, 5, TargetEnum.Traced, DateTime.UtcNow);
            AddTarget(filled, 6, TargetEnum.Lost, DateTime.UtcNow.AddSeconds(-30));
            // With no AvailableTargetId row there is no next id; once 12 is added, it is returned.
            Assert.Null(new TargetGetNextAvailableTargetIdCacheAccessor().AccessCache(filled));
            filled.AvailableTargetId.Rows.Add(12);
            // Of traced target 5 and lost target 6, the lost one is chosen to raise the alarm.
            TargetInfo info = (TargetInfo)new TargetGetTargetInfoToRaiseTheAlarmCacheAccessor().AccessCache(filled);
            Assert.Equal(6, info.ServerTargetId);
            Assert.Equal(TargetEnum.Lost, info.State);
            Assert.Equal(12, new TargetGetNextAvailableTargetIdCacheAccessor().AccessCache(filled));
            Assert.Equal(2, ((RadarTargets.TargetsDataTable)new TargetGetAllTargetsCacheAccessor().AccessCache(filled)).Count);

            // AcceptChanges before the accessor leaves every row unchanged, and the call after it
            // commits the accessor's changes before counting. Of the fresh target 5 and the lost
            // target 6, updated thirty seconds ago, only 5 and one history row must remain.
            filled.AcceptChanges();
            new TargetSynchnonizeDataCacheAccessor().AccessCache(filled);
            filled.AcceptChanges();
            Assert.Equal(1, filled.Targets.Count);
            Assert.Equal(5, filled.Targets[0].ServerTargetId);
            Assert.Equal(1, filled.TargetsHistory.Count);
        }

        /// <summary>
        /// Adds a target row and a history row marked synchronized, both with the same id and
        /// update time.
        /// </summary>
        private static void AddTarget(RadarTargets targets, int id, TargetEnum status, DateTime updated)
        {
            RadarTargets.TargetsRow row = targets.Targets.NewTargetsRow();
            row.ServerTargetId = id;
            row.StatusType = (int)status;
            row.UpdateTime = updated;
            targets.Targets.AddTargetsRow(row);
            RadarTargets.TargetsHistoryRow history = targets.TargetsHistory.NewTargetsHistoryRow();
            history.ServerTargetId = id;
            history.UpdateTime = updated;
            history.Synchnonized = true;
            targets.TargetsHistory.AddTargetsHistoryRow(history);
        }
    }
}
