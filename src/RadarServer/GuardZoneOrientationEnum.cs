using System.Reflection;
namespace Torrimex.Navsuite.RadarServer
{
    /// <summary>
    /// GuardZoneOrientationEnum
    /// </summary>
    [Obfuscation(Feature = "renaming")]
    public enum GuardZoneOrientationEnum
    {
        /// <summary>
        /// Relative to the vessel heading. The vessel heading is up.
        /// </summary>
        VesselRelative,
        /// <summary>
        /// Relative to north. North is up.
        /// </summary>
        NorthRelative
    } ;
}
