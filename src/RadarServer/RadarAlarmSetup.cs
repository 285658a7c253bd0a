/*
 * Packed 9-byte alarm record: a one-byte guard zone ID, then two ints at unaligned offsets 1 and
 * 5.
 */
using System.Runtime.InteropServices;

namespace Torrimex.Navsuite.RadarServer
{
    [StructLayout(LayoutKind.Explicit)]
    public struct RadarAlarmSetup
    {
        [FieldOffset(0)] 
        public byte GuardZoneID;
        [FieldOffset(1)] 
        public int AlarmType;
        [FieldOffset(5)] 
        public int AlarmState;
    }
}
