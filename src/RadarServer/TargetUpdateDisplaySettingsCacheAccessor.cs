/*
 * Writes new display settings into the RadarTargets cache and keeps them in the first
 * TargetDisplaySettings row. The settings and a UTC timestamp are captured at construction.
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
	public class TargetUpdateDisplaySettingsCacheAccessor : BaseCacheAccessor
	{
		#region PRIVATE MEMBERS
		private TargetDisplaySettings _Settings;
		private DateTime _UpdateTime;
		#endregion

		#region CTOR

		public TargetUpdateDisplaySettingsCacheAccessor(TargetDisplaySettings set)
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
                // UpdateTime, VectorLength and HistoryLength are written; any further rows are
                // left untouched.
                DataRowCollection rows = data.TargetDisplaySettings.Rows;
                if (rows != null && rows.Count > 0)
                {
                    Data.GlobalData.RadarTargets.TargetDisplaySettingsRow row = data.TargetDisplaySettings.Rows[0] as Data.GlobalData.RadarTargets.TargetDisplaySettingsRow;
                    row.UpdateTime = _UpdateTime;
                    row.VectorLength = _Settings.VectorLength;
                    row.HistoryLength = _Settings.HistoryLength;
                }
                else
                {
                    Data.GlobalData.RadarTargets.TargetDisplaySettingsRow row = data.TargetDisplaySettings.NewTargetDisplaySettingsRow();
                    row.UpdateTime = _UpdateTime;
                    row.VectorLength = _Settings.VectorLength;
                    row.HistoryLength = _Settings.HistoryLength;
                    data.TargetDisplaySettings.AddTargetDisplaySettingsRow(row);
                }
                scope.Complete();
            }
			return null;
		}
		#endregion
	}
}
