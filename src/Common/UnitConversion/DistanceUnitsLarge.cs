namespace Torrimex.Navsuite.Common.UnitConversion
{
    /// <summary>
    /// The display units of large distances.
    /// </summary>
    public enum DistanceUnitsLarge
    {
        /// <summary>Nautical miles (1852 m).</summary>
        NauticalMiles,
        /// <summary>Statute miles (1609.344 m).</summary>
        Miles,
        /// <summary>Kilometers.</summary>
        Kilometers
    }
}
