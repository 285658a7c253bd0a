/*
 * Fixed 16-byte guard zone layout, three ints then two shorts, embedded twice in RadarSetup at
 * offsets 55 and 71.
 */
using System.Runtime.InteropServices;

namespace Torrimex.Navsuite.RadarServer
{
    [StructLayout(LayoutKind.Explicit)]
    public struct GZStruct
    {
        [FieldOffset(0)] public int NorthRel;
        [FieldOffset(4)] public int RangeStart;
        [FieldOffset(8)] public int RangeEnd;
        [FieldOffset(12)] public short Azimuth;
        [FieldOffset(14)] public short Width;
    }
}
