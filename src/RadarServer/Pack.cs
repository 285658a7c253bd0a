/*
 * Fixed 28-byte packet: two ints, then a 20-byte Data buffer at offset 8 that Family_ID,
 * SubType_ID and Data2 overlay as another view of the same bytes.
 */
using System.Runtime.InteropServices;

namespace Torrimex.Navsuite.RadarServer
{
    [StructLayout(LayoutKind.Explicit)]
    public unsafe struct Pack
    {
        [FieldOffset(0)] public int Offset;
        [FieldOffset(4)] public int _ID;
        [FieldOffset(8)]
        public
            fixed byte Data[20];
        [FieldOffset(8)] public ushort Family_ID;
        [FieldOffset(10)] public ushort SubType_ID;
        [FieldOffset(12)]
        public
            fixed byte Data2[16];
    }
}
