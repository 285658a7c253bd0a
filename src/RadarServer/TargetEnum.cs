/*
 * Byte-backed target statuses: 0 to 6 for track states, 0x10 and 0x11 for MaxTargetsExceeded and
 * InvalidPosition, and None as 100.
 */
using System.Reflection;
namespace Torrimex.Navsuite.RadarServer
{
    [Obfuscation(Feature = "renaming")]
    public enum TargetEnum : byte
    {
        Acquired = 0x0,
        Traced = 0x1,
        Danger = 0x2,
        Lost = 0x3,
        Failed = 0x4,
        OffScreen = 0x5,
        OffScreenLost = 0x6,

        MaxTargetsExceeded = 0x10,
        InvalidPosition = 0x11,

        None = 0x64 // 100
    }
}
