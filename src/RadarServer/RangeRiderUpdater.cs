/*
 * Inserts or updates one named range-rider setting for a given range in the RangeRiderData
 * dataset. Update copies its arguments into fields and hands this object to the data cache.
 * AccessCache reads those fields against the dataset it receives. A row matches only when both
 * name and range are equal, in which case its last-set value is overwritten. Otherwise a new row
 * is appended.
 */
using System;
using Torrimex.Toolkit.ExceptionManagement;
using Torrimex.Navsuite.Data.GlobalData;
using Torrimex.Navsuite.DataCaching;
using Torrimex.Navsuite.EventMediatorInterface;
using Torrimex.Navsuite.EventMediatorPublishableEvents;

namespace Torrimex.Navsuite.RadarServer
{
    [Serializable]
    public class RangeRiderUpdater : Torrimex.Navsuite.DataCaching.BaseCacheAccessor
    {
        private string _SettingsValue = string.Empty;
        private string _SettingsName = string.Empty;
        private double _RangeInMby10 = 2315d;
        /// <summary>
        /// Used only as the default value of newly appended rows; existing rows keep their own
        /// default.
        /// </summary>
        private string _DefaultValue = "128";
        public RangeRiderUpdater()
        {
            this._RequiredDataSetName = "Torrimex.Navsuite.Data.GlobalData.RangeRiderData";
        }

        public void Update(string settingsName, string _value, double range)
        {
            // The lock keeps the three fields from being replaced by a concurrent Update while the
            // cache access still reads them.
            lock (this)
            {
                this._SettingsName = settingsName;
                this._SettingsValue = _value;
                this._RangeInMby10 = range;
                try
                {
                    // Failures are published and swallowed, so the caller of Update gets no sign
                    // that the write failed.
                    DataCache.Instance.AccessDataCache(this);
                }
                catch (Exception e)
                {
                    ExceptionManager.Publish(e);
                }
            }
        }

        public override object AccessCache(System.Data.DataSet dataSet)
        {
            bool isSame = false;

            // An empty name means nothing is written, which is the case before the first Update
            // because the field starts empty.
            if (this._SettingsName != string.Empty)
            {
                RangeRiderData radardata = dataSet as RangeRiderData;
                
                if (radardata == null)
                {
                    throw new ArgumentException("RangeRiderData is NULL");
                }
                // The range match is an exact double comparison. The same name at ranges 2315 and
                // 4630 therefore lives in two separate rows.
                foreach (RangeRiderData.SettingRow standardData in radardata.Setting.Rows)
                {
                    //if two names are same, overwrite that record's value with new value
                    if (standardData.SettingName == this._SettingsName && standardData.Range == this._RangeInMby10)
                    {
                        standardData.SettingLastSetValue = this._SettingsValue;
                        isSame = true;
                        break;
                    }
                }

                //if no name matches one, then add a new row to it
                if (!isSame)
                {
                    RangeRiderData.SettingRow radarSettingsRow = radardata.Setting.NewSettingRow();
                    radarSettingsRow.Range = this._RangeInMby10;
                    radarSettingsRow.SettingDefaultValue = this._DefaultValue;
                    radarSettingsRow.SettingLastSetValue = this._SettingsValue;
                    radarSettingsRow.SettingName = this._SettingsName;
                    radarSettingsRow.SettingToDownload = "LastSet";
                    // The new ID is the row count plus one. With three rows present, the new row
                    // gets ID 4.
                    radarSettingsRow.ID = radardata.Setting.Count + 1;

                    radardata.Setting.AddSettingRow(radarSettingsRow);
                }
            }
            return null;
        }
    }
}
