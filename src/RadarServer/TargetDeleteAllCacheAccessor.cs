/*
 * Empties the cached radar target data: AccessCache clears every row of the Targets and
 * TargetsHistory tables of the RadarTargets set and returns null.
 */
using System;
using System.Data;
using Torrimex.Navsuite.Data.GlobalData;
using Torrimex.Navsuite.DataCaching;

namespace Torrimex.Navsuite.RadarServer
{	
	[Serializable]	
	public class TargetDeleteAllCacheAccessor : BaseCacheAccessor
	{
		public TargetDeleteAllCacheAccessor()
		{
			_RequiredDataSetName = typeof(RadarTargets).FullName;
		}      
        public override object AccessCache(DataSet dataSet)
        {
            RadarTargets data = dataSet as RadarTargets;
            data.Targets.Clear();
            data.TargetsHistory.Clear();
            return null;
        }
	}
}
