namespace Torrimex.Navsuite.Common.UnitConversion
{
    /// <summary>
    /// The display unit of a quantity and the conversion to it.
    /// </summary>
    public interface IUnitConversionInformation
    {
        /// <summary>
        /// The name of the current display unit.
        /// </summary>
        string CurrentDisplayUnit { get; }

        /// <summary>
        /// The abbreviation of the current display unit.
        /// </summary>
        string CurrentDisplayUnitDisplayString { get; }

        /// <summary>
        /// Converts a value in the invariant unit to the display unit.
        /// </summary>
        object ConvertFromInvariant(double value);
    }
}
