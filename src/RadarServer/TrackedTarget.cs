/*
 * Packed, serializable tracked-target record of 64 bytes: two flag bytes, status ints, relative
 * and true motion, then CPA data; offsets leave no padding, so most ints sit at unaligned offsets.
 */
using System.Runtime.InteropServices;

namespace Torrimex.Navsuite.RadarServer
{
    [StructLayout(LayoutKind.Explicit)]
    [System.Serializable]
    public struct TrackedTarget
    {
        [FieldOffset(0)] 
        public byte Valid;

        [FieldOffset(1)]
        public byte TrueTarget;

        [FieldOffset(2)] 
        public int TargetType;

        [FieldOffset(6)] 
        public int TargetId; // Id is byte

        [FieldOffset(10)] 
        public int ServerTargetId;

        [FieldOffset(14)] 
        public int StatusType;


        [FieldOffset(18)] 
        public int AutoAcquired;


        /// <summary>
        /// Relative and true groups each hold distance, bearing, course and speed as four ints:
        /// bytes 22–37 and 38–53.
        /// </summary>
        [FieldOffset(22)] 
        public int RelDistance;

        [FieldOffset(26)] 
        public int RelBearing;

        [FieldOffset(30)] 
        public int RelCourse;

        [FieldOffset(34)] 
        public int RelSpeed;

        [FieldOffset(38)] 
        public int TrueDistance;

        [FieldOffset(42)] 
        public int TrueBearing;

        [FieldOffset(46)] 
        public int TrueCourse;

        [FieldOffset(50)] 
        public int TrueSpeed;

        [FieldOffset(54)] 
        public byte _TrueInvalid;

        [FieldOffset(55)] 
        public int CPA;

        [FieldOffset(59)] 
        public int TCPA;

        /// <summary>
        /// Marshalled as one byte (U1), so this bool ends the record at byte 63.
        /// </summary>
        [FieldOffset(63)] 
        [MarshalAs(UnmanagedType.U1)]
        public bool TowardsCPA;
    }
}
