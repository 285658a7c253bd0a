using Torrimex.Navsuite.Data.GlobalData;
using Torrimex.Navsuite.DataCaching;
using Torrimex.Navsuite.EventMediator;
using Torrimex.Navsuite.EventMediatorInterface;
using Torrimex.Navsuite.EventMediatorPublishableEvents;
using Torrimex.Toolkit.DisposableBase;
using Torrimex.Toolkit.SettingsLoader;
using System;
using System.Configuration;

// ************************************************************
// * RangeRider settings, alias Auto Sea/Gain                 *
// ************************************************************

namespace Torrimex.Navsuite.RadarServer
{
    /// <summary>
    /// Looks up RangeRider settings by name and range in the cached RangeRiderData, falling back to
    /// _DefaultValue when no row matches.
    /// </summary>
    public class RangeRiderLoader : SettingsLoader
    {
        [Disposable]
        private RangeRiderData _Settings;
        private double _Range;

        /// <summary>
        /// sets the range for which to retrieve settings.
        /// </summary>
        public void SetRange(double range)
        {
            _Range = range;
        }


        /// <summary>
        /// Returns the last set value for the setting specified in the query and the range specified.
        /// </summary>
        public string GetLastSetValueForRange(string SettingsName, double range)
        {
            // Overwrites the stored range as a side effect, so later GetValue calls use this range
            // too.
            _Range = range;
            return GetLastSetValue(SettingsName);
        }

        /// <summary>
        /// Returns the default value for the setting specified in the query and the range specified.
        /// </summary>
        public string GetDefaultValueForRange(string SettingsName, double range)
        {
            _Range = range;
            return GetDefaultValue(SettingsName);
        }

        /// <summary>
        /// retrieves one of "LastSet" or "Default" setting.
        /// </summary>
        private string GetValue(string SettingsName, bool fromSchema, string settingToGet)
        {
            // Locks the data set instance held at call time; Initialize may swap in a new one.
            lock (_Settings)
            {
                foreach (RangeRiderData.SettingRow setting in _Settings.Setting.Rows)
                {
                    // Range is compared with exact double equality, so it must be passed exactly
                    // as stored: 1.5 does not match 1.50001.
                    if (string.Equals(setting.SettingName, SettingsName) &&
                    (setting.Range == _Range))
                    {
                        // With fromSchema, the row's SettingToDownload decides; otherwise the
                        // caller's text decides. Only "default", in any letter case, selects the
                        // default value. Anything else, including "LastSet", returns the last set
                        // value.
                        string val = fromSchema ? setting.SettingToDownload : settingToGet;
                        return val.ToLower().Equals("default") ? setting.SettingDefaultValue : setting.SettingLastSetValue;
                    }
                }
                return _DefaultValue;
            }
        }

    public override string GetValue(string SettingsName)
    {
        return GetValue(SettingsName, true, string.Empty);
    }

    public override string GetLastSetValue(string SettingsName)
    {
        return GetValue(SettingsName, false, "LastSet");
    }

    public  override string GetDefaultValue(string SettingsName)
    {
        return GetValue(SettingsName, false, "Default");
    }


        /// <summary>
        /// Fallback for unmatched lookups. Initialize replaces it with the
        /// RadarGainOrSeaDefaultValueForRangeRider app setting when that setting is present.
        /// </summary>
        private string _DefaultValue = "128";

        /// <summary>
        /// Constructor
        /// </summary>
        public RangeRiderLoader()
        {
            Initialize();
            // Subscribed after Initialize, so the refresh handler is registered only once
            // _Settings has been loaded. Dispose unsubscribes.
            EventMediatorFacade.Subscribe(this);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                EventMediatorFacade.Unsubscribe(this);
            }
            base.Dispose(disposing);
        }


        /// <summary>
        /// Reloads the settings when the rangerider data set has been refreshed.
        /// </summary>
		[EventHandler(typeof(CachedDataSetRefreshedEventArgs))]
        private void Instance_CachedDataSetRefreshed(string dataSetName)
        {
            // Only a refresh of RangeRiderData reloads; refreshes of other data sets are ignored.
            if (dataSetName == typeof(RangeRiderData).FullName)
            {
                Initialize();
            }
        }
        /// <summary>
        /// Initialises the loader.
        /// </summary>
        public void Initialize()
        {
            this._Settings = DataCache.Instance.GetDataSet(typeof(RangeRiderData)) as RangeRiderData;
            // When the key is absent, ?? keeps the current value rather than resetting it.
            this._DefaultValue = System.Configuration.ConfigurationManager.AppSettings["RadarGainOrSeaDefaultValueForRangeRider"] ?? this._DefaultValue;
        }
    }
}
