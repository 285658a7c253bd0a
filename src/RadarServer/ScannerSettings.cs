/*
 * Fixed 16-byte scanner status layout of four ints: state, timed-transmit state, remaining warm-up
 * seconds and timed-transmit count.
 */
using System.Runtime.InteropServices;

namespace Torrimex.Navsuite.RadarServer
{
    [StructLayout(LayoutKind.Explicit)]
    public struct ScannerSettings
    {
        [FieldOffset(0)] 
        public int State;

        [FieldOffset(4)] 
        public int TimedTransmitState;

        [FieldOffset(8)] 
        public int WarmRemainInSec;

        [FieldOffset(12)] 
        public int TimedTransmitCount;
    }
}
