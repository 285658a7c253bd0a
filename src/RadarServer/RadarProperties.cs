using System.Runtime.InteropServices;

namespace Torrimex.Navsuite.RadarServer
{
    /// <summary>
    /// The offsets reproduce a packed layout ending with Parking at offset 126, which makes 127
    /// bytes. That is the exact length BytesToRadarProperties accepts, and moving a field changes
    /// how every received buffer is read.
    /// </summary>
    [StructLayout(LayoutKind.Explicit)]
    public struct RadarProperties
    {
        [FieldOffset(0)] 
        public int DeviceID;

        [FieldOffset(4)] 
        public int NRPRevision;

        [FieldOffset(8)] 
        public int FESRevision;

        [FieldOffset(12)] 
        public int RSPRevision;

        [FieldOffset(16)] 
        public int DriverRevisionMajor;

        [FieldOffset(20)] 
        public int DriverRevisionMinor;

        [FieldOffset(24)] 
        public int ScannerID;

        [FieldOffset(28)] 
        public int ScannerType;

        [FieldOffset(32)] 
        public int OperationTime;

        [FieldOffset(36)] 
        public int WarmUpTime;

        [FieldOffset(40)] 
        public int MaxRangeInM;


        /// <summary>
        /// Two ushorts share bytes 44 to 47, so each version part ranges from 0 to 65535.
        /// </summary>
        [FieldOffset(44)]
        public ushort ScanerSWVersionMajor; // short version of int ScanerSWVersionMajor

        [FieldOffset(46)]
        public ushort ScanerSWVersionMinor; // short version of int ScanerSWVersionMinor

        [FieldOffset(48)] 
        public int SWRevisionMajor;

        [FieldOffset(52)]
        public int SWRevisionMinor;

        /// <summary>
        /// SizeConst must match the gap to the next offset: 56 + 32 = 88 and 88 + 32 = 120.
        /// </summary>
        [FieldOffset(56), MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
        public
            byte[] SWBuildDate;

        [FieldOffset(88), MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
        public
            byte[] SWBuildTime;

        [FieldOffset(120)] 
        public int SWProtocolVersion;

        //low nibble of scanner detail is the vertical beam with (1..10) .. potential bearing accuracy
        //high nibble is the number of sectors (0 .. 1 sector oder circle), 2 .. split or half) valid post V4.0 only
        [FieldOffset(124)] 
        public byte ScannerDetail;

        [FieldOffset(125)]
        public byte ScannerTransmitAreas;

        [FieldOffset(126)]
        public byte Parking;
    }
}
