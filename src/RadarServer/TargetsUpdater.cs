/*
 * Singleton front end that turns radar target operations into data cache accessor calls. These
 * cover updating one target with a computed history length, deleting one or all targets, applying
 * display and alarm settings, synchronising, and fetching target info for the alarm. The static
 * constructor creates the instance and registers a save sampler for the RadarTargets data set with
 * the database facade. Every operation method catches its own exceptions and writes the message to
 * the trace filter at Error level, so callers never see a failure. The alarm query returns a newly
 * constructed TargetInfo in that case.
 */
using System;
using System.Diagnostics;
using System.Reflection;
using Torrimex.Navsuite.Data.GlobalData;
using Torrimex.Navsuite.DataCaching;
using Torrimex.Navsuite.DatabaseServer;
using Torrimex.Navsuite.Logging;
using Torrimex.Navsuite.SingletonManagement;
using Torrimex.Navsuite.TraceLoggingFilters;
using Torrimex.Navsuite.SetupProperties;

namespace Torrimex.Navsuite.RadarServer
{
    public class TargetsUpdater
    {
        /// <summary>
        /// Recomputed from the global properties on every UpdateTarget call and passed to that
        /// call's accessor.
        /// </summary>
        int _HistoryLength;
        /// <summary>
		/// Used to log deub tracing.
		/// </summary>
		public static TraceLogFilter _TraceLogFilter = TraceLogFilters.RadarTargetUpdater;

        private static TargetsUpdater _Instance;

        public static TargetsUpdater Instance 
        { 
            [DebuggerStepThrough]
            get { return _Instance; }
        }
        /// <summary>
        /// Marks the type as Instantiating before building the instance and as Instantiated
        /// afterwards. The save sampler is registered only after that.
        /// </summary>
        static TargetsUpdater()
        {
            SingletonRegistry.SetInstantiationState(MethodInfo.GetCurrentMethod().DeclaringType, InstantiationState.Instantiating);
            _Instance = new TargetsUpdater();
            SingletonRegistry.SetInstantiationState(MethodInfo.GetCurrentMethod().DeclaringType, InstantiationState.Instantiated);
            // The data set is named by its full type name, and TimeSpan.Zero is passed as it
            // stands.
            DatabaseFacade.Instance.AddSaveSampler("Torrimex.Navsuite.Data.GlobalData.RadarTargets", TimeSpan.Zero);
        }
        private TargetsUpdater()
        {
        }

        /// <summary>
        /// Reads the history and sweep settings again on each call, so changes to GlobalProperties
        /// apply to the next target update.
        /// </summary>
        public void UpdateTarget(TrackedTarget target)
        {
            try
            {
                GlobalProperties glProperties = GlobalProperties.Instance;
                int TargetsHistoryLengthInSec = glProperties.RadarTargetsHistoryLengthInSec;
                int SweepTimeInMS = glProperties.RadarSweepTimeInMS;
                // Counts how many sweeps fit into the history window, using integer division. For
                // example, 60 s and 2400 ms give 60000 / 2400 = 25. A sweep time of 0 throws
                // DivideByZeroException, which is caught below, and the target is not updated.
                _HistoryLength = Convert.ToInt32(TargetsHistoryLengthInSec * 1000 / SweepTimeInMS);

                TargetUpdateCacheAccessor cacheAccessor = new TargetUpdateCacheAccessor(target, _HistoryLength);
                DataCache.Instance.AccessDataCache(cacheAccessor);
            }
            catch (Exception ex)
            {
                // Errors are only traced, so a failed update is invisible to the caller.
                _TraceLogFilter.WriteLine(TraceLevel.Error, ex.Message);
            }
        }
        public void DeleteAllTargets()
        {
            try
            {
                _TraceLogFilter.WriteLine(TraceLevel.Info, string.Format("Delete all targets"));
                // No key is involved; the accessor itself decides which targets the cache removes.
                TargetDeleteAllCacheAccessor cacheAccessor = new TargetDeleteAllCacheAccessor();
                DataCache.Instance.AccessDataCache(cacheAccessor);
            }
            catch (Exception ex)
            {
                _TraceLogFilter.WriteLine(TraceLevel.Error, ex.Message);
            }
        }

        public void DeleteTarget(int key)
        {
            try
            {
                _TraceLogFilter.WriteLine(TraceLevel.Info, string.Format("Delete Target with key = {0}", key));
                // The key is passed to the accessor unchanged and is also written to the Info
                // trace.
                TargetDeleteCacheAccessor cacheAccessor = new TargetDeleteCacheAccessor(key);
                DataCache.Instance.AccessDataCache(cacheAccessor);
            }
            catch (Exception ex)
            {
                _TraceLogFilter.WriteLine(TraceLevel.Error, ex.Message);
            }
        }
        
        public void UpdateTargetDisplaySettings(TargetDisplaySettings set)
        {
            try
            {
                // The vector and history lengths are traced before the settings reach the cache,
                // so the trace shows the request even if the cache call then fails.
                _TraceLogFilter.WriteLine(TraceLevel.Info, string.Format("Set VectorLength = {0}, HistoryLength = {1}",
                                                                        set.VectorLength, 
                                                                        set.HistoryLength));
                TargetUpdateDisplaySettingsCacheAccessor cacheAccessor = 
                    new TargetUpdateDisplaySettingsCacheAccessor(set);
                DataCache.Instance.AccessDataCache(cacheAccessor);
            }
            catch (Exception ex)
            {
                _TraceLogFilter.WriteLine(TraceLevel.Error, ex.Message);
            }
        }
        public void UpdateTargetAlarmSettings(TargetAlarmSettings set)
        {
            try
            {
                // The danger-zone distance and time are traced before the settings go to the cache
                // accessor.
                _TraceLogFilter.WriteLine(TraceLevel.Info, string.Format("Set DangerZoneInM = {0}, DangerZoneInSec = {1}",
                                                                         set.DangerZoneInM,
                                                                         set.DangerZoneInSec));
                TargetUpdateAlarmSettingsCacheAccessor cacheAccessor =
                    new TargetUpdateAlarmSettingsCacheAccessor(set);
                DataCache.Instance.AccessDataCache(cacheAccessor);
            }
            catch (Exception ex)
            {
                _TraceLogFilter.WriteLine(TraceLevel.Error, ex.Message);
            }
        }

        public void RefreshData()
        {
            try
            {
                _TraceLogFilter.WriteLine(TraceLevel.Info, "Refresh DB");

                // Asks the cache to synchronise the target data, with "Refresh DB" traced first.
                TargetSynchnonizeDataCacheAccessor cacheAccessor = new TargetSynchnonizeDataCacheAccessor();
                DataCache.Instance.AccessDataCache(cacheAccessor);
            }
            catch (Exception ex)
            {
                _TraceLogFilter.WriteLine(TraceLevel.Error, ex.Message);
            }
        }

        /// <summary>
        /// Returns whatever the cache accessor yields, cast to TargetInfo.
        /// </summary>
        public TargetInfo GetTargetInfoToRaiseTheAlarm()
        {
            // Fallback value returned when the cache call or the cast throws, so the caller always
            // gets a TargetInfo.
            TargetInfo info = new TargetInfo();
            try
            {
                _TraceLogFilter.WriteLine(TraceLevel.Info, "GetTargetInfoToRaiseTheAlarm");

                return (TargetInfo)DataCache.Instance.AccessDataCache(new TargetGetTargetInfoToRaiseTheAlarmCacheAccessor());
            }
            catch (Exception ex)
            {
                _TraceLogFilter.WriteLine(TraceLevel.Error, ex.Message);
                return info;
            }
        }
    }
}
