/*
 * Two serializable cache accessors work on the radar-log DataSet. One appends a row to a named
 * table and caps that table at a maximum row count by deleting the oldest entries first. The other
 * deletes every row in every table of the DataSet. Each sets the inherited _RequiredDataSetName in
 * its constructor, does its work in AccessCache and returns null.
 */
using System;
using System.Data;

using Torrimex.Navsuite.DataCaching;
using Torrimex.Navsuite.Common;
using Torrimex.Navsuite.Data;

namespace Torrimex.Navsuite.RadarServer
{
	#region AddRadarLogDataCacheAccessor
	[Serializable]
	public class AddRadarLogDataCacheAccessor : BaseCacheAccessor
	{
		private string _TableName;
		private object[] _Values;
        private int _MaxRows;

        public AddRadarLogDataCacheAccessor(string tableName, object[] values, int maxRows)
		{
			_RequiredDataSetName = "Torrimex.Navsuite.Data.GlobalData.RadarLog";
			_TableName = tableName;
			_Values = values;
            _MaxRows = maxRows;
		}

		public override object AccessCache (DataSet dataSet) 
		{
			DataTable table = dataSet.Tables[_TableName];
			if (table == null) 
			{
                // A wrong table name fails loudly here, before any row is deleted.
                throw new ApplicationException(String.Format("AddRadarLogDataCacheAccessor Error: No table with the name {0}", _TableName));
			}
			DataRowCollection dataRows = table.Rows;
			//Delete the oldest rows once the maximum row count is reached
			if(dataRows.Count >= _MaxRows)
			{
				DataView rsView = new DataView (table);
				rsView.Sort = "LogDateTime";//Sort by ascending- oldest first
				// The loop tests the view's count because a deleted row leaves the view's current
				// rows. With a maximum of 100 and 100 rows, one row is deleted, and the added row
				// then brings the count back to 100.
				while(rsView.Count >= _MaxRows)
					rsView[0].Row.Delete();
			}
			// DataRowCollection.Add maps the array onto the columns by position, so the values
			// must follow the table's column order.
			dataRows.Add(_Values);
			return null;
		}

	}
	#endregion

    #region ClearRadarLogDataCacheAccessor
    [Serializable]
    public class ClearRadarLogDataCacheAccessor : BaseCacheAccessor
    {
        public ClearRadarLogDataCacheAccessor()
        {
            _RequiredDataSetName = "Torrimex.Navsuite.Data.GlobalData.RadarLog";
        }

        public override object AccessCache(DataSet dataSet)
        {
            // Any exception is caught and discarded, so deletions already made stay in place and
            // the caller gets null either way.
            try
            {
                foreach (DataTable dt in dataSet.Tables)
                {
                    DataRowCollection dataRows = dt.Rows;
                    if (dataRows.Count > 0) //Table not empty
                    {
                        DataView rsView = new DataView(dt);
                        while (rsView.Count > 0)
                        {
                            rsView[0].Row.Delete();
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
            return null;
        }
    }
    #endregion
}
