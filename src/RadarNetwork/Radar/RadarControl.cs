/*
 * Encodes radar commands as a numeric command id plus a small byte payload, hands each one to the
 * inherited SendCommand, and for most of them then writes an Info line to the shared trace filter.
 * Each public method builds its own payload. Multi-field payloads are assembled with
 * Buffer.BlockCopy from BitConverter output, so multi-byte fields follow the host's byte order.
 * Guard zones, gain limits, offsets and boat setup each share one command id and are told apart by
 * a leading sub-command field. The gain-family setters all go through one private overload, and
 * the only state kept is the last range passed to SetRange.
 */
using System;
using System.Diagnostics;
using Torrimex.Navsuite.Logging;
using Torrimex.Navsuite.TraceLoggingFilters;

namespace Torrimex.Navsuite.RadarNetwork.Radar
{
	/// <summary>
	/// No method returns a value or waits for a reply. The class adds only payload layout, logging
	/// and the LastRange record on top of the inherited SendCommand.
	/// </summary>
	public class RadarControl : NetControl
    {
        /// <summary>
        /// Starts at 0, and only SetRange writes it.
        /// </summary>
        private int _LastRange;
        public int LastRange
        {
            get { return _LastRange; }
        }

        /// <summary>
        /// Static and public, so every RadarControl instance shares this one filter, and replacing
        /// it changes logging for all of them.
        /// </summary>
        public static TraceLogFilter _TraceLogFilter = TraceLogFilters.RadarControl;

        public void DoWatchDog()
        {
            // Sends an empty, non-null payload and logs nothing, whereas the Query methods pass
            // null.
            SendCommand(49568, new byte[]{});
        }

        public void SetPower(bool on)
        {
            int commandId = 49408;
            byte[] byteArray = new byte[1];
            // Convert.ToByte on a bool gives 1 for true and 0 for false, so the payload is the
            // single byte 0x01 or 0x00.
            byteArray[0] = Convert.ToByte(on);
            SendCommand(commandId, byteArray);
            _TraceLogFilter.WriteLine(TraceLevel.Info, String.Format("SetPower {0}", on));
        }

        public void SetTransmit(bool on)
        {
            int commandId = 49409;
            byte[] byteArray = new byte[1];
            // Same one-byte encoding as SetPower: true becomes 0x01 and false becomes 0x00.
            byteArray[0] = Convert.ToByte(on);
            SendCommand(commandId, byteArray);
            _TraceLogFilter.WriteLine(TraceLevel.Info, String.Format("SetTransmit {0}", on));
        }

        public void SetRotation(bool on)
        {
            int commandId = 49410;
            byte[] byteArray = new byte[1];
            byteArray[0] = Convert.ToByte(on);
            SendCommand(commandId, byteArray);
            _TraceLogFilter.WriteLine(TraceLevel.Info, String.Format("SetRotation {0}", on));
        }

        public void SetRange(int range)
        {
            int commandId = 49411;
            // The range goes out as the 4-byte int from BitConverter, so 1500 (0x5DC) is sent as
            // 0xDC 0x05 0x00 0x00 on a little-endian host.
            SendCommand(commandId, BitConverter.GetBytes(range));
            // Recorded only after SendCommand returns, so if sending throws, LastRange keeps its
            // previous value.
            _LastRange = range;
            _TraceLogFilter.WriteLine(TraceLevel.Info, String.Format("SetRange {0}", range));
        }

        public void SetSectorTransmissionOff()
        {
        }

        public void SetParkPosition(int _value)
        {
            int commandId = 49472;
            // A plain 4-byte int payload in host byte order, with no range check on the value.
            SendCommand(commandId, BitConverter.GetBytes(_value));
            _TraceLogFilter.WriteLine(TraceLevel.Info, String.Format("SetParkPosition {0}", _value));
		}

        public void SetZeroRangeOffset(int range)
        {
            int commandId = 49412;
            // Uses the same command id and 4-byte layout as ConfigZeroRange, and both write a
            // "SetZeroRange" log line, so the two calls are interchangeable on the wire.
            SendCommand(commandId, BitConverter.GetBytes(range));
            _TraceLogFilter.WriteLine(TraceLevel.Info, String.Format("SetZeroRange {0}", range));
        }

        public void SetZeroBearingOffset(int bearing)
        {
            int commandId = 49413;
            byte[] byteArray = new byte[2];
            // Only the first two bytes of the 4-byte int are copied, so on a little-endian host
            // the low 16 bits are sent: a bearing of 300 (0x0000012C) goes out as 0x2C 0x01, and
            // any higher bits are dropped. ConfigZeroBearing sends the same id with a ushort and
            // produces the same two bytes.
            Buffer.BlockCopy(BitConverter.GetBytes(bearing), 0, byteArray, 0, 2);
            SendCommand(commandId, byteArray);
            _TraceLogFilter.WriteLine(TraceLevel.Info, String.Format("SetZeroBearingOffset {0}", bearing));
        }

        public void SetTimedTransmitOn(byte on)
        {
            int commandId = 49420;
            byte[] byteArray = new byte[1];
            // The byte is sent as given, with no bool conversion, so values other than 0 and 1
            // pass through unchanged.
            byteArray[0] = on;
            SendCommand(commandId, byteArray);
            _TraceLogFilter.WriteLine(TraceLevel.Info, String.Format("SetTimedTransmitOn {0}", on));
        }

        public void SetTimedTransmit(byte transmitInSec, byte standbyInSec)
        {
            int commandId = 49584;
            byte[] byteArray = new byte[2];
            // Two one-byte fields, transmit seconds then standby seconds, so each is limited to
            // 0–255.
            byteArray[0] = transmitInSec;
            byteArray[1] = standbyInSec;

            SendCommand(commandId, byteArray);
            _TraceLogFilter.WriteLine(TraceLevel.Info, String.Format("SetTimedTransmit {0} {1}", transmitInSec, standbyInSec));
        }

        public void SetSectorTransmitOn(long sectorStopId, byte on)
        {
            int commandId = 49421;
            byte[] byteArray = new byte[5];
            // The long id is cast to int before conversion, which keeps its low 32 bits in an
            // unchecked context, and fills offsets 0–3.
            Buffer.BlockCopy(BitConverter.GetBytes((int)sectorStopId), 0, byteArray, 0, 4);
            // BitConverter has no byte overload, so the byte is widened to a 2-byte short and only
            // its first byte is copied to offset 4. On a little-endian host that byte is the value
            // itself.
            Buffer.BlockCopy(BitConverter.GetBytes(on), 0, byteArray, 4, 1);
            SendCommand(commandId, byteArray);
            // The log line records only the flag, not the sector id.
            _TraceLogFilter.WriteLine(TraceLevel.Info, String.Format("SetSectorTransmitOn {0}", on));
        }

        public void SetSectorTransmit(long sectorStopId, byte on, short startBearingInDeg, short stopBearingInDeg)
        {
            int commandId = 49600;
            // Payload layout: sector id at offsets 0–3, flag at 4, start bearing at 5–6, stop
            // bearing at 7–8, all in host byte order.
            byte[] byteArray = new byte[9];
            Buffer.BlockCopy(BitConverter.GetBytes((int)sectorStopId), 0, byteArray, 0, 4);
            Buffer.BlockCopy(BitConverter.GetBytes(on), 0, byteArray, 4, 1);
            Buffer.BlockCopy(BitConverter.GetBytes(startBearingInDeg), 0, byteArray, 5, 2);
            Buffer.BlockCopy(BitConverter.GetBytes(stopBearingInDeg), 0, byteArray, 7, 2);
            SendCommand(commandId, byteArray);
            _TraceLogFilter.WriteLine(TraceLevel.Info, String.Format("SetTSectorTransmit {0} {1} {2} {3}", sectorStopId, on, startBearingInDeg, stopBearingInDeg));
        }

        /// <summary>
        /// Shared encoder for the gain-family setters. It builds a 9-byte payload with the
        /// operation selector as an int at offsets 0–3, the mode int at 4–7 and the manual value at
        /// 8, all under one command id. It does not log, so each public wrapper logs under its own
        /// name.
        /// </summary>
        private void SetGain(int operation, int mode, byte manualValue)
        {
            int commandId = 49414;
            byte[] byteArray = new byte[9];
            Buffer.BlockCopy(BitConverter.GetBytes(operation), 0, byteArray, 0, 4);
            Buffer.BlockCopy(BitConverter.GetBytes(mode), 0, byteArray, 4, 4);
            Buffer.BlockCopy(BitConverter.GetBytes(manualValue), 0, byteArray, 8, 1);
            SendCommand(commandId, byteArray);
        }

        public void SetGain(int mode, byte manualValue)
        {
            // Selector 0. For example, SetGain(1, 40) sends 00 00 00 00, 01 00 00 00, 0x28 on a
            // little-endian host.
            SetGain(0, mode, manualValue);
            _TraceLogFilter.WriteLine(TraceLevel.Info, String.Format("SetGain {0}", manualValue));
        }

        public void SetSTCRange(int mode, byte manualValue)
        {
            // Selector 1. Only the manual value, not the mode, appears in the log line.
            SetGain(1, mode, manualValue);
            _TraceLogFilter.WriteLine(TraceLevel.Info, String.Format("SetSTCRange {0}", manualValue));
        }

        public void SetSTCSea(int mode, byte manualValue)
        {
            // Selector 2, with the same layout as SetGain.
            SetGain(2, mode, manualValue);
            _TraceLogFilter.WriteLine(TraceLevel.Info, String.Format("SetSTCSea {0}", manualValue));
        }

        public void SetSTCRain(int mode, byte manualValue)
        {
            // Selector 4, which SetSuperRain also uses, so the two send identical payloads for the
            // same arguments.
            SetGain(4, mode, manualValue);
            _TraceLogFilter.WriteLine(TraceLevel.Info, String.Format("SetSTCRain {0}", manualValue));
        }

        public void SetFTC(byte ftcValue)
        {
            // Forwards with mode fixed at 1 and the value as the manual value. Because
            // SetSuperRain also logs, one call writes two "SetSuperRain" lines.
            SetSuperRain(1, ftcValue);
            _TraceLogFilter.WriteLine(TraceLevel.Info, String.Format("SetSuperRain {0}", ftcValue));
        }

        public void SetSuperRain(int mode, byte manualValue)
        {
            // Goes through the shared encoder with selector 4, the same payload SetSTCRain builds.
            SetGain(4, mode, manualValue);
            _TraceLogFilter.WriteLine(TraceLevel.Info, String.Format("SetSuperRain {0}", manualValue));
        }

        public void SetInterferenceReject(byte irValue)
        {
            int commandId = 49416;
            byte[] byteArray = new byte[1];
            // A single raw byte, sent without any range check.
            byteArray[0] = irValue;
            SendCommand(commandId, byteArray);
            _TraceLogFilter.WriteLine(TraceLevel.Info, String.Format("SetIR {0}", irValue));
        }

        public void SetTargetExpansion(byte Value)
        {
            int commandId = 49417;
            byte[] byteArray = new byte[1];
            byteArray[0] = Value;
            SendCommand(commandId, byteArray);
            _TraceLogFilter.WriteLine(TraceLevel.Info, String.Format("SetTargetExpansion {0}", Value));
        }

        public void SetTargetEmphasis(byte Value)
        {
            int commandId = 49418;
            byte[] byteArray = new byte[1];
            byteArray[0] = Value;
            SendCommand(commandId, byteArray);
            _TraceLogFilter.WriteLine(TraceLevel.Info, String.Format("SetTargetEmphasis {0}", Value));
        }

        public void SetLongRangeEmphasis(bool on)
        {
            int commandId = 49419;
            byte[] byteArray = new byte[1];
            // Bool converted to 0x01 or 0x00, as in SetPower.
            byteArray[0] = Convert.ToByte(on);
            SendCommand(commandId, byteArray);
            _TraceLogFilter.WriteLine(TraceLevel.Info, String.Format("SetLongRangeEmphasis {0}", on));
        }

        public void SetCoarseTune(byte range)
        {
            int commandId = 49537;
            byte[] byteArray = new byte[1];
            // A single raw byte, despite the parameter name.
            byteArray[0] = range;
            SendCommand(commandId, byteArray);
            _TraceLogFilter.WriteLine(TraceLevel.Info, String.Format("SetCoarseTuning {0}", range));
        }

        public void SetFineTune(int range)
        {
        }

        public void SetGuardZoneOn(byte id, byte on)
        {
            // All guard-zone methods send one command id. They are told apart by a 2-byte ushort
            // sub-command at offsets 0–1 (1 on/off, 2 geometry, 3 sensitivity, 4 alarm, 5
            // suppress), and the rest of each payload depends on that sub-command.
            ushort subCommandId = 1;
            byte[] data = new byte[4];
            Buffer.BlockCopy(BitConverter.GetBytes(subCommandId), 0, data, 0, 2);
            // The byte is widened to a 2-byte short by BitConverter, and only its first byte lands
            // at offset 2. The flag at offset 3 is handled the same way.
            Buffer.BlockCopy(BitConverter.GetBytes(id), 0, data, 2, 1);
            Buffer.BlockCopy(BitConverter.GetBytes(on), 0, data, 3, 1);
            SendCommand(49552, data);
            _TraceLogFilter.WriteLine(TraceLevel.Info, String.Format("SetGuardZoneOn {0} {1}", id, on));
        }

        public void SetGuardZone(byte id, byte northRelative, int startRange, int endRange, short azimuth, short width)
        {
            ushort subCommandId = 2;
            // Sixteen bytes: sub-command 0–1, zone id 2, north-relative flag 3, start range 4–7,
            // end range 8–11, azimuth 12–13, width 14–15.
            byte[] data = new byte[16];
            Buffer.BlockCopy(BitConverter.GetBytes(subCommandId), 0, data, 0, 2);
            Buffer.BlockCopy(BitConverter.GetBytes(id), 0, data, 2, 1);
            Buffer.BlockCopy(BitConverter.GetBytes(northRelative), 0, data, 3, 1);
            Buffer.BlockCopy(BitConverter.GetBytes(startRange), 0, data, 4, 4);
            Buffer.BlockCopy(BitConverter.GetBytes(endRange), 0, data, 8, 4);
            Buffer.BlockCopy(BitConverter.GetBytes(azimuth), 0, data, 12, 2);
            Buffer.BlockCopy(BitConverter.GetBytes(width), 0, data, 14, 2);
            SendCommand(49552, data);
            _TraceLogFilter.WriteLine(TraceLevel.Info, String.Format("SetGuardZone {0} {1} {2} {3} {4} {5}", id, northRelative, startRange, endRange, azimuth, width));
        }

        public void SetGuardZoneSensitivity(byte sensitivity)
        {
            ushort subCommandId = 3;
            // Three bytes: the sub-command and one sensitivity byte at offset 2.
            byte[] data = new byte[3];
            Buffer.BlockCopy(BitConverter.GetBytes(subCommandId), 0, data, 0, 2);
            Buffer.BlockCopy(BitConverter.GetBytes(sensitivity), 0, data, 2, 1);
            SendCommand(49552, data);
            _TraceLogFilter.WriteLine(TraceLevel.Info, String.Format("SetGuardZoneSensitivity {0}", sensitivity));
        }

        public void SetGuardZoneSuppressAlarm(byte gzId, bool suppress)
        {
            ushort subCommandId = 5;
            byte[] data = new byte[4];
            Buffer.BlockCopy(BitConverter.GetBytes(subCommandId), 0, data, 0, 2);
            Buffer.BlockCopy(BitConverter.GetBytes(gzId), 0, data, 2, 1);
            // The flag is inverted before sending, so suppress = true puts 0 in byte 3 and false
            // puts 1. A bool converts to exactly one byte, so the whole value is copied.
            Buffer.BlockCopy(BitConverter.GetBytes(!suppress), 0, data, 3, 1);
            SendCommand(49552, data);
            _TraceLogFilter.WriteLine(TraceLevel.Info, String.Format("SetGuardZoneSuppressAlarm {0} {1}", gzId, suppress));
        }

        public void SetGuardZoneAlarm(int id, int type)
        {
            ushort subCommandId = 4;
            byte[] data = new byte[7];
            Buffer.BlockCopy(BitConverter.GetBytes(subCommandId), 0, data, 0, 2);
            // The id is an int here, but only the first byte of its 4-byte form is copied. On a
            // little-endian host an id above 255 wraps, so 258 (0x102) goes out as 2.
            Buffer.BlockCopy(BitConverter.GetBytes(id), 0, data, 2, 1);
            // The alarm type keeps all 4 bytes, at offsets 3–6.
            Buffer.BlockCopy(BitConverter.GetBytes(type), 0, data, 3, 4);
            SendCommand(49552, data);
            _TraceLogFilter.WriteLine(TraceLevel.Info, "SetGuardZoneAlarm {0} {1}", new object[] { id, type });
        }

        public void SimulateGuardZoneAlarm(byte id, int alarmType)
        {
            // This payload has no sub-command: zone id at 0 and alarm type at 1–4, under a
            // separate command id from the guard-zone family.
            byte[] data = new byte[5];
            Buffer.BlockCopy(BitConverter.GetBytes(id), 0, data, 0, 1);
            Buffer.BlockCopy(BitConverter.GetBytes(alarmType), 0, data, 1, 4);
            SendCommand(52227, data);
            _TraceLogFilter.WriteLine(TraceLevel.Info, String.Format("SimulateGuardZoneAlarm {0} {1}", id, alarmType));
        }

        public void SetAlarmStatus(byte id, int alarmType, int command)
        {
            // Zone id at 0, alarm type at 1–4 and the command int at 5–8. The log line omits the
            // command value.
            byte[] data = new byte[9];
            Buffer.BlockCopy(BitConverter.GetBytes(id), 0, data, 0, 1);
            Buffer.BlockCopy(BitConverter.GetBytes(alarmType), 0, data, 1, 4);
            Buffer.BlockCopy(BitConverter.GetBytes(command), 0, data, 5, 4);
            SendCommand(49824, data);
            _TraceLogFilter.WriteLine(TraceLevel.Info, String.Format("SetAlarmStatus {0} {1}", id, alarmType));
        }

        public void ConfigZeroRange(int rangeOffset)
        {
            int commandId = 49412;
            // Same id and 4-byte layout as SetZeroRangeOffset.
            SendCommand(commandId, BitConverter.GetBytes(rangeOffset));
            _TraceLogFilter.WriteLine(TraceLevel.Info, String.Format("SetZeroRange {0}", rangeOffset));
        }

        public void ConfigZeroBearing(ushort bearingOffset)
        {
            int commandId = 49413;
            // A ushort converts to exactly 2 bytes, which matches the two bytes
            // SetZeroBearingOffset copies out of its int.
            SendCommand(commandId, BitConverter.GetBytes(bearingOffset));
            _TraceLogFilter.WriteLine(TraceLevel.Info, String.Format("SetZeroBearing {0}", bearingOffset));
        }

        public void ConfigGainRange(byte min, byte max)
        {
            // This family uses a 4-byte int sub-command (0 gain, 1 STC range, 2 STC sea, 3 STC
            // rain), unlike the 2-byte guard-zone sub-command. It is followed by min at offset 4
            // and max at offset 5, and nothing checks that min ≤ max.
            int subCommandId = 0;
            byte[] data = new byte[6];
            Buffer.BlockCopy(BitConverter.GetBytes(subCommandId), 0, data, 0, 4);
            Buffer.BlockCopy(BitConverter.GetBytes(min), 0, data, 4, 1);
            Buffer.BlockCopy(BitConverter.GetBytes(max), 0, data, 5, 1);
            SendCommand(49489, data);
            _TraceLogFilter.WriteLine(TraceLevel.Info, String.Format("SetConfigGainRange {0} {1}", min, max));
        }

        public void ConfigSTCRange(byte min, byte max)
        {
            // Sub-command 1 under the same command id and 6-byte layout as ConfigGainRange.
            int subCommandId = 1;
            byte[] data = new byte[6];
            Buffer.BlockCopy(BitConverter.GetBytes(subCommandId), 0, data, 0, 4);
            Buffer.BlockCopy(BitConverter.GetBytes(min), 0, data, 4, 1);
            Buffer.BlockCopy(BitConverter.GetBytes(max), 0, data, 5, 1);
            SendCommand(49489, data);
            _TraceLogFilter.WriteLine(TraceLevel.Info, String.Format("SetConfigSTCRange {0} {1}", min, max));
        }

        public void ConfigSTCSea(byte min, byte max)
        {
            // Sub-command 2, same layout.
            int subCommandId = 2;
            byte[] data = new byte[6];
            Buffer.BlockCopy(BitConverter.GetBytes(subCommandId), 0, data, 0, 4);
            Buffer.BlockCopy(BitConverter.GetBytes(min), 0, data, 4, 1);
            Buffer.BlockCopy(BitConverter.GetBytes(max), 0, data, 5, 1);
            SendCommand(49489, data);
            _TraceLogFilter.WriteLine(TraceLevel.Info, String.Format("SetConfigStcSea {0} {1}", min, max));
        }

        public void ConfigSTCRain(byte min, byte max)
        {
            // Sub-command 3, same layout.
            int subCommandId = 3;
            byte[] data = new byte[6];
            Buffer.BlockCopy(BitConverter.GetBytes(subCommandId), 0, data, 0, 4);
            Buffer.BlockCopy(BitConverter.GetBytes(min), 0, data, 4, 1);
            Buffer.BlockCopy(BitConverter.GetBytes(max), 0, data, 5, 1);
            SendCommand(49489, data);
            _TraceLogFilter.WriteLine(TraceLevel.Info, String.Format("SetConfigSTCRainRange {0} {1}", min, max));
        }

        public void ConfigDefaultSNR(byte _value)
        {
            // One raw byte, and unlike most setters this one writes no log line.
            int commandId = 49490;
            byte[] byteArray = new byte[1];
            byteArray[0] = _value;
            SendCommand(commandId, byteArray);
        }

        public void ConfigDefaultSCR(byte _value)
        {
            // Same one-byte form as ConfigDefaultSNR under its own command id, also without
            // logging.
            int commandId = 49491;
            byte[] byteArray = new byte[1];
            byteArray[0] = _value;
            SendCommand(commandId, byteArray);
        }

        public void ConfigGainOffset(short _value)
        {
            // The offset family reuses the 0–3 sub-command numbering of the range family, as a
            // 4-byte int, followed by a signed short at offsets 4–5. For example, −5 (0xFFFB) is
            // sent as 0xFB 0xFF on a little-endian host.
            int subCommandId = 0;
            byte[] data = new byte[6];
            Buffer.BlockCopy(BitConverter.GetBytes(subCommandId), 0, data, 0, 4);
            Buffer.BlockCopy(BitConverter.GetBytes(_value), 0, data, 4, 2);
            SendCommand(49492, data);
        }

        public void ConfigSTCRangeOffset(short _value)
        {
            // Sub-command 1, same 6-byte layout as ConfigGainOffset.
            int subCommandId = 1;
            byte[] data = new byte[6];
            Buffer.BlockCopy(BitConverter.GetBytes(subCommandId), 0, data, 0, 4);
            Buffer.BlockCopy(BitConverter.GetBytes(_value), 0, data, 4, 2);
            SendCommand(49492, data);
        }

        public void ConfigSTCSeaOffset(short _value)
        {
            // Sub-command 2, same layout.
            int subCommandId = 2;
            byte[] data = new byte[6];
            Buffer.BlockCopy(BitConverter.GetBytes(subCommandId), 0, data, 0, 4);
            Buffer.BlockCopy(BitConverter.GetBytes(_value), 0, data, 4, 2);
            SendCommand(49492, data);
        }

        public void ConfigSTCRainOffset(short _value)
        {
            // Sub-command 3, same layout.
            int subCommandId = 3;
            byte[] data = new byte[6];
            Buffer.BlockCopy(BitConverter.GetBytes(subCommandId), 0, data, 0, 4);
            Buffer.BlockCopy(BitConverter.GetBytes(_value), 0, data, 4, 2);
            SendCommand(49492, data);
        }

        public void ConfigMBSRange(byte range)
        {
            // One raw byte with no logging, and likewise for ConfigMBSLevel.
            int commandId = 49440;
            byte[] byteArray = new byte[1];
            byteArray[0] = range;
            SendCommand(commandId, byteArray);
        }

        public void ConfigMBSLevel(byte level)
        {
            int commandId = 49441;
            byte[] byteArray = new byte[1];
            byteArray[0] = level;
            SendCommand(commandId, byteArray);
        }

        public void ConfigBoatAntennaHeight(int height)
        {
            // Boat setup shares one command id with an int sub-command (1 antenna height, 2 cable
            // length, 3 antenna sub-type) followed by a 4-byte int value, 8 bytes in total.
            int subCommandId = 1;
            byte[] data = new byte[8];
            Buffer.BlockCopy(BitConverter.GetBytes(subCommandId), 0, data, 0, 4);
            Buffer.BlockCopy(BitConverter.GetBytes(height), 0, data, 4, 4);
            SendCommand(49456, data);
            _TraceLogFilter.WriteLine(TraceLevel.Info, String.Format("SetConfigBoatAntennaHeight {0}", height));
        }

        public void ConfigBoatCableLength(int length)
        {
            // Sub-command 2 with the length as a 4-byte int.
            int subCommandId = 2;
            byte[] data = new byte[8];
            Buffer.BlockCopy(BitConverter.GetBytes(subCommandId), 0, data, 0, 4);
            Buffer.BlockCopy(BitConverter.GetBytes(length), 0, data, 4, 4);
            SendCommand(49456, data);
            _TraceLogFilter.WriteLine(TraceLevel.Info, String.Format("SetConfigBoatCableLength {0}", length));
        }

        public void ConfigBoatAntennaSubType(int type)
        {
            // Sub-command 3 with the type as a 4-byte int.
            int subCommandId = 3;
            byte[] data = new byte[8];
            Buffer.BlockCopy(BitConverter.GetBytes(subCommandId), 0, data, 0, 4);
            Buffer.BlockCopy(BitConverter.GetBytes(type), 0, data, 4, 4);
            SendCommand(49456, data);
            _TraceLogFilter.WriteLine(TraceLevel.Info, String.Format("SetConfigBoatAntennaSubType {0}", type));
        }

        public void SetFactoryDefaults()
        {
            int commandId = 49924;
            // Empty, non-null payload, as in DoWatchDog.
            SendCommand(commandId, new byte[]{});
            _TraceLogFilter.WriteLine(TraceLevel.Info, String.Format("SetFactoryDefaults"));
        }

        public void SetScannerType(byte type)
        {
            int commandId = 49921;
            byte[] byteArray = new byte[1];
            byteArray[0] = type;
            SendCommand(commandId, byteArray);
            _TraceLogFilter.WriteLine(TraceLevel.Info, String.Format("SetScanerType {0}", type));
        }

        public void SetRotationSpeed(byte speed)
        {
            int commandId = 49922;
            byte[] byteArray = new byte[1];
            byteArray[0] = speed;
            SendCommand(commandId, byteArray);
            _TraceLogFilter.WriteLine(TraceLevel.Info, String.Format("SetRotationSpeed {0}", speed));
        }

        public void SetupNetwork(int address, int mask)
        {
            int commandId = 49923;

            // Address at offsets 0–3 and mask at 4–7, each as a 4-byte int in host byte order.
            byte[] byteArray = new byte[8];

            Buffer.BlockCopy(BitConverter.GetBytes(address), 0, byteArray, 0, 4);
            Buffer.BlockCopy(BitConverter.GetBytes(mask), 0, byteArray, 4, 4);

            SendCommand(commandId, byteArray);

            // Both values are logged as signed decimal ints, not in dotted notation.
            _TraceLogFilter.WriteLine(TraceLevel.Info, String.Format("SetNetwork {0}:{1}", address, mask));
        }

        public void QueryAllRadar()
        {
            int commandId = 49665;
            // Query methods pass null rather than an empty array as the payload. How null is
            // handled is left to SendCommand.
            SendCommand(commandId, null);
            _TraceLogFilter.WriteLine(TraceLevel.Info, String.Format("QueryAllRadar"));
        }

        public void QueryMode()
        {
            int commandId = 49666;
            SendCommand(commandId, null);
            _TraceLogFilter.WriteLine(TraceLevel.Info, String.Format("QueryMode"));
        }

        public void QuerySetup()
        {
            int commandId = 49667;
            SendCommand(commandId, null);
            _TraceLogFilter.WriteLine(TraceLevel.Info, String.Format("QuerySetup"));
        }

        public void QueryProperties()
        {
            int commandId = 49668;
            SendCommand(commandId, null);
            _TraceLogFilter.WriteLine(TraceLevel.Info, String.Format("QueryProperties"));
        }

        public void QueryConfiguration()
        {
            int commandId = 49669;
            SendCommand(commandId, null);
            _TraceLogFilter.WriteLine(TraceLevel.Info, String.Format("QueryConfiguration"));
        }

        public void QueryDiagnostics()
        {
            int commandId = 49670;
            SendCommand(commandId, null);
            _TraceLogFilter.WriteLine(TraceLevel.Info, String.Format("QueryDiagnostics"));
        }

        public void QueryMeasurementDiagnostics(bool tune)
        {
            int commandId = 49671;
            // The bool becomes a one-byte payload, 0x01 when tune is true, and the log line leaves
            // the flag out.
            SendCommand(commandId, BitConverter.GetBytes(tune));
            _TraceLogFilter.WriteLine(TraceLevel.Info, String.Format("QueryMeasurementDiagnostics"));
        }

        /// <summary>
        /// Passes the sender type straight to the base constructor.
        /// </summary>
        public RadarControl(Type typeSender) : base(typeSender)
		{
		}

		/// <summary>
		/// The parameterless form chains to the other constructor with UDPRadarCommander as the
		/// sender type.
		/// </summary>
		public RadarControl() : this(typeof(UDPRadarCommander))
        {
        }
	}
}
