/*
 * Packed 97-byte radar setup layout: range and azimuth, control flags with values for gain,
 * clutter, FTC and tune, clutter settings, then two guard zones and their alarm setup; no padding
 * is inserted, so many ints sit at odd offsets.
 */
using System.Runtime.InteropServices;

namespace Torrimex.Navsuite.RadarServer
{
    [StructLayout(LayoutKind.Explicit)]
    public struct RadarSetup
    {
        [FieldOffset(0)] 
        public int Range;

        [FieldOffset(4)]
        public ushort Azimuth;

        //Radar Control
        [FieldOffset(6)] 
        public int ControlGain;

        /// <summary>
        /// Each control is a 5-byte pair, int then byte: gain at 6/10, STCSea 11/15, STCRain 16/20,
        /// FTC 21/25.
        /// </summary>
        [FieldOffset(10)] 
        public byte Gain;

        [FieldOffset(11)] 
        public int ControlSTCSea;

        [FieldOffset(15)] 
        public byte STCSea;

        [FieldOffset(16)] 
        public int ControlSTCRain;

        [FieldOffset(20)] 
        public byte STCRain;

        [FieldOffset(21)] 
        public int ControlFTC;

        [FieldOffset(25)] 
        public byte FTC;

        /// <summary>
        /// Tune adds a second byte, so FineTune at 31 brings the next field to 32.
        /// </summary>
        [FieldOffset(26)] 
        public int ControlTune;

        [FieldOffset(30)]
        public byte CoarseTune;

        [FieldOffset(31)] 
        public byte FineTune;

        //Clutter
        [FieldOffset(32)] 
        public int InterferenceReject;

        [FieldOffset(36)] 
        public int TargetExpansion;

        [FieldOffset(40)] 
        public int TargetEmphasisLevel;

        [FieldOffset(44)] 
        public int PulsWidthType;

        [FieldOffset(48)] 
        public int PulsWidthNS;

        [FieldOffset(52)] 
        public byte GZSensitivity;

        [FieldOffset(53)]
        public byte GZ1On;

        [FieldOffset(54)]
        public byte GZ2On;

        /// <summary>
        /// GZ1 spans bytes 55–70 and GZ2 71–86, each a 16-byte GZStruct.
        /// </summary>
        [FieldOffset(55), MarshalAs(UnmanagedType.Struct)]
        public
            GZStruct GZ1;

        [FieldOffset(71), MarshalAs(UnmanagedType.Struct)]
        public
            GZStruct GZ2;

        /// <summary>
        /// Each zone's alarm setup int and suppressed byte take bytes 87–91 and 92–96.
        /// </summary>
        [FieldOffset(87)]
        public int GuardZone1AlarmSetup;

        [FieldOffset(91)]
        public byte GuardZone1AlarmSuppressed;

        [FieldOffset(92)]
        public int GuardZone2AlarmSetup;

        [FieldOffset(96)]
        public byte GuardZone2AlarmSuppressed;
    }
}
