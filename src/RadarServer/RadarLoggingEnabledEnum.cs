/*
 * Logging switch with two values: Disabled is 0, Enabled is 1.
 */
using System.Reflection;
namespace Torrimex.Navsuite.RadarServer
{
    [Obfuscation(Feature = "renaming")]
    public enum RadarLoggingEnabledEnum
    {
        Disabled,
        Enabled
    } ;
}
