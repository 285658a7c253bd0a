/*
 * Network radar states stored in one byte, from PowerOFF at 0 to NotInitialized at 8; the default
 * value is PowerOFF.
 */
using System.Reflection;
namespace Torrimex.Navsuite.RadarServer
{
    /// <summary>
    /// NerworkRadarStateEnum
    /// </summary>
    [Obfuscation(Feature = "renaming")]
    public enum NerworkRadarStateEnum : byte
    {
        PowerOFF,
        StandBy,
        Transmit,
        Warming,
        NoScanner,
        Detecting,
        Unknown,
        NoData,
        NotInitialized,
    } ;
}
