using System;
using System.Globalization;

namespace Torrimex.Navsuite.Common.UnitConversion
{
    /// <summary>
    /// Formats quantities in their display units. A format "ns.Quantity.flags[numberFormat]" converts the
    /// invariant value of the quantity, formats it with the number format and, when the flags hold 'u',
    /// appends the unit.
    /// </summary>
    public class NauticalFormatProvider : IFormatProvider, ICustomFormatter
    {
        private static readonly NauticalFormatProvider _Instance = new NauticalFormatProvider();

        private readonly IUnitConversionInformation _DistanceLarge = new DistanceLargeUnitInformation();

        private NauticalFormatProvider()
        {
        }

        /// <summary>
        /// The single instance.
        /// </summary>
        public static NauticalFormatProvider Instance
        {
            get { return _Instance; }
        }

        /// <summary>
        /// Returns the unit information of the named quantity.
        /// </summary>
        public IUnitConversionInformation GetUnitInfo(string quantity)
        {
            if (quantity == "DistanceLarge")
            {
                return _DistanceLarge;
            }
            throw new ArgumentException(string.Format("Unknown quantity {0}", quantity), "quantity");
        }

        /// <summary>
        /// Returns this formatter for ICustomFormatter.
        /// </summary>
        public object GetFormat(Type formatType)
        {
            return formatType == typeof(ICustomFormatter) ? this : null;
        }

        /// <summary>
        /// Formats the argument; "ns." formats convert the value to the quantity's display unit.
        /// </summary>
        public string Format(string format, object arg, IFormatProvider formatProvider)
        {
            if (format == null || !format.StartsWith("ns."))
            {
                IFormattable formattable = arg as IFormattable;
                return formattable != null ? formattable.ToString(format, CultureInfo.CurrentCulture) : Convert.ToString(arg);
            }
            string[] parts = format.Substring(3).Split(new char[] { '.' }, 2);
            IUnitConversionInformation unit = GetUnitInfo(parts[0]);
            string flags = parts.Length > 1 ? parts[1] : string.Empty;
            string numberFormat = null;
            int bracket = flags.IndexOf('[');
            if (bracket >= 0)
            {
                numberFormat = flags.Substring(bracket + 1).TrimEnd(']');
                flags = flags.Substring(0, bracket);
            }
            double converted = Convert.ToDouble(unit.ConvertFromInvariant(Convert.ToDouble(arg)));
            string text = converted.ToString(numberFormat, CultureInfo.CurrentCulture);
            if (flags.IndexOf('u') >= 0)
            {
                text = string.Format("{0} {1}", text, unit.CurrentDisplayUnitDisplayString);
            }
            return text;
        }
    }
}
