/*
 * Fixed 8-byte layout of two ints: target vector length and history length.
 */
using System.Runtime.InteropServices;

namespace Torrimex.Navsuite.RadarServer
{
    [StructLayout(LayoutKind.Explicit)]
    public struct TargetDisplaySettings
    {
        [FieldOffset(0)] 
        public int VectorLength;

        [FieldOffset(4)] 
        public int HistoryLength;
    }
}
