// Stand-in for the radar network module (a device). It joins the multicast groups of one mode
// (Real or Simulator) as RadarSettingsData.xml gives them, keeps a radar's state and answers the
// radar server's commands with the state packets the server parses: power/transmit change the
// scanner state; range, gain/sea/rain, IR, expansion and guard zones change the setup; queries are
// answered with mode, setup, properties, configuration, diagnostics and target settings; the watchdog
// with the mode. Acquired targets approach the own ship and are sent every sweep while transmitting,
// with spokes. It prints one line for each command it receives and each state it sends.
// Usage: mono RadarNetworkModule.exe [Real|Simulator]
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using Mono.Unix;
using Mono.Unix.Native;
using Torrimex.Navsuite.Data.GlobalData;
using Torrimex.Navsuite.RadarServer;

namespace Torrimex.Navsuite.RadarNetworkModule
{
    /// <summary>
    /// A radar network module: its state, its sockets and its answers to the server's commands.
    /// </summary>
    public class RadarNetworkModule
    {
        private const int _SweepTimeInMS = 2400;
        private const int _SpokesPerSweep = 8;
        private const int _MaxTargets = 10;

        private readonly object _Lock = new object();
        private readonly RadarSettingsData _Settings = new RadarSettingsData();
        private readonly string _Prefix;
        private readonly UdpClient _Sender = new UdpClient();
        private readonly List<TrackedTarget> _Targets = new List<TrackedTarget>();

        private ScannerSettings _Mode;
        private RadarSetup _Setup;
        private RadarProperties _Properties;
        private RadarConfiguration _Configuration;
        private RadarDiagnostics _Diagnostics;
        private TargetAlarmSettings _AlarmSettings;
        private TargetDisplaySettings _DisplaySettings;
        private int _NextServerTargetId = 1;
        private int _Tick;

        /// <summary>
        /// Starts the module in the mode given on the command line and runs it until SIGINT or SIGTERM.
        /// </summary>
        public static int Main(string[] args)
        {
            string mode = args.Length > 0 ? args[0] : "Real";
            if (mode != "Real" && mode != "Simulator")
            {
                Console.Error.WriteLine("Usage: RadarNetworkModule.exe [Real|Simulator]");
                return 2;
            }
            RadarNetworkModule module = new RadarNetworkModule(mode == "Simulator" ? "Simulator" : string.Empty);
            module.Start();
            Console.WriteLine("radar: {0} radar network module running", mode);
            UnixSignal[] signals = new UnixSignal[] { new UnixSignal(Signum.SIGINT), new UnixSignal(Signum.SIGTERM) };
            UnixSignal.WaitAny(signals);
            Console.WriteLine("radar: stopped");
            return 0;
        }

        /// <summary>
        /// Creates a powered off radar that uses the addresses of the mode whose setting names start with the prefix.
        /// </summary>
        public RadarNetworkModule(string prefix)
        {
            _Prefix = prefix;
            _Settings.ReadXml(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "DataCache", "RadarSettingsData.xml"), XmlReadMode.IgnoreSchema);
            _Setup.Range = 27780;
            _Setup.Gain = 128;
            _Setup.STCSea = 64;
            _Setup.GZSensitivity = 50;
            _Properties.DeviceID = 1;
            _Properties.ScannerType = 1;
            _Properties.MaxRangeInM = 133344;
            _Properties.SWBuildDate = Text("2026-12-01", 32);
            _Properties.SWBuildTime = Text("12:00:00", 32);
            _Diagnostics.Hack = new byte[416];
            _Diagnostics.Hack3 = new byte[130];
            _AlarmSettings.DangerZoneInM = 500;
            _AlarmSettings.DangerZoneInSec = 600;
            _DisplaySettings.VectorLength = 300;
            _DisplaySettings.HistoryLength = 60;
        }

        /// <summary>
        /// Joins the command groups and starts the sweep.
        /// </summary>
        public void Start()
        {
            StartThread("UDPRadarCommander", new ThreadStart(ListenToRadarCommands));
            StartThread("UDPTargetCommander", new ThreadStart(ListenToTargetCommands));
            StartThread("Sweep", new ThreadStart(Sweep));
        }

        private void StartThread(string name, ThreadStart start)
        {
            Thread thread = new Thread(start);
            thread.Name = name;
            thread.IsBackground = true;
            thread.Start();
        }

        private IPEndPoint EndPoint(string typeName)
        {
            string address = _Settings.Setting.FindBySettingName(_Prefix + typeName + "Address").SettingDefaultValue;
            string port = _Settings.Setting.FindBySettingName(_Prefix + typeName + "Port").SettingDefaultValue;
            return new IPEndPoint(IPAddress.Parse(address), Convert.ToInt32(port));
        }

        private void ListenToRadarCommands()
        {
            Listen("UDPRadarCommander", true);
        }

        private void ListenToTargetCommands()
        {
            Listen("UDPTargetCommander", false);
        }

        private void Listen(string typeName, bool radarCommands)
        {
            IPEndPoint group = EndPoint(typeName);
            UdpClient client = new UdpClient();
            client.Client.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);
            client.Client.Bind(new IPEndPoint(IPAddress.Any, group.Port));
            client.JoinMulticastGroup(group.Address);
            Console.WriteLine("radar: listening to {0} on {1}", typeName, group);
            while (true)
            {
                IPEndPoint remote = new IPEndPoint(IPAddress.Any, 0);
                byte[] packet = client.Receive(ref remote);
                if (packet.Length < 2)
                {
                    continue;
                }
                int command = BitConverter.ToUInt16(packet, 0);
                byte[] data = new byte[packet.Length - 2];
                Buffer.BlockCopy(packet, 2, data, 0, data.Length);
                lock (_Lock)
                {
                    try
                    {
                        if (radarCommands)
                        {
                            HandleRadarCommand(command, data);
                        }
                        else
                        {
                            HandleTargetCommand(command, data);
                        }
                    }
                    catch (ArgumentException)
                    {
                        Console.WriteLine("radar: <- command {0} refused: payload of {1} bytes is too short", command, data.Length);
                    }
                }
            }
        }

        private void HandleRadarCommand(int command, byte[] data)
        {
            switch (command)
            {
                case 49408:
                    Received("SetPower {0}", data[0]);
                    _Mode.State = data[0] != 0 ? (_Mode.State == 0 ? 1 : _Mode.State) : 0;
                    SendMode();
                    break;
                case 49409:
                    Received("SetTransmit {0}", data[0]);
                    if (_Mode.State != 0)
                    {
                        _Mode.State = data[0] != 0 ? 2 : 1;
                    }
                    SendMode();
                    break;
                case 49410:
                    // Only logged: the scanner state does not change and no answer is sent.
                    Received("SetRotation {0}", data[0]);
                    break;
                case 49411:
                    _Setup.Range = BitConverter.ToInt32(data, 0);
                    Received("SetRange {0}", _Setup.Range);
                    SendSetup();
                    break;
                case 49412:
                    _Configuration.ZeroRangeOffset = BitConverter.ToInt32(data, 0);
                    Received("SetZeroRangeOffset {0}", _Configuration.ZeroRangeOffset);
                    SendConfiguration();
                    break;
                case 49413:
                    _Configuration.ZeroBearingOffset = BitConverter.ToUInt16(data, 0);
                    Received("SetZeroBearingOffset {0}", _Configuration.ZeroBearingOffset);
                    SendConfiguration();
                    break;
                case 49414:
                    HandleGain(BitConverter.ToInt32(data, 0), BitConverter.ToInt32(data, 4), data[8]);
                    SendSetup();
                    break;
                case 49416:
                    _Setup.InterferenceReject = data[0];
                    Received("SetInterferenceReject {0}", data[0]);
                    SendSetup();
                    break;
                case 49417:
                    _Setup.TargetExpansion = data[0];
                    Received("SetTargetExpansion {0}", data[0]);
                    SendSetup();
                    break;
                case 49420:
                    _Mode.TimedTransmitState = data[0];
                    Received("SetTimedTransmitOn {0}", data[0]);
                    SendMode();
                    break;
                case 49421:
                    Received("SetSectorTransmitOn sector {0} on {1}", BitConverter.ToInt32(data, 0), data[4]);
                    SetSector(BitConverter.ToInt32(data, 0), data[4], -1, -1);
                    SendConfiguration();
                    break;
                case 49440:
                    // Only logged: the configuration keeps no main bang suppression range.
                    Received("ConfigMBSRange {0}", data[0]);
                    break;
                case 49441:
                    _Configuration.MainBangSuppressionLevel = data[0];
                    Received("ConfigMBSLevel {0}", data[0]);
                    SendConfiguration();
                    break;
                case 49456:
                    HandleBoatConfiguration(BitConverter.ToInt32(data, 0), BitConverter.ToInt32(data, 4));
                    SendConfiguration();
                    break;
                case 49472:
                    _Configuration.ParkPosition = (ushort)BitConverter.ToInt32(data, 0);
                    Received("SetParkPosition {0}", _Configuration.ParkPosition);
                    SendConfiguration();
                    break;
                case 49552:
                    HandleGuardZone(BitConverter.ToUInt16(data, 0), data);
                    SendSetup();
                    break;
                case 49568:
                    Received("WatchDog");
                    SendMode();
                    break;
                case 49584:
                    _Configuration.TimedTransmitTxPeriodInSec = data[0];
                    _Configuration.TimedTransmitStbyPeriodInSec = data[1];
                    Received("SetTimedTransmit transmit {0} s standby {1} s", data[0], data[1]);
                    SendConfiguration();
                    break;
                case 49600:
                    Received("SetSectorTransmit sector {0} on {1} from {2} to {3}", BitConverter.ToInt32(data, 0), data[4], BitConverter.ToInt16(data, 5), BitConverter.ToInt16(data, 7));
                    SetSector(BitConverter.ToInt32(data, 0), data[4], BitConverter.ToInt16(data, 5), BitConverter.ToInt16(data, 7));
                    SendConfiguration();
                    break;
                case 49665:
                    Received("QueryAllRadar");
                    SendMode();
                    SendSetup();
                    SendProperties();
                    SendConfiguration();
                    SendDiagnostics();
                    break;
                case 49666:
                    Received("QueryMode");
                    SendMode();
                    break;
                case 49667:
                    Received("QuerySetup");
                    SendSetup();
                    break;
                case 49668:
                    Received("QueryProperties");
                    SendProperties();
                    break;
                case 49669:
                    Received("QueryConfiguration");
                    SendConfiguration();
                    break;
                case 49670:
                    Received("QueryDiagnostics");
                    SendDiagnostics();
                    break;
                case 49824:
                    Received("SetAlarmStatus guard zone {0} type {1} command {2}", data[0], BitConverter.ToInt32(data, 1), BitConverter.ToInt32(data, 5));
                    // Any alarm status command is sent straight back as the alarm state, with no
                    // guard zone watching behind it.
                    SendRadarAlarm(data[0], BitConverter.ToInt32(data, 1), BitConverter.ToInt32(data, 5));
                    break;
                case 49921:
                    _Properties.ScannerType = data[0];
                    Received("SetScannerType {0}", data[0]);
                    SendProperties();
                    break;
                case 49922:
                    // Only logged: the sweep keeps its fixed timing whatever speed is asked for.
                    Received("SetRotationSpeed {0}", data[0]);
                    break;
                case 52227:
                    Received("SimulateGuardZoneAlarm guard zone {0} type {1}", data[0], BitConverter.ToInt32(data, 1));
                    // The simulated alarm is reported as state 1 at once, whatever the guard zone
                    // settings are.
                    SendRadarAlarm(data[0], BitConverter.ToInt32(data, 1), 1);
                    break;
                default:
                    Received("unknown radar command {0} with {1} bytes", command, data.Length);
                    break;
            }
        }

        private void HandleGain(int operation, int mode, byte value)
        {
            switch (operation)
            {
                case 0:
                    _Setup.ControlGain = mode;
                    _Setup.Gain = value;
                    Received("SetGain mode {0} value {1}", mode, value);
                    break;
                case 1:
                    // Only logged: the setup keeps no STC range value.
                    Received("SetSTCRange mode {0} value {1}", mode, value);
                    break;
                case 2:
                    _Setup.ControlSTCSea = mode;
                    _Setup.STCSea = value;
                    Received("SetSTCSea mode {0} value {1}", mode, value);
                    break;
                case 4:
                    _Setup.ControlSTCRain = mode;
                    _Setup.STCRain = value;
                    Received("SetSTCRain mode {0} value {1}", mode, value);
                    break;
                default:
                    Received("unknown gain operation {0}", operation);
                    break;
            }
        }

        private void HandleBoatConfiguration(int subCommand, int value)
        {
            switch (subCommand)
            {
                case 1:
                    _Configuration.AntennaHeight = value;
                    Received("ConfigBoatAntennaHeight {0} mm", value);
                    break;
                case 2:
                    _Configuration.CableLength = value;
                    Received("ConfigBoatCableLength {0}", value);
                    break;
                case 3:
                    _Configuration.AntennaSubType = value;
                    Received("ConfigBoatAntennaSubType {0}", value);
                    break;
                default:
                    Received("unknown boat configuration {0}", subCommand);
                    break;
            }
        }

        private void HandleGuardZone(int subCommand, byte[] data)
        {
            switch (subCommand)
            {
                case 1:
                    Received("SetGuardZoneOn {0} {1}", data[2], data[3]);
                    if (data[2] == 0)
                    {
                        _Setup.GZ1On = data[3];
                    }
                    else
                    {
                        _Setup.GZ2On = data[3];
                    }
                    break;
                case 2:
                    GZStruct zone = new GZStruct();
                    zone.NorthRel = data[3];
                    zone.RangeStart = BitConverter.ToInt32(data, 4);
                    zone.RangeEnd = BitConverter.ToInt32(data, 8);
                    zone.Azimuth = BitConverter.ToInt16(data, 12);
                    zone.Width = BitConverter.ToInt16(data, 14);
                    Received("SetGuardZone {0} northRel {1} range {2}-{3} azimuth {4} width {5}", data[2], zone.NorthRel, zone.RangeStart, zone.RangeEnd, zone.Azimuth, zone.Width);
                    if (data[2] == 0)
                    {
                        _Setup.GZ1 = zone;
                    }
                    else
                    {
                        _Setup.GZ2 = zone;
                    }
                    break;
                case 3:
                    _Setup.GZSensitivity = data[2];
                    Received("SetGuardZoneSensitivity {0}", data[2]);
                    break;
                case 4:
                    int type = BitConverter.ToInt32(data, 3);
                    Received("SetGuardZoneAlarm {0} type {1}", data[2], type);
                    if (data[2] == 0)
                    {
                        _Setup.GuardZone1AlarmSetup = type;
                    }
                    else
                    {
                        _Setup.GuardZone2AlarmSetup = type;
                    }
                    break;
                case 5:
                    Received("SetGuardZoneSuppressAlarm {0} alarm on {1}", data[2], data[3]);
                    if (data[2] == 0)
                    {
                        _Setup.GuardZone1AlarmSuppressed = (byte)(data[3] == 0 ? 1 : 0);
                    }
                    else
                    {
                        _Setup.GuardZone2AlarmSuppressed = (byte)(data[3] == 0 ? 1 : 0);
                    }
                    break;
                default:
                    Received("unknown guard zone command {0}", subCommand);
                    break;
            }
        }

        private void SetSector(int sector, byte on, short start, short stop)
        {
            switch (sector)
            {
                case 0:
                    _Configuration.Sector1On = on;
                    if (start >= 0)
                    {
                        _Configuration.Sector1StartAzimuth = (ushort)start;
                        _Configuration.Sector1StopAzimuth = (ushort)stop;
                    }
                    break;
                case 1:
                    _Configuration.Sector2On = on;
                    if (start >= 0)
                    {
                        _Configuration.Sector2StartAzimuth = (ushort)start;
                        _Configuration.Sector2StopAzimuth = (ushort)stop;
                    }
                    break;
                default:
                    Console.WriteLine("radar: sector {0} is not supported", sector);
                    break;
            }
        }

        private void HandleTargetCommand(int command, byte[] data)
        {
            switch (command)
            {
                case 53505:
                    Received("AquireTarget id {0} type {1} range {2} azimuth {3} trueMotion {4}", BitConverter.ToInt32(data, 0), BitConverter.ToInt32(data, 4), BitConverter.ToInt32(data, 8), BitConverter.ToInt32(data, 12), BitConverter.ToInt32(data, 16));
                    AcquireTarget(BitConverter.ToInt32(data, 0), BitConverter.ToInt32(data, 4), BitConverter.ToInt32(data, 8), BitConverter.ToInt32(data, 12));
                    break;
                case 53506:
                    int id = BitConverter.ToInt32(data, 0);
                    Received("CancelTarget {0}", id);
                    CancelTarget(id);
                    break;
                case 53507:
                    Received("CancelAll");
                    while (_Targets.Count > 0)
                    {
                        CancelTarget(_Targets[0].ServerTargetId);
                    }
                    break;
                case 53520:
                    _AlarmSettings.DangerZoneInM = BitConverter.ToInt32(data, 0);
                    Received("SetDangerZoneDistance {0}", _AlarmSettings.DangerZoneInM);
                    SendTargetAlarmSettings();
                    break;
                case 53521:
                    _AlarmSettings.DangerZoneInSec = BitConverter.ToInt32(data, 0);
                    Received("SetDangerZoneTime {0}", _AlarmSettings.DangerZoneInSec);
                    SendTargetAlarmSettings();
                    break;
                case 53536:
                    _DisplaySettings.VectorLength = BitConverter.ToInt32(data, 0);
                    Received("SetVectorLength {0}", _DisplaySettings.VectorLength);
                    SendTargetDisplaySettings();
                    break;
                case 53537:
                    _DisplaySettings.HistoryLength = BitConverter.ToInt32(data, 0);
                    Received("SetHistoryLength {0}", _DisplaySettings.HistoryLength);
                    SendTargetDisplaySettings();
                    break;
                case 53762:
                    Received("QueryAllTargets");
                    SendTargets();
                    break;
                case 53763:
                    Received("QueryAlarmSetup");
                    SendTargetAlarmSettings();
                    break;
                case 53764:
                    Received("QueryDisplaySetup");
                    SendTargetDisplaySettings();
                    break;
                case 54017:
                    // Own speed and course are only logged and never enter the target motion.
                    Received("SOG/COG speed {0} (type {1}) direction {2} (type {3})", BitConverter.ToInt32(data, 4), BitConverter.ToInt32(data, 0), BitConverter.ToInt32(data, 12), BitConverter.ToInt32(data, 8));
                    break;
                default:
                    Received("unknown target command {0} with {1} bytes", command, data.Length);
                    break;
            }
        }

        private void AcquireTarget(int id, int type, int range, int azimuth)
        {
            if (_Targets.Count >= _MaxTargets)
            {
                TrackedTarget exceeded = new TrackedTarget();
                exceeded.Valid = 1;
                exceeded.TargetId = id;
                exceeded.StatusType = (int)TargetEnum.MaxTargetsExceeded;
                Send("UDPTargetTrackedReceiver", -1, StructToBytes(exceeded, StructConvertor.TRACKED_TARGET_STRUCT_SIZE));
                Console.WriteLine("radar: -> TrackedTarget MaxTargetsExceeded for id {0}", id);
                return;
            }
            TrackedTarget target = new TrackedTarget();
            target.Valid = 1;
            target.TargetId = id;
            target.TargetType = type;
            target.ServerTargetId = _NextServerTargetId++;
            target.StatusType = (int)TargetEnum.Acquired;
            target.RelDistance = range;
            target.RelBearing = azimuth;
            // The track is not measured. Every target is given the reciprocal of its bearing as
            // relative course, so it heads straight for the own ship: azimuth 450 (45.0 deg) gives
            // course 2250 (225.0 deg).
            target.RelCourse = (azimuth + 1800) % 3600;
            // Fixed relative speed for every target, whatever its real motion.
            target.RelSpeed = 50;
            _Targets.Add(target);
        }

        private void CancelTarget(int serverTargetId)
        {
            int index = _Targets.FindIndex(delegate(TrackedTarget t) { return t.ServerTargetId == serverTargetId; });
            if (index < 0)
            {
                Console.WriteLine("radar: no target {0} to cancel", serverTargetId);
                return;
            }
            _Targets.RemoveAt(index);
            TrackedTarget invalid = new TrackedTarget();
            invalid.ServerTargetId = serverTargetId;
            Send("UDPTargetTrackedReceiver", -1, StructToBytes(invalid, StructConvertor.TRACKED_TARGET_STRUCT_SIZE));
            Console.WriteLine("radar: -> TrackedTarget {0} invalid", serverTargetId);
        }

        private void Sweep()
        {
            while (true)
            {
                // Eight spokes per 2400 ms sweep, so a spoke every 300 ms. The targets move and
                // are sent only once per sweep, on every eighth spoke.
                Thread.Sleep(_SweepTimeInMS / _SpokesPerSweep);
                lock (_Lock)
                {
                    if (_Mode.State != (int)NerworkRadarStateEnum.Transmit)
                    {
                        continue;
                    }
                    SendSpoke();
                    if (++_Tick % _SpokesPerSweep == 0)
                    {
                        MoveTargets();
                        SendTargets();
                    }
                }
            }
        }

        private void MoveTargets()
        {
            double seconds = _SweepTimeInMS / 1000.0;
            for (int i = 0; i < _Targets.Count; i++)
            {
                TrackedTarget target = _Targets[i];
                double bearing = target.RelBearing / 10.0 * Math.PI / 180.0;
                double course = target.RelCourse / 10.0 * Math.PI / 180.0;
                // At speed 50 this is 5.0 × 2.4 s = 12 m, so a target comes 12 m closer each
                // sweep.
                double travelled = target.RelSpeed / 10.0 * seconds;
                double east = target.RelDistance * Math.Sin(bearing) + travelled * Math.Sin(course);
                double north = target.RelDistance * Math.Cos(bearing) + travelled * Math.Cos(course);
                target.RelDistance = (int)Math.Round(Math.Sqrt(east * east + north * north));
                target.RelBearing = ((int)Math.Round(Math.Atan2(east, north) * 1800.0 / Math.PI) + 3600) % 3600;
                // Danger depends on distance alone. The danger time (DangerZoneInSec) is stored
                // and reported but never checked.
                target.StatusType = (int)(target.RelDistance <= _AlarmSettings.DangerZoneInM ? TargetEnum.Danger : TargetEnum.Traced);
                _Targets[i] = target;
            }
        }

        private void SendTargets()
        {
            if (_Targets.Count == 0)
            {
                return;
            }
            byte[] packet = new byte[_Targets.Count * StructConvertor.TRACKED_TARGET_STRUCT_SIZE];
            StringBuilder text = new StringBuilder();
            for (int i = 0; i < _Targets.Count; i++)
            {
                byte[] record = StructToBytes(_Targets[i], StructConvertor.TRACKED_TARGET_STRUCT_SIZE);
                Buffer.BlockCopy(record, 0, packet, i * record.Length, record.Length);
                text.AppendFormat(" [{0}: {1} m, {2} deg, {3}]", _Targets[i].ServerTargetId, _Targets[i].RelDistance, _Targets[i].RelBearing / 10.0, (TargetEnum)_Targets[i].StatusType);
            }
            Send("UDPTargetTrackedReceiver", -1, packet);
            Console.WriteLine("radar: -> TrackedTargets{0}", text);
        }

        private void SendSpoke()
        {
            byte[] spoke = new byte[24 + 512];
            // Only eight angles out of 4096 are sent: 0, 512, 1024, up to 3584.
            int angle = (_Tick % _SpokesPerSweep) * (4096 / _SpokesPerSweep);
            Buffer.BlockCopy(BitConverter.GetBytes((ushort)0x0100), 0, spoke, 4, 2);
            Buffer.BlockCopy(BitConverter.GetBytes((ushort)_Tick), 0, spoke, 6, 2);
            Buffer.BlockCopy(BitConverter.GetBytes((ushort)1), 0, spoke, 14, 2);
            Buffer.BlockCopy(BitConverter.GetBytes((ushort)angle), 0, spoke, 18, 2);
            Buffer.BlockCopy(BitConverter.GetBytes((ushort)256), 0, spoke, 20, 2);
            for (int i = 24; i < spoke.Length; i++)
            {
                // The samples are a pattern built from the sample index and the tick, not echoes,
                // so the picture holds no targets or land.
                spoke[i] = (byte)((i * 7 + _Tick) % 256);
            }
            Send("UDPRadarSpokeReceiver", -1, spoke);
        }

        private void SendMode()
        {
            Send("UDPRadarReceiver", 50177, StructToBytes(_Mode, StructConvertor.SCANER_SETTINGS));
            Console.WriteLine("radar: -> Mode {0}", (NerworkRadarStateEnum)_Mode.State);
        }

        private void SendSetup()
        {
            Send("UDPRadarReceiver", 50178, StructToBytes(_Setup, StructConvertor.RADAR_SETUP_STRUCT_SIZE));
            Console.WriteLine("radar: -> Setup range {0} gain {1}/{2} sea {3}/{4} rain {5}/{6} IR {7} expansion {8} GZ1 {9} GZ2 {10} sensitivity {11}",
                _Setup.Range, _Setup.ControlGain, _Setup.Gain, _Setup.ControlSTCSea, _Setup.STCSea, _Setup.ControlSTCRain, _Setup.STCRain,
                _Setup.InterferenceReject, _Setup.TargetExpansion, _Setup.GZ1On, _Setup.GZ2On, _Setup.GZSensitivity);
        }

        private void SendProperties()
        {
            Send("UDPRadarReceiver", 50179, StructToBytes(_Properties, StructConvertor.RADAR_PROPERTIES_STRUCT_SIZE));
            Console.WriteLine("radar: -> Properties scanner type {0}", _Properties.ScannerType);
        }

        private void SendConfiguration()
        {
            Send("UDPRadarReceiver", 50180, StructToBytes(_Configuration, StructConvertor.RADAR_CONFIGURATION_STRUCT_SIZE));
            Console.WriteLine("radar: -> Configuration antenna height {0} mm zero range {1} zero bearing {2} park {3}",
                _Configuration.AntennaHeight, _Configuration.ZeroRangeOffset, _Configuration.ZeroBearingOffset, _Configuration.ParkPosition);
        }

        private void SendDiagnostics()
        {
            _Diagnostics.TTActive = (byte)(_Targets.Count > 0 ? 1 : 0);
            _Diagnostics.GZActive = (byte)(_Setup.GZ1On != 0 || _Setup.GZ2On != 0 ? 1 : 0);
            Send("UDPRadarReceiver", 50181, StructToBytes(_Diagnostics, StructConvertor.RADAR_DIAGNOSTICS_STRUCT_SIZE));
            Console.WriteLine("radar: -> Diagnostics");
        }

        private void SendRadarAlarm(byte guardZone, int alarmType, int alarmState)
        {
            RadarAlarmSetup alarm = new RadarAlarmSetup();
            alarm.GuardZoneID = guardZone;
            alarm.AlarmType = alarmType;
            alarm.AlarmState = alarmState;
            Send("UDPRadarReceiver", 50688, StructToBytes(alarm, StructConvertor.RADAR_ALARM_SETUP));
            Console.WriteLine("radar: -> RadarAlarm guard zone {0} type {1} state {2}", guardZone, alarmType, alarmState);
        }

        private void SendTargetAlarmSettings()
        {
            Send("UDPTargetReceiver", 0xD401, StructToBytes(_AlarmSettings, StructConvertor.TARGET_ALARM_SETTINGS));
            Console.WriteLine("radar: -> TargetAlarmSettings danger zone {0} m {1} s", _AlarmSettings.DangerZoneInM, _AlarmSettings.DangerZoneInSec);
        }

        private void SendTargetDisplaySettings()
        {
            Send("UDPTargetReceiver", 0xD402, StructToBytes(_DisplaySettings, StructConvertor.TARGET_DISLAY_SETTINGS));
            Console.WriteLine("radar: -> TargetDisplaySettings vector {0} s history {1} s", _DisplaySettings.VectorLength, _DisplaySettings.HistoryLength);
        }

        private void Send(string typeName, int command, byte[] data)
        {
            byte[] packet = data;
            if (command >= 0)
            {
                packet = new byte[data.Length + 2];
                Buffer.BlockCopy(BitConverter.GetBytes((ushort)command), 0, packet, 0, 2);
                Buffer.BlockCopy(data, 0, packet, 2, data.Length);
            }
            _Sender.Send(packet, packet.Length, EndPoint(typeName));
        }

        private static void Received(string format, params object[] args)
        {
            Console.WriteLine("radar: <- " + format, args);
        }

        private static byte[] StructToBytes(object value, int size)
        {
            int fullSize = Math.Max(Marshal.SizeOf(value.GetType()), size);
            IntPtr pointer = Marshal.AllocHGlobal(fullSize);
            try
            {
                Marshal.Copy(new byte[fullSize], 0, pointer, fullSize);
                Marshal.StructureToPtr(value, pointer, false);
                byte[] bytes = new byte[size];
                Marshal.Copy(pointer, bytes, 0, size);
                return bytes;
            }
            finally
            {
                Marshal.FreeHGlobal(pointer);
            }
        }

        private static byte[] Text(string text, int size)
        {
            byte[] bytes = new byte[size];
            Encoding.ASCII.GetBytes(text, 0, text.Length, bytes, 0);
            return bytes;
        }
    }
}
