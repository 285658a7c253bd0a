/*
 * Looks up the next free target id held in the RadarTargets cache.
 */
using System;
using System.Data;
using System.Transactions;
using Torrimex.Navsuite.DataCaching;

namespace Torrimex.Navsuite.RadarServer
{
    [Serializable]
	public class TargetGetNextAvailableTargetIdCacheAccessor : BaseCacheAccessor
	{
		public TargetGetNextAvailableTargetIdCacheAccessor()
		{
            _RequiredDataSetName = typeof(Data.GlobalData.RadarTargets).FullName;
		}
    
        /// <summary>
        /// Returns the AvailableTargetId value of the first row of the AvailableTargetId table,
        /// boxed as object, or null when that table is empty. The row is read but not removed, so
        /// repeated calls give the same id until other code changes the table.
        /// </summary>
        public override object AccessCache(DataSet dataSet)
        {
            using (TransactionScope scope = new TransactionScope())
            {
                Data.GlobalData.RadarTargets data = dataSet as Data.GlobalData.RadarTargets;
                Data.GlobalData.RadarTargets.AvailableTargetIdRow availTargetIdRow = data.AvailableTargetId.Count > 0 ? data.AvailableTargetId[0] : null;
                scope.Complete();
                if (availTargetIdRow != null)
                {
                    return availTargetIdRow.AvailableTargetId;
                }
            }
            return null;
        }
	}
}
