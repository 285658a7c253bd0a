/*
 * Reads the target alarm settings from the RadarTargets cache into a new TargetAlarmSettings
 * object.
 */
using System;
using System.Data;
using Torrimex.Navsuite.DataCaching;

namespace Torrimex.Navsuite.RadarServer
{
    [Serializable]
	public class TargetGetTargetAlarmSettingsCacheAccessor :   BaseCacheAccessor
	{
		public TargetGetTargetAlarmSettingsCacheAccessor()
		{
            _RequiredDataSetName = typeof(Data.GlobalData.RadarTargets).FullName;
		}

        /// <summary>
        /// Only the first TargetAlarmSettings row is used, and its DangerZoneInM and
        /// DangerZoneInSec are copied. Null is returned when the set is not RadarTargets or the
        /// table has no rows, so callers must handle null.
        /// </summary>
        public override object AccessCache(DataSet dataSet)
        {
            Data.GlobalData.RadarTargets data = dataSet as Data.GlobalData.RadarTargets;
            if (data != null)
            {
                DataRowCollection rows = data.TargetAlarmSettings.Rows;
                if (rows != null && rows.Count > 0)
                {
                    TargetAlarmSettings result = new TargetAlarmSettings();
                    Data.GlobalData.RadarTargets.TargetAlarmSettingsRow row = rows[0] as Data.GlobalData.RadarTargets.TargetAlarmSettingsRow;
                    result.DangerZoneInM = row.DangerZoneInM;
                    result.DangerZoneInSec = row.DangerZoneInSec;
                    return result;
                }
            }
            return null;
		}
	}
}
