/*
 * Holds one radar log snapshot as public fields and renders it as text for the trace log.
 * RadarLogData keeps the latest vessel, pulse and range values, plus the last spoke packet as hex.
 * RadarLogFormatInfo is passed as the provider to string.Format and turns an argument of exactly
 * that type into one "name: value" line per public field.
 */
using System;
using System.Reflection;
using System.Text;

using Torrimex.Navsuite.Geo;
using Torrimex.Navsuite.EventMediator;
using Torrimex.Navsuite.EventMediatorInterface;
using Torrimex.Navsuite.EventMediatorPublishableEvents;
using Torrimex.Navsuite.Logging;
using Torrimex.Navsuite.TraceLoggingFilters;
using Torrimex.Navsuite.VoyageControl;

namespace Torrimex.Navsuite.RadarServer
{
    [Serializable()]
    [Obfuscation(Feature = "renaming")]
    public class RadarLogData
    {
        /// <summary>
        /// Every public field here is printed by RadarLogFormatInfo through reflection, so adding a
        /// field adds a log line.
        /// </summary>
        public Torrimex.Navsuite.Geo.GlobePoint VesselPosition;
        public Boolean IsHeadingFromSensorsAvailable;
        public double HeadingInDeg;
        public double SpeedInMPerSec;
        public int PulseType;
        public int PulseInNS;
        public int RangeInM;

        public string SpokesPacket;

        // Copied from VDR
        public static String ToHexString(byte[] bytes)
        {
            // Writes two uppercase hex digits per byte, so {0x0A, 0xFF} becomes "0AFF"; the
            // capacity is only a starting size and grows as needed.
            StringBuilder hex = new StringBuilder(bytes.Length);
            for (int i = 0; i < bytes.Length; i++)
            {
                hex.Append(bytes[i].ToString("X2"));
            }
            return hex.ToString();
        }

        // Updates object with new information, converting to hex etc.
        public void NewSpokesReceived(byte[] data)
        {
            // Only the hex text is kept; the byte array itself is not stored.
            SpokesPacket = ToHexString(data);
        }

        // Overriden, returns class name.
        public override string ToString()
        {
            // Returns the full type name, which Format below computes as the default text before
            // replacing it.
            return this.GetType().ToString();
        }
    }

    public sealed class RadarLogFormatInfo : IFormatProvider, ICustomFormatter
    {
        /// <summary>
        /// Returning itself only for ICustomFormatter is what makes string.Format call Format below
        /// for each argument.
        /// </summary>
        public object GetFormat(Type formatType)
        {
            if (typeof(ICustomFormatter).Equals(formatType))
                return this;
            return null;
        }

        private string FormatRadarLogData(RadarLogData data)
        {
            StringBuilder logResult = new StringBuilder();
            // Any exception while reading fields yields an empty string rather than propagating.
            try
            {
                Type radarlogdatatype = data.GetType();
                FieldInfo[] fieldinfo = radarlogdatatype.GetFields();
                foreach (FieldInfo info in fieldinfo)
                {
                    // Names are left-aligned in 35 columns, and a null field prints as an empty
                    // value; the order is whatever GetFields returns.
                    logResult.AppendFormat("{0,-35}: {1}{2}", info.Name, info.GetValue(data), Environment.NewLine);
                }
                return logResult.ToString();
            }
            catch
            {
                return string.Empty;
            }
            finally
            {
                logResult = null;
            }
        }

        public string Format(string format, object arg, IFormatProvider formatProvider)
        {
            string result;
            IFormattable formattable = arg as IFormattable;
            if (formattable == null)
            {
                // A null arg throws NullReferenceException here.
                result = arg.ToString();
            }
            else
            {
                result = formattable.ToString(format, formatProvider);
            }
            // Matches the exact type only, so a subclass keeps the default text computed above
            // instead of the field dump.
            if (arg.GetType() == typeof(RadarLogData))
            {
                return FormatRadarLogData((arg as RadarLogData));
            }
            return result;
        }
    }
}
