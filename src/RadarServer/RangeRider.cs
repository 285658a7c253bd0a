/*
 * Keeps two per-range byte settings, gain and sea, in hashtables keyed by the range's decimal
 * string, each seeded with 0 for every entry of Ranges. Load methods bulk-copy values in, Update
 * methods change one existing entry, and Get methods read one back, returning 0 for unknown
 * ranges. Every writer locks the gain table's SyncRoot, so gain and sea writes share one lock, and
 * reads take no lock.
 */
using System;
using System.Collections;
using Torrimex.Navsuite.Data;
using Torrimex.Toolkit.DisposableBase;

namespace Torrimex.Navsuite.RadarServer
{
    public class RangeRider: DisposableBase
    {
        [Disposable()]
        Hashtable _GainRange; 
        [Disposable()]
        Hashtable _SeaRange; 

        /// <summary>
        /// The constructor reads this array once, so changing it later alters neither table.
        /// </summary>
        public static int[] Ranges = new int[] {250, 500, 750, 1500, 3000, 6000, 12000, 24000, 48000, 96000, 144000};
        
        public RangeRider()
        {
            _GainRange = new Hashtable();
            _SeaRange = new Hashtable();
            for (int i = 0; i < Ranges.Length; i++)
            {
                _GainRange.Add(Ranges[i].ToString(), 0);
                _SeaRange.Add(Ranges[i].ToString(), 0);
            }
        }

        public void LoadGainRange(Hashtable source)
        {
            lock (_GainRange.SyncRoot)
            {

                // Every key in source is copied, including ranges not in Ranges, which become new
                // entries. Values are stored as given, without conversion.
                foreach (string key in source.Keys)
                {
                    _GainRange[key] = source[key];
                }
            }
        }

        public void LoadSeaRange(Hashtable source)
        {
            lock (_GainRange.SyncRoot)
            {

                foreach (string key in source.Keys)
                {
                    _SeaRange[key] = source[key];
                }
            }
        }

        public void UpdateGain(int range, byte _value)
        {
            string key = range.ToString();

            lock (_GainRange.SyncRoot)
            {
                // Unknown ranges are ignored, so Update never adds one. For example,
                // UpdateGain(1000, 5) changes nothing because 1000 is not in Ranges.
                if (_GainRange.ContainsKey(key))
                {
                    _GainRange[key] = _value;
                }
            }
        }

        public void UpdateSea(int range, byte _value)
        {
            string key = range.ToString();

            lock (_GainRange.SyncRoot)
            {
                if (_SeaRange.ContainsKey(key))
                {
                    _SeaRange[key] = _value;
                }
            }
        }

        public byte GetGain(int range)
        {
            string key = range.ToString();
            object _value = _GainRange.ContainsKey(key)?_GainRange[key]:0;
            // Throws if the stored value cannot convert to a byte, for example a loaded int of 300
            // raises OverflowException.
            return Convert.ToByte(_value);
        }

        public byte GetSea(int range)
        {
            string key = range.ToString();
            // Same lookup as GetGain, so a range missing from the table yields 0.
            object _value = _SeaRange.ContainsKey(key)?_SeaRange[key]:0;
            return Convert.ToByte(_value);
        }

    }

}
