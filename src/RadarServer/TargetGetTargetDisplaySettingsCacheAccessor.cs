/*
 * Reads the target display settings from the RadarTargets cache into a new TargetDisplaySettings
 * object.
 */
using System;
using System.Data;
using System.Transactions;
using Torrimex.Navsuite.DataCaching;

namespace Torrimex.Navsuite.RadarServer
{	
	[Serializable]	
	public class TargetGetTargetDisplaySettingsCacheAccessor : BaseCacheAccessor
	{
        public TargetGetTargetDisplaySettingsCacheAccessor()
        {
            _RequiredDataSetName = typeof(Data.GlobalData.RadarTargets).FullName;
        }

        /// <summary>
        /// Only the first TargetDisplaySettings row is used, and its VectorLength and HistoryLength
        /// are copied. Null is returned when the set is not RadarTargets or the table is empty, so
        /// callers must handle null.
        /// </summary>
        public override object AccessCache(DataSet dataSet)
        {
            Data.GlobalData.RadarTargets data = dataSet as Data.GlobalData.RadarTargets;
            if (data != null)
            {
                DataRowCollection rows = data.TargetDisplaySettings.Rows;
                if (rows != null && rows.Count > 0)
                {
                    TargetDisplaySettings result = new TargetDisplaySettings();
                    Data.GlobalData.RadarTargets.TargetDisplaySettingsRow row = data.TargetDisplaySettings.Rows[0] as Data.GlobalData.RadarTargets.TargetDisplaySettingsRow;
                    result.VectorLength = row.VectorLength;
                    result.HistoryLength = row.HistoryLength;

                    return result;
                }
            }
            return null;
		}
	}
}
