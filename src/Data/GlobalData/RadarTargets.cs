using System;
using System.Data;

namespace Torrimex.Navsuite.Data.GlobalData
{
    /// <summary>
    /// The tracked radar targets, their history and the target settings.
    /// </summary>
    public class RadarTargets : DataSet
    {
        /// <summary>
        /// Creates the data set with its tables.
        /// </summary>
        public RadarTargets()
        {
            DataSetName = "RadarTargets";
            Tables.Add(new TargetsDataTable());
            Tables.Add(new TargetsHistoryDataTable());
            Tables.Add(new AvailableTargetIdDataTable());
            Tables.Add(new TargetAlarmSettingsDataTable());
            Tables.Add(new TargetDisplaySettingsDataTable());
        }

        /// <summary>
        /// The Targets table.
        /// </summary>
        public TargetsDataTable Targets
        {
            get { return (TargetsDataTable)Tables["Targets"]; }
        }

        /// <summary>
        /// The TargetsHistory table.
        /// </summary>
        public TargetsHistoryDataTable TargetsHistory
        {
            get { return (TargetsHistoryDataTable)Tables["TargetsHistory"]; }
        }

        /// <summary>
        /// The AvailableTargetId table.
        /// </summary>
        public AvailableTargetIdDataTable AvailableTargetId
        {
            get { return (AvailableTargetIdDataTable)Tables["AvailableTargetId"]; }
        }

        /// <summary>
        /// The TargetAlarmSettings table.
        /// </summary>
        public TargetAlarmSettingsDataTable TargetAlarmSettings
        {
            get { return (TargetAlarmSettingsDataTable)Tables["TargetAlarmSettings"]; }
        }

        /// <summary>
        /// The TargetDisplaySettings table.
        /// </summary>
        public TargetDisplaySettingsDataTable TargetDisplaySettings
        {
            get { return (TargetDisplaySettingsDataTable)Tables["TargetDisplaySettings"]; }
        }

        /// <summary>
        /// The Targets table.
        /// </summary>
        public class TargetsDataTable : TypedDataTable<TargetsRow>
        {
            internal TargetsDataTable()
                : base("Targets",
                       "ServerTargetId", typeof(int),
                       "Valid", typeof(byte),
                       "UpdateTime", typeof(DateTime),
                       "TrueTarget", typeof(byte),
                       "TrueSpeed", typeof(int),
                       "TrueInvalid", typeof(byte),
                       "TrueDistance", typeof(int),
                       "TrueCourse", typeof(int),
                       "TrueBearing", typeof(int),
                       "TowardsCPA", typeof(bool),
                       "TCPA", typeof(int),
                       "TargetType", typeof(int),
                       "TargetId", typeof(int),
                       "StatusType", typeof(int),
                       "CPA", typeof(int),
                       "AutoAcquired", typeof(int),
                       "RelBearing", typeof(int),
                       "RelCourse", typeof(int),
                       "RelDistance", typeof(int),
                       "RelSpeed", typeof(int),
                       "PositionLatRad", typeof(double),
                       "PositionLonRad", typeof(double))
            {
                PrimaryKey = new DataColumn[] { Columns["ServerTargetId"] };
            }

            /// <summary>
            /// Returns the row with the ServerTargetId, or null.
            /// </summary>
            public TargetsRow FindByServerTargetId(int serverTargetId)
            {
                return (TargetsRow)Rows.Find(serverTargetId);
            }

            /// <summary>
            /// Creates a new Targets row.
            /// </summary>
            public TargetsRow NewTargetsRow()
            {
                return (TargetsRow)NewRow();
            }

            /// <summary>
            /// Adds the row.
            /// </summary>
            public void AddTargetsRow(TargetsRow row)
            {
                Rows.Add(row);
            }

            /// <summary>
            /// Removes the row.
            /// </summary>
            public void RemoveTargetsRow(TargetsRow row)
            {
                Rows.Remove(row);
            }
        }

        /// <summary>
        /// A row of the Targets table.
        /// </summary>
        public class TargetsRow : DataRow
        {
            internal TargetsRow(DataRowBuilder builder)
                : base(builder)
            {
            }

            /// <summary>
            /// The radar's id of the target.
            /// </summary>
            public int ServerTargetId
            {
                get { return (int)this["ServerTargetId"]; }
                set { this["ServerTargetId"] = value; }
            }

            /// <summary>
            /// 1 when the record is valid.
            /// </summary>
            public byte Valid
            {
                get { return (byte)this["Valid"]; }
                set { this["Valid"] = value; }
            }

            /// <summary>
            /// The time of the last update (UTC).
            /// </summary>
            public DateTime UpdateTime
            {
                get { return (DateTime)this["UpdateTime"]; }
                set { this["UpdateTime"] = value; }
            }

            /// <summary>
            /// 1 when the radar gives true values.
            /// </summary>
            public byte TrueTarget
            {
                get { return (byte)this["TrueTarget"]; }
                set { this["TrueTarget"] = value; }
            }

            /// <summary>
            /// The true speed in m/s times 10.
            /// </summary>
            public int TrueSpeed
            {
                get { return (int)this["TrueSpeed"]; }
                set { this["TrueSpeed"] = value; }
            }

            /// <summary>
            /// 1 when the true values are invalid.
            /// </summary>
            public byte TrueInvalid
            {
                get { return (byte)this["TrueInvalid"]; }
                set { this["TrueInvalid"] = value; }
            }

            /// <summary>
            /// The distance in metres.
            /// </summary>
            public int TrueDistance
            {
                get { return (int)this["TrueDistance"]; }
                set { this["TrueDistance"] = value; }
            }

            /// <summary>
            /// The true course in degrees times 10.
            /// </summary>
            public int TrueCourse
            {
                get { return (int)this["TrueCourse"]; }
                set { this["TrueCourse"] = value; }
            }

            /// <summary>
            /// The true bearing in degrees times 10.
            /// </summary>
            public int TrueBearing
            {
                get { return (int)this["TrueBearing"]; }
                set { this["TrueBearing"] = value; }
            }

            /// <summary>
            /// Whether the target moves towards the closest point of approach.
            /// </summary>
            public bool TowardsCPA
            {
                get { return (bool)this["TowardsCPA"]; }
                set { this["TowardsCPA"] = value; }
            }

            /// <summary>
            /// The time to the closest point of approach.
            /// </summary>
            public int TCPA
            {
                get { return (int)this["TCPA"]; }
                set { this["TCPA"] = value; }
            }

            /// <summary>
            /// The type of the target.
            /// </summary>
            public int TargetType
            {
                get { return (int)this["TargetType"]; }
                set { this["TargetType"] = value; }
            }

            /// <summary>
            /// The user defined id.
            /// </summary>
            public int TargetId
            {
                get { return (int)this["TargetId"]; }
                set { this["TargetId"] = value; }
            }

            /// <summary>
            /// The status of the target.
            /// </summary>
            public int StatusType
            {
                get { return (int)this["StatusType"]; }
                set { this["StatusType"] = value; }
            }

            /// <summary>
            /// The closest point of approach.
            /// </summary>
            public int CPA
            {
                get { return (int)this["CPA"]; }
                set { this["CPA"] = value; }
            }

            /// <summary>
            /// 1 when acquired automatically.
            /// </summary>
            public int AutoAcquired
            {
                get { return (int)this["AutoAcquired"]; }
                set { this["AutoAcquired"] = value; }
            }

            /// <summary>
            /// The relative bearing in degrees times 10.
            /// </summary>
            public int RelBearing
            {
                get { return (int)this["RelBearing"]; }
                set { this["RelBearing"] = value; }
            }

            /// <summary>
            /// The relative course in degrees times 10.
            /// </summary>
            public int RelCourse
            {
                get { return (int)this["RelCourse"]; }
                set { this["RelCourse"] = value; }
            }

            /// <summary>
            /// The relative distance in metres.
            /// </summary>
            public int RelDistance
            {
                get { return (int)this["RelDistance"]; }
                set { this["RelDistance"] = value; }
            }

            /// <summary>
            /// The relative speed in m/s times 10.
            /// </summary>
            public int RelSpeed
            {
                get { return (int)this["RelSpeed"]; }
                set { this["RelSpeed"] = value; }
            }

            /// <summary>
            /// The latitude of the target in radians.
            /// </summary>
            public double PositionLatRad
            {
                get { return (double)this["PositionLatRad"]; }
                set { this["PositionLatRad"] = value; }
            }

            /// <summary>
            /// The longitude of the target in radians.
            /// </summary>
            public double PositionLonRad
            {
                get { return (double)this["PositionLonRad"]; }
                set { this["PositionLonRad"] = value; }
            }
        }

        /// <summary>
        /// The TargetsHistory table.
        /// </summary>
        public class TargetsHistoryDataTable : TypedDataTable<TargetsHistoryRow>
        {
            internal TargetsHistoryDataTable()
                : base("TargetsHistory",
                       "ServerTargetId", typeof(int),
                       "UpdateTime", typeof(DateTime),
                       "PositionLatRad", typeof(double),
                       "PositionLonRad", typeof(double),
                       "Synchnonized", typeof(bool))
            {
            }

            /// <summary>
            /// Creates a new TargetsHistory row.
            /// </summary>
            public TargetsHistoryRow NewTargetsHistoryRow()
            {
                return (TargetsHistoryRow)NewRow();
            }

            /// <summary>
            /// Adds the row.
            /// </summary>
            public void AddTargetsHistoryRow(TargetsHistoryRow row)
            {
                Rows.Add(row);
            }

            /// <summary>
            /// Removes the row.
            /// </summary>
            public void RemoveTargetsHistoryRow(TargetsHistoryRow row)
            {
                Rows.Remove(row);
            }
        }

        /// <summary>
        /// A row of the TargetsHistory table.
        /// </summary>
        public class TargetsHistoryRow : DataRow
        {
            internal TargetsHistoryRow(DataRowBuilder builder)
                : base(builder)
            {
            }

            /// <summary>
            /// The radar's id of the target.
            /// </summary>
            public int ServerTargetId
            {
                get { return (int)this["ServerTargetId"]; }
                set { this["ServerTargetId"] = value; }
            }

            /// <summary>
            /// The time of the position (UTC).
            /// </summary>
            public DateTime UpdateTime
            {
                get { return (DateTime)this["UpdateTime"]; }
                set { this["UpdateTime"] = value; }
            }

            /// <summary>
            /// The latitude in radians.
            /// </summary>
            public double PositionLatRad
            {
                get { return (double)this["PositionLatRad"]; }
                set { this["PositionLatRad"] = value; }
            }

            /// <summary>
            /// The longitude in radians.
            /// </summary>
            public double PositionLonRad
            {
                get { return (double)this["PositionLonRad"]; }
                set { this["PositionLonRad"] = value; }
            }

            /// <summary>
            /// Whether the target of the row still exists.
            /// </summary>
            public bool Synchnonized
            {
                get { return (bool)this["Synchnonized"]; }
                set { this["Synchnonized"] = value; }
            }
        }

        /// <summary>
        /// The AvailableTargetId table.
        /// </summary>
        public class AvailableTargetIdDataTable : TypedDataTable<AvailableTargetIdRow>
        {
            internal AvailableTargetIdDataTable()
                : base("AvailableTargetId",
                       "AvailableTargetId", typeof(int))
            {
            }
        }

        /// <summary>
        /// A row of the AvailableTargetId table.
        /// </summary>
        public class AvailableTargetIdRow : DataRow
        {
            internal AvailableTargetIdRow(DataRowBuilder builder)
                : base(builder)
            {
            }

            /// <summary>
            /// The next available target id.
            /// </summary>
            public int AvailableTargetId
            {
                get { return (int)this["AvailableTargetId"]; }
                set { this["AvailableTargetId"] = value; }
            }
        }

        /// <summary>
        /// The TargetAlarmSettings table.
        /// </summary>
        public class TargetAlarmSettingsDataTable : TypedDataTable<TargetAlarmSettingsRow>
        {
            internal TargetAlarmSettingsDataTable()
                : base("TargetAlarmSettings",
                       "UpdateTime", typeof(DateTime),
                       "DangerZoneInM", typeof(int),
                       "DangerZoneInSec", typeof(int))
            {
            }

            /// <summary>
            /// Creates a new TargetAlarmSettings row.
            /// </summary>
            public TargetAlarmSettingsRow NewTargetAlarmSettingsRow()
            {
                return (TargetAlarmSettingsRow)NewRow();
            }

            /// <summary>
            /// Adds the row.
            /// </summary>
            public void AddTargetAlarmSettingsRow(TargetAlarmSettingsRow row)
            {
                Rows.Add(row);
            }
        }

        /// <summary>
        /// A row of the TargetAlarmSettings table.
        /// </summary>
        public class TargetAlarmSettingsRow : DataRow
        {
            internal TargetAlarmSettingsRow(DataRowBuilder builder)
                : base(builder)
            {
            }

            /// <summary>
            /// The time of the update (UTC).
            /// </summary>
            public DateTime UpdateTime
            {
                get { return (DateTime)this["UpdateTime"]; }
                set { this["UpdateTime"] = value; }
            }

            /// <summary>
            /// The danger zone distance in metres.
            /// </summary>
            public int DangerZoneInM
            {
                get { return (int)this["DangerZoneInM"]; }
                set { this["DangerZoneInM"] = value; }
            }

            /// <summary>
            /// The danger zone time in seconds.
            /// </summary>
            public int DangerZoneInSec
            {
                get { return (int)this["DangerZoneInSec"]; }
                set { this["DangerZoneInSec"] = value; }
            }
        }

        /// <summary>
        /// The TargetDisplaySettings table.
        /// </summary>
        public class TargetDisplaySettingsDataTable : TypedDataTable<TargetDisplaySettingsRow>
        {
            internal TargetDisplaySettingsDataTable()
                : base("TargetDisplaySettings",
                       "UpdateTime", typeof(DateTime),
                       "VectorLength", typeof(int),
                       "HistoryLength", typeof(int))
            {
            }

            /// <summary>
            /// Creates a new TargetDisplaySettings row.
            /// </summary>
            public TargetDisplaySettingsRow NewTargetDisplaySettingsRow()
            {
                return (TargetDisplaySettingsRow)NewRow();
            }

            /// <summary>
            /// Adds the row.
            /// </summary>
            public void AddTargetDisplaySettingsRow(TargetDisplaySettingsRow row)
            {
                Rows.Add(row);
            }
        }

        /// <summary>
        /// A row of the TargetDisplaySettings table.
        /// </summary>
        public class TargetDisplaySettingsRow : DataRow
        {
            internal TargetDisplaySettingsRow(DataRowBuilder builder)
                : base(builder)
            {
            }

            /// <summary>
            /// The time of the update (UTC).
            /// </summary>
            public DateTime UpdateTime
            {
                get { return (DateTime)this["UpdateTime"]; }
                set { this["UpdateTime"] = value; }
            }

            /// <summary>
            /// The vector length in seconds.
            /// </summary>
            public int VectorLength
            {
                get { return (int)this["VectorLength"]; }
                set { this["VectorLength"] = value; }
            }

            /// <summary>
            /// The history length in seconds.
            /// </summary>
            public int HistoryLength
            {
                get { return (int)this["HistoryLength"]; }
                set { this["HistoryLength"] = value; }
            }
        }
    }
}
