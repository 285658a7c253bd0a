/*
 * Reads the RadarTargets cache: AccessCache returns its Targets table object as the result,
 * without filtering or changing any row.
 */
using System;
using System.Data;
using System.Transactions;
using Torrimex.Navsuite.DataCaching;

namespace Torrimex.Navsuite.RadarServer
{
    [Serializable]
	public class TargetGetAllTargetsCacheAccessor :  BaseCacheAccessor
	{
		public TargetGetAllTargetsCacheAccessor()
		{
            _RequiredDataSetName = typeof(Data.GlobalData.RadarTargets).FullName;
		}

        public override object AccessCache(DataSet dataSet)
        {
            Data.GlobalData.RadarTargets data = dataSet as Data.GlobalData.RadarTargets;
            return data.Targets;
        }
	}
}
