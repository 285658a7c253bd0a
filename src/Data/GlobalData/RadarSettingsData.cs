using System;
using System.Data;

namespace Torrimex.Navsuite.Data.GlobalData
{
    /// <summary>
    /// The radar settings: network addresses, radar, guard zone, range rider, target and state settings.
    /// </summary>
    public class RadarSettingsData : DataSet
    {
        /// <summary>
        /// Creates the data set with its tables.
        /// </summary>
        public RadarSettingsData()
        {
            DataSetName = "RadarSettingsData";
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
                       "SettingName", typeof(string),
                       "SettingDefaultValue", typeof(string),
                       "SettingLastSetValue", typeof(string),
                       "SettingToDownload", typeof(string))
            {
                PrimaryKey = new DataColumn[] { Columns["SettingName"] };
            }

            /// <summary>
            /// Returns the row with the SettingName, or null.
            /// </summary>
            public SettingRow FindBySettingName(string settingName)
            {
                return (SettingRow)Rows.Find(settingName);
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
