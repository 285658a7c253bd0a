/*
 * Fixed 64-byte radar configuration layout: eight 32-bit slots of calibration and timed-transmit
 * values, then four scanner sectors; each field sits at its explicit offset, so changing an offset
 * changes the byte image.
 */
using System.Runtime.InteropServices;

namespace Torrimex.Navsuite.RadarServer
{
    [StructLayout(LayoutKind.Explicit)]
    public struct RadarConfiguration
    {
        //32-Bits values
        [FieldOffset(0)]
        public int ZeroRangeOffset;

        /// <summary>
        /// ZeroBearingOffset and ParkPosition split the 32-bit slot at bytes 4 to 7 into two
        /// ushorts.
        /// </summary>
        [FieldOffset(4)]
        public ushort ZeroBearingOffset;

        [FieldOffset(6)]
        public ushort ParkPosition;

        [FieldOffset(8)] 
        public int AntennaHeight;

        [FieldOffset(12)] 
        public int CableLength;

        [FieldOffset(16)] 
        public int AntennaSubType;

        [FieldOffset(20)] 
        public int MainBangSuppressionLevel;

        [FieldOffset(24)] 
        public int TimedTransmitTxPeriodInSec;

        [FieldOffset(28)]
        public int TimedTransmitStbyPeriodInSec;

        //Scanner Sector
        //32-Bits values
        [FieldOffset(32)]
        public int Sector1On;

        /// <summary>
        /// Every sector takes eight bytes, an int on-flag then start and stop azimuth ushorts;
        /// sector n starts at 32 + 8 × (n − 1), so sector 3 is at 48 with azimuths at 52 and 54.
        /// </summary>
        [FieldOffset(36)]
        public ushort Sector1StartAzimuth;

        [FieldOffset(38)]
        public ushort Sector1StopAzimuth;

        [FieldOffset(40)]
        public int Sector2On;

        [FieldOffset(44)]
        public ushort Sector2StartAzimuth;

        [FieldOffset(46)]
        public ushort Sector2StopAzimuth;

        [FieldOffset(48)]
        public int Sector3On;

        [FieldOffset(52)]
        public ushort Sector3StartAzimuth;

        [FieldOffset(54)]
        public ushort Sector3StopAzimuth;

        [FieldOffset(56)]
        public int Sector4On;

        [FieldOffset(60)]
        public ushort Sector4StartAzimuth;

        [FieldOffset(62)]
        public ushort Sector4StopAzimuth;
    }
}
