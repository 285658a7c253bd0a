using System;
using System.Configuration;

namespace Torrimex.Navsuite.Common.UnitConversion
{
    /// <summary>
    /// Large distances: metres shown in the unit that App.config's DistanceLargeDisplayUnit names.
    /// </summary>
    public class DistanceLargeUnitInformation : IUnitConversionInformation
    {
        private static readonly double[] _MetresPerUnit = new double[] { 1852.0, 1609.344, 1000.0 };
        private static readonly string[] _DisplayStrings = new string[] { "NM", "mi", "km" };

        private static DistanceUnitsLarge Unit
        {
            get
            {
                string unit = ConfigurationManager.AppSettings["DistanceLargeDisplayUnit"];
                if (string.IsNullOrEmpty(unit))
                {
                    return DistanceUnitsLarge.NauticalMiles;
                }
                return (DistanceUnitsLarge)Enum.Parse(typeof(DistanceUnitsLarge), unit);
            }
        }

        /// <summary>
        /// "NauticalMiles", "Miles" or "Kilometers".
        /// </summary>
        public string CurrentDisplayUnit
        {
            get { return Unit.ToString(); }
        }

        /// <summary>
        /// "NM", "mi" or "km".
        /// </summary>
        public string CurrentDisplayUnitDisplayString
        {
            get { return _DisplayStrings[(int)Unit]; }
        }

        /// <summary>
        /// Converts metres to the display unit.
        /// </summary>
        public object ConvertFromInvariant(double value)
        {
            return value / _MetresPerUnit[(int)Unit];
        }
    }
}
