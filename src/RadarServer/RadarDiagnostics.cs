using System.Runtime.InteropServices;

namespace Torrimex.Navsuite.RadarServer
{
    [StructLayout(LayoutKind.Explicit)]
    public struct RadarDiagnostics
    {
        /// <summary>
        /// Fields span bytes 0 to 561, 562 bytes in all.
        /// </summary>
        [FieldOffset(0), MarshalAs(UnmanagedType.ByValArray, SizeConst = 416)]
        public
            byte[] Hack; //optimized out when struct doesn't init all the bytes

        [FieldOffset(416)]
        public bool HackEx;

        [FieldOffset(418)]
        public int Session;

        [FieldOffset(422)] 
        public int SwRuntimeError;

        [FieldOffset(426)] 
        public byte TTActive;

        [FieldOffset(427)] 
        public byte GZActive;

        [FieldOffset(428)] 
        public byte Hack4;

        [FieldOffset(429)] 
        public byte Hack5;

        [FieldOffset(430)] 
        public bool Hack2;

        /// <summary>
        /// Under explicit layout an array reference needs a pointer-aligned offset; 432 divides by
        /// 8.
        /// </summary>
        [FieldOffset(432), MarshalAs(UnmanagedType.ByValArray, SizeConst = 130)]
        public
            byte[] Hack3; //optimized out when struct doesn't init all the bytes
    }
}
