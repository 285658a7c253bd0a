using System;
using System.Data;
using System.Diagnostics;
using Torrimex.Toolkit.ExceptionManagement;
using Torrimex.Navsuite.Logging;
using Torrimex.Navsuite.TraceLoggingFilters;
using Torrimex.Navsuite.DataCaching;
using Torrimex.Navsuite.Data.GlobalData;



namespace Torrimex.Navsuite.RadarServer
{
	#region class RadarGlobalSettingsUpdater

	/// <summary>
	/// This class can be used to update the global settings config file when using global cache.
	/// In the Update function, the settings name as well as the the value is required.
	/// If the value needs to be updated for "Default"-values then the "isDefaultSetting"-flag needs to be set to "true".
	/// </summary>
	[Serializable]
	public class RadarGlobalSettingsUpdater : BaseCacheAccessor
	{
		#region Data Members

		private bool _DefaultToChange = false;
		private string _SettingsName = string.Empty;
		private string _SettingsValue = string.Empty;

		public static TraceLogFilter _TraceLogFilter = TraceLogFilters.RadarGlobalSettingsUpdater;

		#endregion

		#region Construction / Initialisation
		public RadarGlobalSettingsUpdater()
			: base()
		{

			// AccessCache casts the data set it receives to RadarSettingsData, so this name has to
			// stay that type's full name.
			_RequiredDataSetName = "Torrimex.Navsuite.Data.GlobalData.RadarSettingsData";
		}

		#endregion
		#region Public interface

		/// <summary>
		/// The arguments are stored in fields that AccessCache reads when the cache calls back. The
		/// lock keeps a concurrent Update from overwriting them in between. Cache failures are
		/// published and not rethrown. The trace line is written even when the update failed.
		/// </summary>
		public void Update(string settingsName, string value, bool defaultSetting)
		{
			lock (this)
			{
				_SettingsName = settingsName;
				_SettingsValue = value;
				_DefaultToChange = defaultSetting;
				try
				{
					DataCache.Instance.AccessDataCache(this);
				}
				catch (Exception ex)
				{
					ExceptionManager.Publish(ex);
				}
			}
			_TraceLogFilter.WriteLine(TraceLevel.Info, "{0} {1}", settingsName, value);
		}

		#endregion

		#region AbstractCacheAccessor methods implementation

		/// <summary>
		/// Call to this function is thread-safe though its implementation is not.  Be sure to implement the required detail.
		/// </summary>
		/// <param name="dataSet"></param>
		public override object AccessCache(DataSet dataSet)
		{

			// An empty setting name leaves the data set unchanged.
			if (_SettingsName != string.Empty)
			{
				RadarSettingsData settingsData = (RadarSettingsData)dataSet;
				// True writes the default value and false writes the last set value. Only the last
				// set value branch skips a name that has no row.
				if (_DefaultToChange)
				{
					settingsData.Setting.FindBySettingName(_SettingsName).SettingDefaultValue = _SettingsValue;
				}
				else
				{
					RadarSettingsData.SettingRow setting = settingsData.Setting.FindBySettingName(_SettingsName);
					if(setting != null)
						setting.SettingLastSetValue = _SettingsValue;
				}
			}

			return null;
		}
		#endregion

	}

	#endregion

}
