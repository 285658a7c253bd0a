using System.Runtime.InteropServices;

namespace Torrimex.Navsuite.RadarServer
{
    [StructLayout(LayoutKind.Explicit)]
    public struct Pack
    {
        [FieldOffset(0)] public int Offset;
        [FieldOffset(4)] public int _ID;
        [FieldOffset(8), MarshalAs(UnmanagedType.ByValArray, SizeConst = 20)]
        public
            byte[] Data;
        [FieldOffset(8)] public ushort Family_ID;
        [FieldOffset(10)] public ushort SubType_ID;
        [FieldOffset(12), MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
        public
            byte[] Data2;
    }
}
