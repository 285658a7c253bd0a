/*
 * Prunes stale target data in the RadarTargets cache in three passes inside one transaction scope.
 * Target rows not updated for more than 10 seconds are removed. Every history row is then marked
 * unsynchronized, the rows whose ServerTargetId still has a target row are marked again, and the
 * unmarked rows are removed. History therefore survives only for targets still present.
 */
using System;
using System.Data;
using System.Transactions;
using Torrimex.Navsuite.DataCaching;

namespace Torrimex.Navsuite.RadarServer
{
    [Serializable]
	public class TargetSynchnonizeDataCacheAccessor :  BaseCacheAccessor
	{
		public TargetSynchnonizeDataCacheAccessor()
		{
            _RequiredDataSetName = typeof(Data.GlobalData.RadarTargets).FullName;
		}
   
        public override object AccessCache(DataSet dataSet)
        {
            // add transaction scope
            using (TransactionScope scope = new TransactionScope())
            {
                Data.GlobalData.RadarTargets data = dataSet as Data.GlobalData.RadarTargets;
                // UpdateTime is compared with UTC now, matching the UTC timestamps that
                // TargetUpdateCacheAccessor writes. A row updated 12 seconds ago is removed; one
                // updated exactly 10 seconds ago is kept.
                DateTime currentTime = DateTime.UtcNow;

                //=========== Remove targets which has not been updated for a certain period of time
                int totalTarget = data.Targets.Count;
                if (totalTarget > 0)
                {
                    // Walks backwards so that removing row i does not shift the rows still to be
                    // visited.
                    for (int i = totalTarget - 1; i >= 0; i--)
                    {
                        TimeSpan timeSpan = currentTime - data.Targets[i].UpdateTime;
                        if (timeSpan.TotalSeconds > 10)
                        {
                            data.Targets.RemoveTargetsRow(data.Targets[i]);
                        }
                    }
                }
                // set Synchnonized to false
                foreach (Data.GlobalData.RadarTargets.TargetsHistoryRow row in data.TargetsHistory.Rows)
                {
                    row.Synchnonized = false;
                }
                foreach (Data.GlobalData.RadarTargets.TargetsRow tgtRow in data.Targets.Rows)
                {
                    int id = tgtRow.ServerTargetId;
                    Data.GlobalData.RadarTargets.TargetsHistoryRow[] histArray = data.TargetsHistory.Select("ServerTargetId =" + id) as Data.GlobalData.RadarTargets.TargetsHistoryRow[];
                    if (histArray != null)
                    {
                        int nTotal = histArray.GetLength(0);
                        for (int i = 0; i < nTotal; i++)
                        {
                            histArray[i].Synchnonized = true;
                        }
                    }
                }
                totalTarget = data.TargetsHistory.Count;
                if (totalTarget > 0)
                {
                    // Backwards for the same reason as the target pass.
                    for (int i = totalTarget - 1; i >= 0; i--)
                    {
                        if (!data.TargetsHistory[i].Synchnonized)
                        {
                            data.TargetsHistory.RemoveTargetsHistoryRow(data.TargetsHistory[i]);
                        }
                    }

                }
                scope.Complete();
            }
            return null;
		}
	}
}
