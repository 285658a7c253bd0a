namespace Torrimex.Navsuite.Geo
{
    /// <summary>
    /// The earth models of <see cref="GlobeCalc"/>.
    /// </summary>
    public enum Curve
    {
        /// <summary>A sphere whose minute of arc is one nautical mile.</summary>
        NauticalMile
    }
}
