using System;
using Torrimex.Toolkit.SettingsLoader;
using Torrimex.Navsuite.EventMediator;
using Torrimex.Toolkit.DisposableBase;
using Torrimex.Navsuite.EventMediatorInterface;
using Torrimex.Navsuite.EventMediatorPublishableEvents;
using Torrimex.Navsuite.Data.GlobalData;
using Torrimex.Navsuite.DataCaching;

namespace Torrimex.Navsuite.RadarServer
{

    /// <summary>
    /// Class that is responsible for going to the cache and Retreiving the 
    /// Radar Settings For a particular setting.
    /// This class is responsible for providing the Values to the 
    /// RadarSettingsManager.
    /// We need this class since the Settings File on the PXA needs 
    /// Some specific values before we obtain the values from the Cache.
    /// So we dont have to use this class on the PC, since the Cache is enough.
    /// </summary>
    public class RadarGlobalSettingsLoader : SettingsLoader
    {
        [Disposable]
        private RadarSettingsData _Settings;

        /// <summary>
        /// Returns the default value when SettingToDownload is "default" in any letter case, and
        /// the last set value otherwise.
        /// </summary>
        public override string GetValue(string SettingsName)
        {
            string settingsValueSelection = _Settings.Setting.FindBySettingName(SettingsName).SettingToDownload;
            if (settingsValueSelection.ToLower().Equals("default"))
            {
                return _Settings.Setting.FindBySettingName(SettingsName).SettingDefaultValue;
            }
            else
            {
                return _Settings.Setting.FindBySettingName(SettingsName).SettingLastSetValue;
            }
        }
        public override string GetLastSetValue(string SettingsName)
        {
            return _Settings.Setting.FindBySettingName(SettingsName).SettingLastSetValue;
        }

        public override string GetDefaultValue(string SettingsName)
        {
            return _Settings.Setting.FindBySettingName(SettingsName).SettingDefaultValue;

        }

        /// <summary>
        /// Loads the settings before subscribing, so _Settings is already filled when the first
        /// refresh event arrives.
        /// </summary>
        public RadarGlobalSettingsLoader()
            : base()
        {
            Initialize();
            EventMediatorFacade.Subscribe(this);
        }

        [EventHandlerAttribute(typeof(Torrimex.Navsuite.EventMediatorPublishableEvents.CachedDataSetRefreshedEventArgs))]
        private void  Instance_CachedDataSetRefreshed(string dataSetName)
        {
 	        // Reloads only when the refreshed data set is RadarSettingsData, matched by its full
 	        // type name.
 	        if(dataSetName == typeof(RadarSettingsData).FullName)
            {
                Initialize();
            }    
        }

        /// <summary>
        /// Replaces the whole RadarSettingsData reference, so every later lookup reads the data set
        /// the cache holds now.
        /// </summary>
        private void Initialize()
        {
            _Settings = DataCache.Instance.GetDataSet(typeof(RadarSettingsData)) as RadarSettingsData;
        }

    }
}
