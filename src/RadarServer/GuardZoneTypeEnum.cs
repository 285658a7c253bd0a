/*
 * Lists the two guard zone shapes: Circle, value 0, and Sector, 1.
 */
using System.Reflection;
namespace Torrimex.Navsuite.RadarServer
{
    /// <summary>
    /// GuardZoneTypeEnum
    /// </summary>
    [Obfuscation(Feature = "renaming")]
    public enum GuardZoneTypeEnum
    {
        Circle,
        Sector
    } ;
}
