using System;
using System.Data;

namespace Torrimex.Navsuite.Data.GlobalData
{
    /// <summary>
    /// The range rider values of gain and sea for each range.
    /// </summary>
    public class RangeRiderData : DataSet
    {
        /// <summary>
        /// Creates the data set with its tables.
        /// </summary>
        public RangeRiderData()
        {
            DataSetName = "RangeRiderData";
            Tables.Add(new SettingDataTable());
        }

        /// <summary>
        /// The Setting table.
        /// </summary>
        public SettingDataTable Setting
        {
            get { return (SettingDataTable)Tables["Setting"]; }
        }

        /// <summary>
        /// The Setting table.
        /// </summary>
        public class SettingDataTable : TypedDataTable<SettingRow>
        {
            internal SettingDataTable()
                : base("Setting",
                       "ID", typeof(int),
                       "Range", typeof(double),
                       "SettingName", typeof(string),
                       "SettingDefaultValue", typeof(string),
                       "SettingLastSetValue", typeof(string),
                       "SettingToDownload", typeof(string))
            {
            }

            /// <summary>
            /// Creates a new Setting row.
            /// </summary>
            public SettingRow NewSettingRow()
            {
                return (SettingRow)NewRow();
            }

            /// <summary>
            /// Adds the row.
            /// </summary>
            public void AddSettingRow(SettingRow row)
            {
                Rows.Add(row);
            }
        }

        /// <summary>
        /// A row of the Setting table.
        /// </summary>
        public class SettingRow : DataRow
        {
            internal SettingRow(DataRowBuilder builder)
                : base(builder)
            {
            }

            /// <summary>
            /// The id of the row.
            /// </summary>
            public int ID
            {
                get { return (int)this["ID"]; }
                set { this["ID"] = value; }
            }

            /// <summary>
            /// The range the value belongs to.
            /// </summary>
            public double Range
            {
                get { return (double)this["Range"]; }
                set { this["Range"] = value; }
            }

            /// <summary>
            /// The name of the setting.
            /// </summary>
            public string SettingName
            {
                get { return this["SettingName"] as string; }
                set { this["SettingName"] = value; }
            }

            /// <summary>
            /// The default value.
            /// </summary>
            public string SettingDefaultValue
            {
                get { return this["SettingDefaultValue"] as string; }
                set { this["SettingDefaultValue"] = value; }
            }

            /// <summary>
            /// The last set value.
            /// </summary>
            public string SettingLastSetValue
            {
                get { return this["SettingLastSetValue"] as string; }
                set { this["SettingLastSetValue"] = value; }
            }

            /// <summary>
            /// Which value is loaded: Default or LastSet.
            /// </summary>
            public string SettingToDownload
            {
                get { return this["SettingToDownload"] as string; }
                set { this["SettingToDownload"] = value; }
            }
        }
    }
}
