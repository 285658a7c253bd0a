using System;
using System.Data;

namespace Torrimex.Navsuite.Data.GlobalData
{
    /// <summary>
    /// The radar data log: one table for each kind of logged packet, each starting with LogDateTime.
    /// </summary>
    public class RadarLog : DataSet
    {
        /// <summary>
        /// Creates the data set with its tables.
        /// </summary>
        public RadarLog()
        {
            DataSetName = "RadarLog";
            AddTable("RadarSpokeDataLog", "PacketLength", typeof(int), "PacketType", typeof(int), "SequenceNumber", typeof(int),
                "SpokeLength", typeof(int), "Position", typeof(string), "Angle", typeof(int), "GroundSpeed", typeof(string), "Data", typeof(string));
            AddTable("RadarStateDataLog", "PacketLength", typeof(int), "Data", typeof(string));
            AddTable("TargetStateDataLog", "PacketLength", typeof(int), "Data", typeof(string));
            AddTable("TargetAlarmDataLog", "PacketLength", typeof(int), "Data", typeof(string));
            AddTable("TargetDataLog", "PacketLength", typeof(int), "Data", typeof(string));
        }

        private void AddTable(string name, params object[] columns)
        {
            DataTable table = Tables.Add(name);
            table.Columns.Add("LogDateTime", typeof(DateTime));
            for (int i = 0; i < columns.Length; i += 2)
            {
                table.Columns.Add((string)columns[i], (Type)columns[i + 1]);
            }
        }
    }
}
