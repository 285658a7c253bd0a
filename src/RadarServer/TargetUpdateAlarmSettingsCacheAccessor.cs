/*
 * Writes new alarm settings into the RadarTargets cache and keeps them in the first
 * TargetAlarmSettings row. The settings and a UTC timestamp are captured at construction.
 * AccessCache overwrites the first row, or adds one when the table is empty, so this accessor
 * never creates a second row.
 */
using System;
using System.Data;
using System.Transactions;
using Torrimex.Navsuite.DataCaching;

namespace Torrimex.Navsuite.RadarServer
{

    [Serializable]
	public class TargetUpdateAlarmSettingsCacheAccessor : BaseCacheAccessor
	{
		#region PRIVATE MEMBERS
		private TargetAlarmSettings _Settings;
		private DateTime _UpdateTime;
		#endregion

		#region CTOR

		public TargetUpdateAlarmSettingsCacheAccessor(TargetAlarmSettings set)
		{
            _RequiredDataSetName = typeof(Data.GlobalData.RadarTargets).FullName;
			_Settings = set;
			// The timestamp is taken when the accessor is built, not when AccessCache runs, so a
			// delayed call still stores the construction time.
			_UpdateTime = DateTime.UtcNow;
		}
		#endregion

		#region IMPLEMENTATION OF IDataSetCacheAccessor

		public override object AccessCache(DataSet dataSet)
		{
            using (TransactionScope scope = new TransactionScope())
            {
                Data.GlobalData.RadarTargets data = dataSet as Data.GlobalData.RadarTargets;
                // UpdateTime, DangerZoneInM and DangerZoneInSec are written; any further rows are
                // left untouched.
                DataRowCollection rows = data.TargetAlarmSettings.Rows;
                if (rows != null && rows.Count > 0)
                {
                    Data.GlobalData.RadarTargets.TargetAlarmSettingsRow row = rows[0] as Data.GlobalData.RadarTargets.TargetAlarmSettingsRow;
                    row.UpdateTime = _UpdateTime;
                    row.DangerZoneInM = _Settings.DangerZoneInM;
                    row.DangerZoneInSec = _Settings.DangerZoneInSec;
                }
                else
                {
                    Data.GlobalData.RadarTargets.TargetAlarmSettingsRow row = data.TargetAlarmSettings.NewTargetAlarmSettingsRow();
                    row.UpdateTime = _UpdateTime;
                    row.DangerZoneInM = _Settings.DangerZoneInM;
                    row.DangerZoneInSec = _Settings.DangerZoneInSec;
                    data.TargetAlarmSettings.AddTargetAlarmSettingsRow(row);
                }
                scope.Complete();
            }
			return null;
		}
		#endregion
	}
}
