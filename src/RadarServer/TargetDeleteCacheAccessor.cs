/*
 * Removes one target, identified by the server target id fixed at construction, from the
 * RadarTargets cache together with all of its history rows, then returns null.
 */
using System;
using System.Data;
using System.Transactions;
using Torrimex.Navsuite.DataCaching;

namespace Torrimex.Navsuite.RadarServer
{
    [Serializable]
    public class TargetDeleteCacheAccessor : BaseCacheAccessor
    {
        private int _Key;
        
        public TargetDeleteCacheAccessor(int key)
        {
            _RequiredDataSetName = typeof (Data.GlobalData.RadarTargets).FullName;
            _Key= key;            
        }

        #region IMPLEMENTATION OF IDataSetCacheAccessor

        public override object AccessCache(DataSet dataSet)
        {
            // add transaction scope
            using (TransactionScope scope = new TransactionScope())
            {
                Data.GlobalData.RadarTargets data = dataSet as Data.GlobalData.RadarTargets;
                Data.GlobalData.RadarTargets.TargetsRow row = data.Targets.FindByServerTargetId(_Key);
                // A missing target row is not an error; its history rows are still removed.
                if (row != null)
                {
                    data.Targets.RemoveTargetsRow(row);
                }
                // The filter is built from the key, so key 7 gives "ServerTargetId =7". The loop
                // runs over the selected array, so removing rows from the table does not disturb
                // it.
                Data.GlobalData.RadarTargets.TargetsHistoryRow[] rowArray = data.TargetsHistory.Select("ServerTargetId =" +_Key) as Data.GlobalData.RadarTargets.TargetsHistoryRow[];
                int nTotal = rowArray.GetLength(0);
                for (int i = 0; i < nTotal; i++)
                {
                    data.TargetsHistory.RemoveTargetsHistoryRow(rowArray[i]);
                }
                scope.Complete();
            }
			return null;
		}

        #endregion
    }   
}
