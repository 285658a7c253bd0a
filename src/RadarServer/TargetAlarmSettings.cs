/*
 * Fixed 8-byte layout of two ints giving a danger zone in metres and seconds.
 */
using System.Runtime.InteropServices;

namespace Torrimex.Navsuite.RadarServer
{
    [StructLayout(LayoutKind.Explicit)]
    public struct TargetAlarmSettings
    {
        [FieldOffset(0)] 
        public int DangerZoneInM;

        [FieldOffset(4)] 
        public int DangerZoneInSec;
    }
}
