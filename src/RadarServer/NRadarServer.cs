/*
 * Runs the radar side of the system as a process-wide singleton. When this node is the master and
 * the network is up, it creates the radar and target control and receiver objects, hooks their
 * packet events, starts a watchdog thread, an optional SOG/COG sender thread and two timers, and
 * then queries the radar server. Incoming packets are decoded into the private structs, and any
 * changed values are mirrored into the global settings store through UpdateGlobalSettings. The
 * public Set* commands send to the radar through _NRControl or _NTControl and usually also persist
 * the value. _State starts not-initialised with SetupRadarNetworkSettings as its power-on
 * delegate, which replays the power-on action, installation values and stored settings; losing the
 * master or the network stops the threads, timers and components and unhooks every event.
 */
using System;
using Torrimex.Navsuite.EventMediatorInterface;
using Torrimex.Navsuite.Common;
using Torrimex.Toolkit.SettingsLoader;
using Torrimex.Toolkit.ExceptionManagement;
using Torrimex.Toolkit.NetworkTools;
using System.Configuration;
using Torrimex.Navsuite.TraceLoggingFilters;
using Torrimex.Navsuite.Logging;
using Torrimex.Navsuite.SetupProperties;
using System.Diagnostics;
using Torrimex.Navsuite.Core;
using Torrimex.Navsuite.SingletonManagement;
using Torrimex.Navsuite.EventMediatorPublishableEvents;
using System.Threading;
using Torrimex.Navsuite.RadarNetwork;
using Torrimex.Navsuite.EventMediator;
using Torrimex.Navsuite.Alarm.Common;
using Torrimex.Navsuite.AlarmManagement;
using Torrimex.Navsuite.CommandQueue;
using Torrimex.Navsuite.ModelServer;
using Torrimex.Navsuite.Geo;
using Torrimex.Navsuite.ServerStatusTracking;
using Torrimex.Toolkit.DisposableBase;
using Torrimex.Navsuite.RadarNetwork.Radar;
using Torrimex.Navsuite.RadarNetwork.Target;
using System.Net.NetworkInformation;

namespace Torrimex.Navsuite.RadarServer
{
    public class NRadarServer : DisposableBase, IMasterAvailabilityHandler
    {
        #region Private Members
        /// <summary>
        /// The single instance of this class.
        /// </summary>
        private static NRadarServer _Instance;

        /// <summary>
        /// Read once in the constructor; when true, OnRadarSetupChanged replaces any reported range
        /// that does not match a known range and sends the matched range back to the radar.
        /// </summary>
        private bool _DoRangeCheck;

        /// <summary>
        /// Read once in the constructor; DoListenForRadarAlarms sends the disarm command for guard
        /// zone alarms only when this is true.
        /// </summary>
        private bool _EnableSendingCommandToCancelGZAlarm;

        /// <summary>
        /// False - Relative Bearings to be sent, True - Absolute Bearings.
        /// </summary>
        private bool _IsInMagBearingMode;

        /// <summary>
        /// Stamped on every radar mode packet and when StartWatchServer runs; _WatchServer_Elapsed
        /// compares the time since this stamp against _RadarSendTimeOutInSeconds.
        /// </summary>
        private DateTime _LastServerNotification;

        /// <summary>
        /// All six radar network component fields stay null until HandleMasterAndNetworkAvailable
        /// creates them, and each later availability creates new ones; the public pass-through
        /// commands dereference them without a null check.
        /// </summary>
        [Disposable]
        private RadarControl _NRControl;

        [Disposable]
        private RadarState _NRState;

        [Disposable]
        private RadarSpokeReceiver _NSpokeReceiver;

        [Disposable]
        private TargetControl _NTControl;

        [Disposable]
        private TargetTrackedReceiver _NTReceiver;

        [Disposable]
        private TargetState _NTState;

        /// <summary>
        /// Created together with the components; receives raw spoke, setup and config packets and
        /// writes them to the trace while logging is on.
        /// </summary>
        [Disposable]
        private RadarLogDataManager _RadarLogDataManager;

        /// <summary>
        /// Reloaded from app settings on each StartWatchServer; a missing key converts to 0, so any
        /// gap longer than zero seconds counts as a timeout.
        /// </summary>
        private int _RadarSendTimeOutInSeconds;

        /// <summary>
        /// Range in metres times ten, e.g. 1852 m is held as 18520; LoadGlobalSettings fills it
        /// before the settings loader runs, because the Range and GZ1StartAngle setters read it.
        /// </summary>
        private int _RangeInMby10;

        /// <summary>
        /// Looks up the last value stored for a given setting and radar range; the range-rider code
        /// uses it whenever the range or the rider mode changes.
        /// </summary>
        [Disposable]
        private RangeRiderLoader _RangeRiderLoader;

        /// <summary>
        /// Range-rider flags for gain and sea clutter; while set, a range change re-sends the value
        /// stored for the new range, and mode 8 stands for rider mode in SetGain, SetSTCSea and the
        /// saved Control* settings.
        /// </summary>
        private bool _RangeRiderModeGain;

        private bool _RangeRiderModeSea;

        /// <summary>
        /// Stores a gain or sea value against the current range while rider mode is active, so
        /// RangeRiderLoader can return it later for that range.
        /// </summary>
        [Disposable]
        private RangeRiderUpdater _RangeRiderUpdater;

        /// <summary>
        /// UTC start of the current target refresh wait; _TargetsRefreshTimer_Elapsed does nothing
        /// until at least four seconds have passed since it.
        /// </summary>
        private DateTime _RefreshTargetsTime;
        
        /// <summary>
        /// Read once in the constructor; when false, StartSogCog and StopSogCog return at once and
        /// no SOG/COG thread ever exists.
        /// </summary>
        private bool _SendSogCogToTheRadarNetworkModule;

        [Disposable]
        private RadarGlobalSettingsLoader _SettingsLoader;

        /// <summary>
        /// Writes global settings; SaveGZSetup and SaveGuardZoneAlarm also lock on this object, so
        /// one zone's keys are written as a group with respect to each other.
        /// </summary>
        [Disposable]
        private RadarGlobalSettingsUpdater _SettingsUpdater;

        [Disposable]
        private Thread _SogCogThread;

        /// <summary>
        /// Current radar state object; it is passed by ref to StateChanged, so that call can
        /// replace the object held here with one for the new state.
        /// </summary>
        [Disposable]
        private IRadarState _State;

        /// <summary>
        /// One-shot refresh timer: it keeps ticking every 5 s until the first tick that finds the
        /// radar initialised and four seconds gone, then stops itself.
        /// </summary>
        [Disposable]
        private System.Timers.Timer _TargetsRefreshTimer;

        /// <summary>
        /// Server-silence timer, also used as the lock in its own Elapsed handler; StopWatchServer
        /// sets it to null so that the next StartWatchServer builds a new one.
        /// </summary>
        [Disposable]
        private System.Timers.Timer _WatchServer;

        /// <summary>
        /// The watchdog thread; StartWatchDog creates it and StopWatchDog sets it back to null
        /// after joining it.
        /// </summary>
        [Disposable]
        private Thread _WorkingThread;        

        [Disposable]
        private RadarDiagnostics _Diagnostics;

        /// <summary>
        /// Serialises target acquisition and all gain, sea and range-rider changes, so the rider
        /// flags and the settings they write change together; the constructor assigns a new object
        /// to it again.
        /// </summary>
        [Disposable]
        private object _Lock = new object();

        /// <summary>
        /// The next five fields hold the most recent decoded packet of each kind; _RadarSetup
        /// doubles as the previous value that OnRadarSetupChanged compares against.
        /// </summary>
        [Disposable]
        private RadarAlarmSetup _RadarAlarmSetup;

        [Disposable]
        private RadarConfiguration _RadarConfiguration;

        [Disposable]
        private RadarProperties _RadarProperties;

        [Disposable]
        private RadarSetup _RadarSetup;

        [Disposable]
        private ScannerSettings _ScannerSettings;

        /// <summary>
        /// Pause in milliseconds after each SOG/COG send; the constructor overwrites it from app
        /// settings and treats 0 as 1000.
        /// </summary>
        private int _SendSogCogToTheRadarNetworkModuleTimeInterval = 1000;

        /// <summary>
        /// Last simulate mode applied; OnSimulateModeChanged skips equal values, and
        /// HandleMasterAndNetworkAvailable reloads it from global properties.
        /// </summary>
        private SimulateModeEnum _SimulateMode = SimulateModeEnum.None;

        /// <summary>
        /// The stop events for the two worker threads; Set ends a loop at its next wait, and the
        /// Stop* methods Reset them after the join so that a later start gets a working wait.
        /// </summary>
        [Disposable]
        private ManualResetEvent _StopSogCog = new ManualResetEvent(false);

        [Disposable]
        private ManualResetEvent _StopWatchDog = new ManualResetEvent(false);

        /// <summary>
        /// Cached copies of the target alarm and display settings; the packet handlers write a
        /// setting only when an incoming field differs from the copy here, then update the copy.
        /// </summary>
        [Disposable]
        private TargetAlarmSettings _TargetAlarmSettings;

        [Disposable]
        private TargetDisplaySettings _TargetDisplaySettings;

        /// <summary>
        /// Supplies the number given to a newly acquired target, read under _Lock in AquireTarget.
        /// </summary>
        [Disposable]
        private TargetListManager _TargetListManager;

        #endregion

        #region TraceLog

        /// <summary>
        /// Shared trace filter for all radar diagnostics; it is static and public, so other code
        /// can write to or configure the same filter.
        /// </summary>
        public static TraceLogFilter _TraceLogFilter = TraceLogFilters.RadarDiagnostics;
        #endregion

        #region Static Constructor and GetInstance

        /// <summary>
        /// This class implements it as a singleton. To guarantee thread
        /// safety the static constructor is used here to create the single
        /// instance.
        /// </summary>
        static NRadarServer()
        {
            // Instantiation State 1 = in progress
            SingletonRegistry.SetInstantiationState(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType, Torrimex.Navsuite.SingletonManagement.InstantiationState.InProgress);

            // NOTE - Where possible it is recommended to keep to a single
            // instantiation statement in a static constructor.
            // It could be better to put this instantiation in the init procedure
            _Instance = new NRadarServer();

            // Instantiation State 2 = completed
            SingletonRegistry.SetInstantiationState(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType, Torrimex.Navsuite.SingletonManagement.InstantiationState.Completed);
        }

        /// <summary>
        /// Returns the single instance of this class.
        /// </summary>
        public static NRadarServer Instance
        {
            // Returns the instance the static constructor created; the runtime runs that
            // constructor once before first use of the type, so no lock is needed here.
            [System.Diagnostics.DebuggerStepThrough]
            get { return _Instance; }
        }
        #endregion

        /// <summary>
        /// Handles when an alarm is raised or cleared.
        /// </summary>
        [EventHandler(typeof(AlarmEventArgs), true)]
        private void DoListenForRadarAlarms(Guid alarmEventID, string alarmID,
            AttributeSetting majorVisualNotification,
            AttributeSetting minorVisualNotification,
            AttributeSetting clearsAfterTimeout, int timeOut,
            Torrimex.Navsuite.Alarm.Common.AlarmLevel alarmLevel,
            Torrimex.Navsuite.Alarm.Common.Audible audible,
            Torrimex.Navsuite.Alarm.Common.State state,
            string message, string[] alarmValues, string alarmUnits,
            AttributeSetting userSettable)
        {
            // Nodes that cannot become master ignore radar alarms entirely, so only candidates
            // send cancel commands to the radar.
            if (!NodeStatusRegister.Instance.IsMasterNodeCandidate)
            {
                return;
            }

            // A cleared alarm needs no radar command; only raised (or other non-cleared) states go
            // on.
            if (state == State.Cleared)
            {
                return;
            }

            // The cases below read alarmValues[0], so a null or empty array skips all of them.
            if (alarmValues != null && alarmValues.Length > 0)
            {
                switch (alarmID)
                {
                    case "Radar.GuardZone1":
                        {
                            if (this._EnableSendingCommandToCancelGZAlarm)
                            {
                                // The first alarm value is compared case-insensitively: "Entered"
                                // gives type 0, any other text such as "Exited" gives type 1.
                                int type = alarmValues[0].ToLower() == "entered" ? 0 : 1;
                                // The first argument is the zero-based zone index and the final 0
                                // disarms the zone, so the radar stops repeating this alarm.
                                _NRControl.SetAlarmStatus(0/*first GZ1*/, type, 0/*Disarmed*/);
                                _TraceLogFilter.WriteLine(TraceLevel.Info, "Command Cancel GZ Alarm has been sent. GzId = 0; Type = " + type);
                            }
                        }break;
                    // Same as the case above but for the second zone, index 1.
                    case "Radar.GuardZone2":
                        {
                            if (this._EnableSendingCommandToCancelGZAlarm)
                            {
                                int type = alarmValues[0].ToLower() == "entered" ? 0 : 1;
                                _NRControl.SetAlarmStatus(1/*second GZ2*/, type, 0/*Disarmed*/);
                                _TraceLogFilter.WriteLine(TraceLevel.Info, "Command Cancel GZ Alarm has been sent. GzId = 1; Type = " + type);
                                
                            }

                        }break;
                    // These three alarms carry the server target id as their first value; a
                    // numeric id cancels that target on the radar, and text that does not parse is
                    // ignored.
                    case "Radar.UnableToAcquireTarget":
                    case "Radar.TargetLost":
                    case "Radar.TargetLostOutOfRange":
                        {
                            int id;
                            if (int.TryParse(alarmValues[0], out id))
                            {
                                _NTControl.CancelTarget(id);
                            }
                        } break;
                }
            }
        }

        /// <summary>
        /// Handle when availability of heading data has changed.
        /// </summary>
        /// <param name="available"></param>
        [EventHandler(typeof(HeadingAvailableEventArgs), true)]
        void HeadingAvailabilityChanged(bool available)
        {
            // Missing heading data raises the alarm and restored heading clears it.
            SetAlarm("Radar.Heading", !available);
        }

        /// <summary>
        /// Handle when availability of heading data has changed.
        /// </summary>
        /// <param name="available"></param>
        [EventHandler(typeof(QualityHeadingAvailableEventArgs), true)]
        void QualityHeadingAvailabilityChanged(bool available)
        {
            // Same pattern as the handler above for the heading quality alarm.
            SetAlarm("Radar.HeadingLost", !available);          
        }

        /// <summary>
        /// Sets the alarm.
        /// </summary>
        /// <param name="id"></param>
        /// <param name="raise"></param>
        private void SetAlarm(string id, bool raise)
        {
            // Only the master raises alarms!
            if (NodeConfigHelper.Instance.IsMaster)
            {
                // On the master the alarm manager is called directly.
                if (raise)
                {
                    AlarmManager.Instance.RaiseAlarm(id);
                }
                else
                {
                    AlarmManager.Instance.ClearAlarm(id);
                }
            }
            else
            {
                // On any other node the raise or clear is wrapped in a command and run through the
                // model server.
                ICommand cmd;
                if (raise)
                {
                    cmd = new RaiseAlarmCmd(id);
                }
                else
                {
                    cmd = new ClearAlarmCmd(id);
                }
                ModelServerFacade.ExecuteCommand(cmd, true);
            }
        }

        private void GZAlarmsRaise(string entered, string gzId)
        {
            // Guard zone alarms are raised only while the radar is transmitting; reports in any
            // other state are dropped.
            if (_State.CurrentState != NerworkRadarStateEnum.Transmit)
            {
                return;
            }

            //1st Gz - gzId = 1 - radarAlarmId = Radar.GuardZone1
            //2nd Gz - gzId = 2 - radarAlarmId = Radar.GuardZone2
            string radarAlarmId = gzId == "1" ? "Radar.GuardZone1" : "Radar.GuardZone2";
            // gzId arrives one-based as text from OnRadarAlarmSetupChangedEvent: "1" maps to
            // Radar.GuardZone1 and every other value to Radar.GuardZone2.
            ICommand cmd;
            // The entered/exited text and the zone number go with the alarm id as its values; the
            // command runs with false as its flag, unlike SetAlarm, which passes true.
            cmd = new RaiseAlarmCmd(radarAlarmId, entered, gzId);
            ModelServerFacade.ExecuteCommand(cmd, false);
        }

        /// <summary>
        /// Body of the SOG/COG thread: on each pass it reads the vessel's speed and course, sends
        /// them to the target control, then waits one interval on _StopSogCog.
        /// </summary>
        private void DoSendSogCogToRadarNetworkModule()
        {
            // Records this thread's id with the thread monitor before the loop starts.
            ThreadMonitor.LogThreadID(Thread.CurrentThread);
            while (!_Disposed)
            {
                try
                {
                    // Checked on every pass; break ends the thread for good, and only a new
                    // StartSogCog starts another.
                    if(!this._SendSogCogToTheRadarNetworkModule)
                    {
                        LogInfo("Sending Sog and Gog to the radar network Module is not enabled in config file.");
                        break;
                    }

                    // If the control object is missing, the thread logs and exits instead of
                    // retrying.
                    if(this._NRControl == null)
                    {
                        LogError("Can`t send SOG and COG to the Radar Network Module: this._NRControl == null");
                        break;
                    }

                    // With no vessel yet, the thread waits one interval and tries again; if the
                    // stop event is set during that wait, the thread ends.
                    Vessel vessel = NavSpace.Vessel;
                    if (vessel == null)
                    {
                        if (_StopSogCog.WaitOne(_SendSogCogToTheRadarNetworkModuleTimeInterval, false))
                        {
                            break;
                        }
                        continue;
                    }
                    // The preferences select the source: 2 means the water-referenced vector, and
                    // any other value means the ground vector.
                    int speedType = AppSettingsHelper.RadarSendSogCogToTheRadarNetworkModuleSpeedTypePreferance;
                    int directionType = AppSettingsHelper.RadarSendSogCogToTheRadarNetworkModuleDirectionTypePreferance;
                    // Without heading from a sensor, a choice of 2 is lowered to 1, so the ground
                    // vector is used and type 1 is reported.
                    if (!vessel.HeadingFromSensor)
                    {
                        if (speedType == 2)
                        {
                            speedType = 1;
                        }

                        if (directionType == 2)
                        {
                            directionType = 1;
                        }
                    }
                    // Speed is sent in tenths of m/s; e.g. 5.14 m/s gives 51.4, which
                    // Convert.ToInt32 rounds to 51.
                    int sog = (speedType != 2 ? Convert.ToInt32(vessel.GroundVector.Speed.InMetersPerSecond * 10) : Convert.ToInt32(vessel.WaterVector.Speed.InMetersPerSecond * 10));
                    // Course is sent in tenths of a degree; e.g. 123.45 degrees gives 1234.5,
                    // which Convert.ToInt32 rounds to the even value 1234.
                    int cog = (directionType != 2 ? Convert.ToInt32(vessel.GroundVector.Course.InDeg * 10) : Convert.ToInt32(vessel.WaterVector.Course.InDeg * 10));

                    if (_NTControl != null)
                    {
                        _NTControl.DoSendCogSog(sog, speedType, cog, directionType);
                    }

                    // Format arguments are sog, cog and directionType, followed by the local time
                    // in slot 3.
                    LogInfo(string.Format("{3}: SOG ={0}, COG = {1}, type = {2}", sog, cog, directionType, DateTime.Now.ToLongTimeString()));

                    // WaitOne returns true only when the stop event is set, which ends the loop; a
                    // timeout returns false and starts the next pass, so the interval is the pause
                    // after each send rather than a fixed period.
                    if (_StopSogCog.WaitOne(_SendSogCogToTheRadarNetworkModuleTimeInterval, false))
                    {
                        break;
                    }
                }
                catch (Exception ex)
                {
                    // An error is logged and followed by one interval's wait; a stop, or an
                    // interrupt during that wait, ends the thread.
                    LogError("Can`t send SOG and COG to the Radar Network Module: " + ex.Message);
                    if (WaitForStop(_StopSogCog, _SendSogCogToTheRadarNetworkModuleTimeInterval))
                    {
                        break;
                    }
                }
            }

        }

        private void LogError(string er)
        {
            _TraceLogFilter.WriteLine(TraceLevel.Error, er);
        }

        private void LogInfo(string info)
        {
            _TraceLogFilter.WriteLine(TraceLevel.Info, info);
        }
        /// <summary>
        /// Body of the watchdog thread: it calls the control's watchdog every 5 s until disposal or
        /// until _StopWatchDog is set.
        /// </summary>
        private void DoWatchDog()
        {
            ThreadMonitor.LogThreadID(Thread.CurrentThread);

            while (!_Disposed)
            {
                try
                {
                    _NRControl.DoWatchDog();

                    // A 5-second wait that returns true as soon as StopWatchDog sets the event,
                    // ending the loop.
                    if (_StopWatchDog.WaitOne(5000, false))
                    {
                        break;
                    }
                }
                catch (ThreadInterruptedException)
                {
                }
                catch (Exception ex)
                {
                    // After any other error the loop waits 5 s before retrying; a stop, or an
                    // interrupt during the wait, ends it.
                    LogError("Radar watch dog error: " + ex.Message);
                    if (WaitForStop(_StopWatchDog, 5000))
                    {
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Waits after a failed pass of a worker loop; true when the loop is to stop: its stop event is set
        /// or the stop interrupts the wait.
        /// </summary>
        private static bool WaitForStop(WaitHandle stop, int millisecondsTimeout)
        {
            try
            {
                return stop.WaitOne(millisecondsTimeout, false);
            }
            catch (ThreadInterruptedException)
            {
                // An interrupt that arrives while waiting is taken as a stop request, because
                // StopWatchDog and StopSogCog interrupt only to end the thread.
                return true;
            }
        }

        private void StartWatchDog()
        {
            _WorkingThread = new Thread(new ThreadStart(DoWatchDog));
            // A foreground thread keeps the process alive while it runs, so StopWatchDog has to
            // run, through HandleMasterOrNetworkUnavailable or Dispose, for the process to exit.
            _WorkingThread.IsBackground = false;
            _WorkingThread.Name = "RadarServerWatchDog";
            _WorkingThread.Start();
            LogInfo("Radar started Watch Dog thread.");
        }

        /// <summary>
        /// Stops in this order: set the event so the loop sees the stop, interrupt to wake a
        /// blocked wait, abort, then Join so that the thread is gone before the field is cleared.
        /// </summary>
        private void StopWatchDog()
        {
            if (_StopWatchDog != null)
            {
                _StopWatchDog.Set();
            }

            if (_WorkingThread != null)
            {
                _WorkingThread.Interrupt();
                _WorkingThread.Abort();
                _WorkingThread.Join();
                _WorkingThread = null;
            }
         
            // Resets the event so a later StartWatchDog's loop waits normally instead of exiting
            // after its first pass.
            _StopWatchDog.Reset();

            LogInfo("Radar stoped Watch Dog thread.");
        }

        private void StartSogCog()
        {
            // When SOG/COG sending is turned off in config, no thread is started.
            if (!this._SendSogCogToTheRadarNetworkModule)
            {
                return;
            }

            _SogCogThread = new Thread(new ThreadStart(DoSendSogCogToRadarNetworkModule));
            // A foreground thread like the watchdog's, so StopSogCog has to end it before the
            // process can exit.
            _SogCogThread.IsBackground = false;
            _SogCogThread.Name = "RadarSogCog";
            _SogCogThread.Start();
            LogInfo("Radar started SOG COG thread.");
            LogInfo("Radar SOG COG thread time interval =" + this._SendSogCogToTheRadarNetworkModuleTimeInterval);
        }

        private void StopSogCog()
        {
            // Mirrors StartSogCog: when sending is disabled no thread was ever started, so there
            // is nothing to stop.
            if (!this._SendSogCogToTheRadarNetworkModule)
            {
                return;
            }
           
            if (_StopSogCog != null)
            {
                _StopSogCog.Set();
            }

            if (_SogCogThread != null)
            {
                _SogCogThread.Interrupt();
                _SogCogThread.Abort();
                _SogCogThread.Join();
                _SogCogThread = null;
            }

            // Resets the event so the next StartSogCog thread does not see a stale stop signal.
            _StopSogCog.Reset();

            LogInfo("Radar stoped SOG COG thread.");
        }

        #region INRServerAvailableCommands Members

        /// <summary>
        /// Like the other plain pass-throughs in this region, this forwards to the control object
        /// and saves nothing; it needs HandleMasterAndNetworkAvailable to have created the controls
        /// first.
        /// </summary>
        public void SetPower(bool on)
        {
            _NRControl.SetPower(on);
        }

        public void SetTransmit(bool on)
        {
            _NRControl.SetTransmit(on);
        }

        /// <summary>
        /// Acquire All Targets
        /// </summary>
        public void AcquireAllTargets()
        {
            try
            {
                // Errors are published to the exception manager and not rethrown, so callers of
                // the target commands never see them.
                _NTControl.QueryAllTargets();
            }
            catch (Exception ex)
            {
                ExceptionManager.Publish(ex);
            }
        }

        /// <summary>
        /// Acquire Target
        /// </summary>
        public bool AquireTarget(int range, int bearing, bool motion, int type)
        {
            try
            {
                // The lock makes the read of NextAvailableNumber and the acquire command run as
                // one step with respect to the other methods that lock _Lock.
                lock (_Lock)
                {
                    _NTControl.AquireTarget(_TargetListManager.NextAvailableNumber, range, bearing, motion, type);
                    // true means only that the command was handed to the control without an
                    // exception, not that the radar has acquired the target; any failure returns
                    // false.
                    return true;
                }
            }
            catch (Exception ex)
            {
                ExceptionManager.Publish(ex);
            }
            return false;
        }

        /// <summary>
        /// Remove All Targets
        /// </summary>
        public void RemoveAllTargets()
        {
            try
            {
                _NTControl.CancelAll();
            }
            catch (Exception ex)
            {
                ExceptionManager.Publish(ex);
            }
        }

        /// <summary>
        /// Remove Target
        /// </summary>
        public void RemoveTarget(int id)
        {
            try
            {
                _NTControl.CancelTarget(id);
            }
            catch (Exception ex)
            {
                ExceptionManager.Publish(ex);
            }
        }

        /// <summary>
        /// Set History Length
        /// </summary>
        /// <param name="sec"></param>
        public void SetHistoryLength(int sec)
        {
            // Not saved here; the stored history length changes only when a display settings
            // packet reports a value that differs from the cached one.
            _NTControl.SetHistoryLength(sec);
        }

        /// <summary>
        /// Set Vector Length
        /// </summary>
        /// <param name="sec"></param>
        public void SetVectorLength(int sec)
        {
            _NTControl.SetVectorLength(sec);
        }

        /// <summary>
        /// Set Danger Zone Distance
        /// </summary>
        /// <param name="distance"></param>
        public void SetDangerZoneDistance(int distance)
        {
            // Not saved here either; OnTrackedTargetAlarmSettingsReceived stores the distance when
            // the radar reports a change.
            _NTControl.SetDangerZoneDistance(distance);
        }

        /// <summary>
        /// Set Danger Zone Time
        /// </summary>
        /// <param name="time"></param>
        public void SetDangerZoneTime(int time)
        {
            _NTControl.SetDangerZoneTime(time);
        }

        /// <summary>
        /// Save GZ Sensitivity
        /// </summary>
        /// <param name="sensitivity">GZ Sensitivity</param>
        private void SaveGZSensitivity(byte sensitivity)
        {
            // Stores the sensitivity as its decimal text under the "GZSensitivity" key.
            UpdateGlobalSettings("GZSensitivity", sensitivity.ToString(), false);
        }

        /// <summary>
        /// Set GZ Sensitivity
        /// </summary>
        /// <param name="sensitivity">GZ Sensitivity</param>
        public void SetGZSensitivity(byte sensitivity)
        {
            // Sends first, then saves; if the send throws, nothing is saved.
            _NRControl.SetGuardZoneSensitivity(sensitivity);
            SaveGZSensitivity(sensitivity);
        }

        /// <summary>
        /// 'saves the config
        /// </summary>
        /// <param name="id"></param>
        /// <param name="on"></param>
        private void SaveGZState(byte id, byte on)
        {
            // A byte of 1 is stored as "true" and any other byte as "false".
            string value = on == 1 ? "true" : "false";
            // The zero-based id becomes the one-based key, e.g. id 0 writes "GZ1On".
            UpdateGlobalSettings("GZ" + (id + 1) + "On", value, false);
            // Announces the change with the one-based zone number and the same text value.
            EventMediatorFacade.Publish(new RadarGuardZoneOnOffChanged(id + 1, value));
        }

        /// <summary>
        /// Set GZ Setup to previously set
        /// </summary>
        /// <param name="id">GZ1 or GZ2</param>
        private void SetGZSetupDefault(byte id)
        {
            // The key prefix uses id exactly as passed, so id 1 reads the "GZ1..." defaults.
            string name = "GZ" + id.ToString();

            // The orientation is stored as an enum name and parsed back to a byte here; Enum.Parse
            // throws on an unknown name, and that throw is outside the try below.
            byte northRel = (byte)((GuardZoneOrientationEnum)(Enum.Parse(typeof(GuardZoneOrientationEnum), _SettingsLoader.GetDefaultValue(name + "Orientation"))));
            int startRange = Convert.ToInt32(_SettingsLoader.GetDefaultValue(name + "StartRange"));
            int endRange = Convert.ToInt32(_SettingsLoader.GetDefaultValue(name + "EndRange"));
            // The stored angles are whole degrees and are sent in tenths, e.g. 45 becomes 450.
            int azimuth = Convert.ToInt32(_SettingsLoader.GetDefaultValue(name + "StartAngle"));
            int width = Convert.ToInt32(_SettingsLoader.GetDefaultValue(name + "EndAngle"));

            // A failure while sending or saving the zone is only written to the default trace, and
            // the zone is still switched on below.
            try
            {
                SetGZSetup(id, northRel,
                     startRange
                     , endRange,
                     Convert.ToInt16(azimuth * 10),
                     Convert.ToInt16(width * 10));
            }
            catch (Exception ex)
            {
                TraceLogFilter.Default.WriteLine(ex.Message);
            }

            // The zone is switched on and saved as on, whatever its earlier on/off setting was.
            SetGZState(id, 1);
        }

        /// <summary>
        /// Set GZ Setup to previously set
        /// </summary>
        /// <param name="id">GZ1 or GZ2</param>
        private void SetGZSetupLastSet(byte id)
        {
            // Same steps as SetGZSetupDefault but reading the last-set values; the prefix again
            // uses id unchanged.
            string name = "GZ" + id.ToString();

            byte northRel = (byte)((GuardZoneOrientationEnum)(Enum.Parse(typeof(GuardZoneOrientationEnum), _SettingsLoader.GetLastSetValue(name + "Orientation"))));
            int startRange = Convert.ToInt32(_SettingsLoader.GetLastSetValue(name + "StartRange"));
            int endRange = Convert.ToInt32(_SettingsLoader.GetLastSetValue(name + "EndRange"));
            int azimuth = Convert.ToInt32(_SettingsLoader.GetLastSetValue(name + "StartAngle"));
            int width = Convert.ToInt32(_SettingsLoader.GetLastSetValue(name + "EndAngle"));

            try
            {
                SetGZSetup(id, northRel,
                     startRange
                     , endRange,
                     Convert.ToInt16(azimuth * 10),
                     Convert.ToInt16(width * 10));
            }
            catch (Exception ex)
            {
                TraceLogFilter.Default.WriteLine(ex.Message);
            }

            SetGZState(id, 1);
        }

        /// <summary>
        /// Set GZ State
        /// </summary>
        /// <param name="id"></param>
        /// <param name="on"></param>
        public void SetGZState(byte id, byte on)
        {
            // Sends the on/off byte, then saves it and publishes the change through SaveGZState.
            _NRControl.SetGuardZoneOn(id, on);
            SaveGZState(id, on);
        }

        private void SaveGZSetup(byte id, byte northRel, int rangeStart, int rangeEnd, short azimuth, short width)
        {
            // Holding the updater lock keeps the six keys of one zone from interleaving with
            // another zone or alarm-type write.
            lock (_SettingsUpdater)
            {
                // The zero-based id becomes the one-based prefix, e.g. 0 gives "GZ1".
                string basename = "GZ" + (id + 1).ToString();
                // The orientation byte is saved as its enum name, the form that SetGZLastSet later
                // parses back.
                string name = ((GuardZoneOrientationEnum)northRel).ToString();
                UpdateGlobalSettings(basename + "Orientation", name, false);
                UpdateGlobalSettings(basename + "StartRange", rangeStart.ToString(), false);
                UpdateGlobalSettings(basename + "EndRange", rangeEnd.ToString(), false);
                // The angles arrive in whole degrees because both callers divide the radar's
                // tenths by 10 first.
                UpdateGlobalSettings(basename + "StartAngle", azimuth.ToString(), false);
                UpdateGlobalSettings(basename + "EndAngle", width.ToString(), false);
                // A width of 360 degrees means a full ring and is saved as "Circle"; any other
                // width is saved as "Sector". For example, 3600 tenths from the radar becomes 360
                // and gives "Circle".
                if (width == 360)
                {
                    UpdateGlobalSettings(basename + "Type", "Circle", false);
                }
                else
                {
                    UpdateGlobalSettings(basename + "Type", "Sector", false);
                }
            }
        }

        /// <summary>
        /// Set GZ Setup
        /// </summary>
        public void SetGZSetup(byte id, byte northRel, int rangeStart, int rangeEnd, short azimuth, short width)
        {
            // The radar gets angles in tenths of a degree, while the store keeps whole degrees;
            // integer division truncates, e.g. 455 is saved as 45.
            _NRControl.SetGuardZone(id, northRel, rangeStart, rangeEnd, azimuth, width);            
            SaveGZSetup(id, northRel, rangeStart, rangeEnd, (short)(azimuth / 10), (short)(width / 10));
        }

        private void SaveGuardZoneAlarm(int id, int type)
        {
            lock (_SettingsUpdater)
            {
                // Same one-based prefix as SaveGZSetup, e.g. id 1 writes "GZ2AlarmType".
                string basename = "GZ" + (id + 1);
                UpdateGlobalSettings(basename + "AlarmType", type.ToString(), false);
            }
        }
       /// <summary>
       /// sets the GZ alarms to enter or exit
       /// </summary>
       /// <param name="id"></param>
       /// <param name="type"></param>
        public void SetGuardZoneAlarm(int id, int type)
        {
            // Sends the enter/exit alarm type, then saves it.
            _NRControl.SetGuardZoneAlarm(id, type);
            SaveGuardZoneAlarm(id, type);
        }

        /// <summary>
        /// Simulates a guard zone alarm
        /// </summary>
        /// <param name="id"></param>
        /// <param name="type"></param>
        public void SimulateGZAlarm(byte id, int type)
        {
            // Only asks the radar to simulate the alarm; nothing is stored.
            _NRControl.SimulateGuardZoneAlarm(id, type);
        }

        /// <summary>
        /// Turns on gain rider mode: it saves the flag, looks up the gain last stored for the
        /// current range, announces the mode and sends that gain with mode 0.
        /// </summary>
        public void SetRangeRiderModeForGain()
        {
            lock (_Lock)
            {
                _RangeRiderModeGain = true;
                UpdateGlobalSettings("RangeRiderGainActive", _RangeRiderModeGain.ToString(), false);

                double range = this._RadarSetup.Range;

                byte setValue;
                // If no value is stored for this range, or the value does not parse, setValue
                // stays 0 and a gain of 0 is sent.
                byte.TryParse(_RangeRiderLoader.GetLastSetValueForRange("Gain", range), out setValue);

                EventMediatorFacade.Publish(new RadarSetRangeRiderForGainEventArgs(true));

                // When the radar reports this gain back, OnRadarSetupChanged files it under the
                // current range and saves the control mode as 8, because the rider flag is now
                // set.
                _NRControl.SetGain(0, setValue);
            }
        }

        /// <summary>
        /// Sea-clutter version of SetRangeRiderModeForGain, using the "STCSea" values stored per
        /// range.
        /// </summary>
        public void SetRangeRiderModeForSea()
        {
            lock (_Lock)
            {
                _RangeRiderModeSea = true;
                UpdateGlobalSettings("RangeRiderSeaActive", _RangeRiderModeSea.ToString(), false);
                
                double range = this._RadarSetup.Range;
                byte setValue;
                byte.TryParse(_RangeRiderLoader.GetLastSetValueForRange("STCSea", range), out setValue);

                EventMediatorFacade.Publish(new RadarSetRangeRiderForSeaEventArgs(true));

                _NRControl.SetSTCSea(0, setValue);
            }
        }

        /// <summary>
        /// Leaves gain rider mode and restores the last manual gain, the "GainManual" value that
        /// OnRadarSetupChanged keeps while the control is manual; it is sent with the mode the
        /// caller gives.
        /// </summary>
        public void ResetRangeRiderModeForGain(byte modeToSet)
        {
            lock (_Lock)
            {
                _RangeRiderModeGain = false;
                UpdateGlobalSettings("RangeRiderGainActive", _RangeRiderModeGain.ToString(), false);

                EventMediatorFacade.Publish(new RadarSetRangeRiderForGainEventArgs(false));

                byte setValue;
                // A missing or unparsable manual value leaves setValue at 0.
                byte.TryParse(_SettingsLoader.GetLastSetValue("GainManual"), out setValue);

                _NRControl.SetGain(modeToSet, setValue);
            }
        }

        /// <summary>
        /// Sea-clutter version of ResetRangeRiderModeForGain, using "STCSeaManual".
        /// </summary>
        public void ResetRangeRiderModeForSea(byte modeToSet)
        {
            lock (_Lock)
            {
                _RangeRiderModeSea = false;
                UpdateGlobalSettings("RangeRiderSeaActive", _RangeRiderModeSea.ToString(), false);

                EventMediatorFacade.Publish(new RadarSetRangeRiderForSeaEventArgs(false));

                byte setValue;
                byte.TryParse(_SettingsLoader.GetLastSetValue("STCSeaManual"), out setValue);

                _NRControl.SetSTCSea(modeToSet, setValue);
            }
        }

        /// <summary>
        /// Sets the gain mode and saves the value to the config
        /// </summary>
        /// <param name="mode"></param>
        /// <param name="_value"></param>
        /// <param name="range"></param>
        public void SetGain(int mode, byte _value, double range)
        {
            lock (_Lock)
                {
                    // Mode 0x08 is rider mode; any other mode while the rider is on turns it off,
                    // saves that and announces the new status.
                    if (mode != 0x08 && _RangeRiderModeGain)    // Manually reset GAIN Mode
                    {
                        _RangeRiderModeGain = false;
                        UpdateGlobalSettings("RangeRiderGainActive", _RangeRiderModeGain.ToString(), false);
                        EventMediatorFacade.Publish(new RadarGainRangeRiderStatusEventArgs(_RangeRiderModeGain));
                    }
                    
                // The mode and value are always saved, whether or not the rider flag changed.
                UpdateGlobalSettings("ControlGain", mode.ToString(), false);
                UpdateGlobalSettings("Gain", _value.ToString(), false);
                // In rider mode the value is also stored against the given range, so the next
                // visit to that range reuses it.
                if (mode == 0x08)
                {
                    _RangeRiderUpdater.Update("Gain", _value.ToString(), range);
                }
                _NRControl.SetGain(mode, _value);
            }
        }

        /// <summary>
        /// Saves and sends the range STC setting; it has no rider handling and takes no lock.
        /// </summary>
        public void SetSTCRange(int mode, byte _value, double range)
        {
            UpdateGlobalSettings("ControlSTCRange", mode.ToString(), false);
            UpdateGlobalSettings("STCRange", _value.ToString(), false);
            _NRControl.SetSTCRange(mode, _value);
        }

        /// <summary>
        /// Same as SetGain but for sea clutter, with its own rider flag and "STCSea" keys.
        /// </summary>
        public void SetSTCSea(int mode, byte _value, double range)
        {
            lock (_Lock)
                {
                    if (mode != 0x08 && _RangeRiderModeSea)  // Manually reset SEA Mode
                    {
                        _RangeRiderModeSea = false;
                        UpdateGlobalSettings("RangeRiderSeaActive", _RangeRiderModeSea.ToString(), false);
                        EventMediatorFacade.Publish(new RadarSeaRangeRiderStatusEventArgs(_RangeRiderModeSea));
                    }

                UpdateGlobalSettings("ControlSTCSea", mode.ToString(), false);
                UpdateGlobalSettings("STCSea", _value.ToString(), false);
                if (mode == 0x08)
                {
                    _RangeRiderUpdater.Update("STCSea", _value.ToString(), range);
                }
                _NRControl.SetSTCSea(mode, _value);
            }
        }

        /// <summary>
        /// Saves and sends rain clutter; no rider mode applies.
        /// </summary>
        public void SetSTCRain(int mode, byte _value, double range)
        {
            UpdateGlobalSettings("ControlSTCRain", mode.ToString(), false);
            UpdateGlobalSettings("STCRain", _value.ToString(), false);
            _NRControl.SetSTCRain(mode, _value);
        }

        public void SetTargetExpansion(byte _value)
        {
            UpdateGlobalSettings("TargetExpansion", _value.ToString(), false);
            _NRControl.SetTargetExpansion(_value);
        }

        public void SetIR(byte _value)
        {
            UpdateGlobalSettings("InterferenceReject", _value.ToString(), false);
            _NRControl.SetInterferenceReject(_value);
        }

        public void SetFTC(byte _value)
        {
            UpdateGlobalSettings("FTC", _value.ToString(), false);
            _NRControl.SetFTC(_value);
        }

        public void SetSuperRain(byte _value)
        {
            UpdateGlobalSettings("SuperRain", _value.ToString(), false);
            // Always sends with 0 as its first argument, while the value passed in is saved as is.
            _NRControl.SetSuperRain(0, _value);
        }

        public void QueryInitialisation()
        {
            // Runs the settings loader against this object again; unlike LoadGlobalSettings it
            // does not recompute _RangeInMby10 first.
            _SettingsLoader.LoadSettings(this);
        }

        public void QueryMode()
        {
            _NRControl.QueryMode();
        }

        public void QueryRangeRiderStatusCommand()
        {
            // Re-publishes both rider flags for anyone asking for the current status.
            EventMediatorFacade.Publish(new RadarGainRangeRiderStatusEventArgs(_RangeRiderModeGain));
            EventMediatorFacade.Publish(new RadarSeaRangeRiderStatusEventArgs(_RangeRiderModeSea));
        }

        public void QuerySetup()
        {
            _NRControl.QuerySetup();
        }

        public void QueryConfiguration()
        {
            _NRControl.QueryConfiguration();
        }

        public void QueryProperties()
        {
            _NRControl.QueryProperties();
        }

        public void QueryDiagnostics()
        {
            _NRControl.QueryDiagnostics();
        }

        public void QueryAllRadar()
        {
            _NRControl.QueryAllRadar();
        }

        public void QueryAlarmSetup()
        {
            _NTControl.QueryAlarmSetup();
        }

        public void QueryDisplaySetup()
        {
            _NTControl.QueryDisplaySetup();
        }

        public void ConfigBoatAntennaHeight(int _value)
        {
            _NRControl.ConfigBoatAntennaHeight(_value);
        }

        public void ConfigBoatCableLength(int _value)
        {
            _NRControl.ConfigBoatCableLength(_value);
        }

        public void ConfigBoatAntennaSubType(int _value)
        {
            _NRControl.ConfigBoatAntennaSubType(_value);
        }

        public void ConfigMBSLevel(byte _value)
        {
            _NRControl.ConfigMBSLevel(_value);
        }

        public void ConfigMBSRange(byte _value)
        {
            _NRControl.ConfigMBSRange(_value);
        }

        public void SetScanerType(byte _value)
        {
            _NRControl.SetScannerType(_value);
        }

        public void SetRotation(bool _value)
        {
            _NRControl.SetRotation(_value);
        }

        public void SetRotationSpeed(byte _value)
        {
            _NRControl.SetRotationSpeed(_value);
        }

        public void SetZeroBearingOffset(int _value)
        {
            _NRControl.SetZeroBearingOffset(_value);
        }

        public void SetZeroRangeOffset(int _value)
        {
            _NRControl.SetZeroRangeOffset(_value);
        }

        public void SetParkPosition(int _value)
        {
            _NRControl.SetParkPosition(_value);
        }

        public void SetTimedTransmitOn(byte on)
        {
            _NRControl.SetTimedTransmitOn(on);
        }

        public void SetSectorTransmitOn(long sectorStopId, byte on)
        {
            _NRControl.SetSectorTransmitOn(sectorStopId, on);
        }

        public void SetSectorTransmit(long sectorStopId, byte on, short startBearingInDeg, short stopBearingInDeg)
        {
            _NRControl.SetSectorTransmit(sectorStopId, on, startBearingInDeg, stopBearingInDeg);
        }

        public void SetTimedTransmit(byte transmitInSec, byte standbyInSec)
        {
            _NRControl.SetTimedTransmit(transmitInSec, standbyInSec);
        }

        /// <summary>
        /// Sends the installation values from global properties; the first failure stops the
        /// remaining steps and is logged as one error.
        /// </summary>
        private void SetInstallationDefaultSettings()
        {
            try
            {
                GlobalProperties globalProperties = GlobalProperties.Instance;

                // The antenna height is sent in millimetres, e.g. 12.5 m becomes 12500.
                ConfigBoatAntennaHeight(Convert.ToInt32(globalProperties.RadarAntennaHeight.InMeters * 1000));
                _TraceLogFilter.WriteLine(TraceLevel.Info, "ConfigBoatAntennaHeight. RadarAntennaHeight.InMeters = " + globalProperties.RadarAntennaHeight.InMeters);

                SetZeroBearingOffset(globalProperties.RadarZeroAzimuth);
                _TraceLogFilter.WriteLine(TraceLevel.Info, "SetZeroBearingOffset. RadarZeroAzimuth = " + globalProperties.RadarZeroAzimuth);

                // The parking angle is sent in tenths of a degree, e.g. 90 becomes 900.
                SetParkPosition(Convert.ToInt32(globalProperties.RadarOpenArrayParkingAngle.InDeg * 10));
                _TraceLogFilter.WriteLine(TraceLevel.Info, "SetParkPosition. RadarOpenArrayParkingAngle.InDeg * 10 = " + globalProperties.RadarOpenArrayParkingAngle.InDeg * 10);

                SetZeroRangeOffset(globalProperties.RadarRangeOffset);
                _TraceLogFilter.WriteLine(TraceLevel.Info, "SetZeroRangeOffset. RadarRangeOffset = " + globalProperties.RadarRangeOffset);
            }
            catch (Exception ex)
            {
                _TraceLogFilter.WriteLine(TraceLevel.Error, string.Format("Installation settings error: {0}", ex.Message));
            }
        }

        private void StartWatchServer()
        {
            // A missing key converts to 0.
            _RadarSendTimeOutInSeconds = Convert.ToInt32(System.Configuration.ConfigurationManager.AppSettings["RadarWatchDogFromServerTimeOutInSeconds"]);
            // Starts the silence count from now, so a restart does not time out on an old stamp.
            _LastServerNotification = DateTime.Now;

            // The timer is created only when none exists; StopWatchServer clears the field so that
            // the next start builds a new timer.
            if (_WatchServer == null)
            {
                _WatchServer = new System.Timers.Timer();
                _WatchServer.Interval = 5000;
                _WatchServer.Elapsed += new System.Timers.ElapsedEventHandler(_WatchServer_Elapsed);
                _WatchServer.Start();
            }
        }

        private void _WatchServer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            // StopWatchServer clears the field, and a tick already queued can still arrive after
            // that.
            if (_WatchServer == null)
            {
                return;
            }

            // Nothing is checked until the radar has left the not-initialised state.
            if (_State.CurrentState == NerworkRadarStateEnum.NotInitialized)
            {
                return;
            }

            // Elapsed runs on pool threads and ticks can overlap, so the check and the reset of
            // the stamp run under this lock.
            lock (_WatchServer)
            {
                DateTime now = DateTime.Now;
                TimeSpan timespan = now - _LastServerNotification;
                // E.g. with a 10 s timeout and the last mode packet 12 s ago, the radar is moved
                // to Unknown and the stamp is reset, so the next forced change can come no sooner
                // than 10 s later.
                if (timespan.TotalSeconds > _RadarSendTimeOutInSeconds)
                {
                    _LastServerNotification = now;
                    _State.StateChanged(ref _State, NerworkRadarStateEnum.Unknown);
                }
            }
        }

        private void StopWatchServer()
        {
            if (_Disposed)
            {
                return;
            }
            if (_WatchServer == null)
            {
                return;
            }
            
            // A new delegate for the same method and target compares equal, so this removes the
            // handler that StartWatchServer added.
            _WatchServer.Elapsed -= new System.Timers.ElapsedEventHandler(_WatchServer_Elapsed);
            _WatchServer.Stop();
            _WatchServer = null;

        }

        private void StartRefreshTargetsData()
        {
            // Resets the four-second wait at each start, including a restart of an existing timer.
            _RefreshTargetsTime = DateTime.UtcNow;

            if (_TargetsRefreshTimer == null)
            {
                _TargetsRefreshTimer = new System.Timers.Timer();
                _TargetsRefreshTimer.Interval = 5000;
                _TargetsRefreshTimer.Elapsed += new System.Timers.ElapsedEventHandler(_TargetsRefreshTimer_Elapsed);
                _TargetsRefreshTimer.Start();
            }
            else
            {
                // An existing timer (stopped by its own first refresh) is restarted without adding
                // a second handler.
                _TargetsRefreshTimer.Start();
            }
        }

        /// <summary>
        /// Set once targets have been refreshed in the current availability session;
        /// HandleMasterOrNetworkUnavailable clears it so the next session refreshes again.
        /// </summary>
        private bool _TargetsDataRefreshed;
        private void _TargetsRefreshTimer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            try
            {
                if (_Disposed)
                {
                    return;
                }

                if (_TargetsRefreshTimer == null)
                {
                    return;
                }

                if (_State.CurrentState == NerworkRadarStateEnum.NotInitialized)
                {
                    return;
                }

                if (_TargetsDataRefreshed) // already refreshed during this App session: so just stop refresher
                {
                    return;
                }

                DateTime now = DateTime.UtcNow;
                TimeSpan timespan = now - _RefreshTargetsTime;

                // The timer ticks every 5 s, so the first tick normally passes this check; it
                // matters only after a restart close to a tick.
                if (timespan.TotalSeconds < 4)  // It expected that Radar will switch from NotInitialized to another state (mean data packet received) within 4 seconds after server start.
                {
                    return;
                }

                // Stops the timer, marks the refresh done, reloads the target data and tells
                // listeners to refresh their targets.
                lock (_TargetsRefreshTimer)
                {
                    _TargetsRefreshTimer.Stop();
                    _TargetsDataRefreshed = true;
                    TargetsUpdater.Instance.RefreshData();

                    EventMediatorFacade.Publish(new RadarRefreshTargetsEventArgs());
                }
            }
            catch
            {
            }
        }

        private void StopRefreshTargetsData()
        {
            if (_TargetsRefreshTimer == null)
            {
                return;
            }
            _TargetsRefreshTimer.Elapsed -= new System.Timers.ElapsedEventHandler(_TargetsRefreshTimer_Elapsed);
            _TargetsRefreshTimer.Stop();
            _TargetsRefreshTimer = null;
        }

        #endregion

        #region Event Handlers

        private void OnSpokeReceived(object sender, byte[] e)
        {
            // Spokes are ignored until the radar is initialised and transmitting.
            if (_State.InitialisationRequired)
            {
                return;
            }

            if (_State.CurrentState != NerworkRadarStateEnum.Transmit)
            {
                return;
            }

            if (e != null)
            {
                // Writes a trace line for every spoke packet when info tracing is on.
                _TraceLogFilter.WriteLine(TraceLevel.Info, "Spoke Packet Length " + e.Length);
                RadarLogger.Instance.LogSpokesData(e);
                _RadarLogDataManager.SetRadarSpokeData(e);
            }
        }

        /// <summary>
        /// Called when any radar state packet arrives.
        /// </summary>
        private void OnRadarStateReceived(object sender, byte[] e)
        {
            RadarLogger.Instance.LogRadarStateData(e);
        }

        /// <summary>
        /// Called when radar mode data arrives.
        /// </summary>
        private void OnRadarModeChanged(object sender, byte[] e)
        {
            // Every mode packet, even an empty one, refreshes the stamp that keeps the server
            // watch from forcing the Unknown state.
            _LastServerNotification = DateTime.Now;

            if (e != null && e.Length > 0)
            {
                _ScannerSettings = StructConvertor.BytesToScannerSettings(e);
                _TraceLogFilter.WriteLine(TraceLevel.Info, "Radar Mode Data Received, length " + e.Length + ", state " + _ScannerSettings.State.ToString());

                // Only a state that differs from the current one is saved and applied; the
                // reported byte is cast straight to the state enum.
                if ((byte)_State.CurrentState != _ScannerSettings.State)
                {
                    UpdateGlobalSettings("State", _ScannerSettings.State.ToString(), false);
                    _State.StateChanged(ref _State, (NerworkRadarStateEnum)_ScannerSettings.State);
                }
            }
        }

        /// <summary>
        /// Called when radar setup data arrives.
        /// </summary>
        private void OnRadarSetupChanged(object sender, byte[] e)
        {
            // Setup packets are ignored until initialisation is done.
            if (_State.InitialisationRequired)
            {
                return;
            }

            if (e != null && e.Length > 0)
            {
                // Keeps the previous setup so that each field can be compared, and only changed
                // fields are written to the settings store.
                RadarSetup prevSetup = _RadarSetup;
                _RadarSetup = StructConvertor.BytesToRadarSetup(e);
                _RadarLogDataManager.SetRadarSetupData(e);
                _TraceLogFilter.WriteLine(TraceLevel.Info, "Radar Setup Data Received, length " + e.Length);

                // The range is in metres times ten.
                int range = _RadarSetup.Range;
                if (_DoRangeCheck)
                {
                    // E.g. a reported 18500 is looked up as 1850 m; if the matched range times ten
                    // differs, the matched range is sent to the radar and the rest of this packet
                    // is skipped. _RadarSetup was already replaced, so the next packet is compared
                    // against this one.
                    int requiredRangeInMby10 = Convert.ToInt32(RangeInfo.GetMatchRangeInM(range/10) * 10);
                    if (range != requiredRangeInMby10)
                    {
                        _TraceLogFilter.WriteLine(TraceLevel.Error, "Input range from server: {0}.{1}Range acquired = {2}", range, Environment.NewLine, requiredRangeInMby10);
                        this._NRControl.SetRange(requiredRangeInMby10);
                        return;
                    }
                }

                // On a range change the new range is saved, and each active rider re-sends the
                // value stored for the new range with mode 0.
                if (prevSetup.Range != _RadarSetup.Range)
                {
                    UpdateGlobalSettings("Range", _RadarSetup.Range.ToString(), false);
                    if (_RangeRiderModeGain)
                    {
                        byte gain;
                        byte.TryParse(_RangeRiderLoader.GetLastSetValueForRange("Gain", range), out gain);
                        _NRControl.SetGain(0, gain);
                    }

                    if (_RangeRiderModeSea)
                    {
                        byte stcSea;
                        byte.TryParse(_RangeRiderLoader.GetLastSetValueForRange("STCSea", range), out stcSea);
                        _NRControl.SetSTCSea(0, stcSea);
                    }
                }

                if (prevSetup.ControlGain != _RadarSetup.ControlGain)
                {
                    // While the gain rider is on, the saved control mode is 8 whatever the radar
                    // reports, matching the mode that SetGain uses for the rider.
                    int mode = _RangeRiderModeGain ? 8 : _RadarSetup.ControlGain;

                    UpdateGlobalSettings("ControlGain", mode.ToString(), false);
                }

                if (prevSetup.Gain != _RadarSetup.Gain)
                {
                    UpdateGlobalSettings("Gain", _RadarSetup.Gain.ToString(), false);

                    // A gain change is filed under the current range in rider mode, or saved as
                    // the manual gain when the control is manual (0), which is the value
                    // ResetRangeRiderModeForGain restores.
                    if (_RangeRiderModeGain)
                    {
                        _RangeRiderUpdater.Update("Gain", _RadarSetup.Gain.ToString(), range);
                    }
                    else if (_RadarSetup.ControlGain == 0) // manual
                    {
                        UpdateGlobalSettings("GainManual", _RadarSetup.Gain.ToString(), false);
                    }
                }

                if (prevSetup.ControlSTCSea != _RadarSetup.ControlSTCSea)
                {
                    // Same rule for sea clutter: 8 is saved while the sea rider is on.
                    int mode = _RangeRiderModeSea ? 8 : _RadarSetup.ControlSTCSea;

                    UpdateGlobalSettings("ControlSTCSea", mode.ToString(), false);
                }

                if (prevSetup.STCSea != _RadarSetup.STCSea)
                {
                    UpdateGlobalSettings("STCSea", _RadarSetup.STCSea.ToString(), false);

                    // Same split for the sea value: per range while the rider is on,
                    // "STCSeaManual" when the control is manual.
                    if (_RangeRiderModeSea)
                    {
                        _RangeRiderUpdater.Update("STCSea", _RadarSetup.STCSea.ToString(), range);
                    }
                    else if (_RadarSetup.ControlSTCSea == 0)  // manual
                    {
                        UpdateGlobalSettings("STCSeaManual", _RadarSetup.STCSea.ToString(), false);
                    }
                }

                if (prevSetup.ControlSTCRain != _RadarSetup.ControlSTCRain)
                {
                    UpdateGlobalSettings("ControlSTCRain", _RadarSetup.ControlSTCRain.ToString(), false);
                }

                if (prevSetup.STCRain != _RadarSetup.STCRain)
                {
                    UpdateGlobalSettings("STCRain", _RadarSetup.STCRain.ToString(), false);
                }

                if (prevSetup.InterferenceReject != _RadarSetup.InterferenceReject)
                {
                    UpdateGlobalSettings("InterferenceReject", _RadarSetup.InterferenceReject.ToString(), false);
                }

                if (prevSetup.TargetExpansion != _RadarSetup.TargetExpansion)
                {
                    UpdateGlobalSettings("TargetExpansion", _RadarSetup.TargetExpansion.ToString(), false);
                }

                // Any change in the first zone's geometry re-saves all of its keys, with the
                // angles converted from tenths to whole degrees; index 0 writes the "GZ1" keys.
                if (prevSetup.GZ1.Azimuth != _RadarSetup.GZ1.Azimuth ||
                    prevSetup.GZ1.NorthRel != _RadarSetup.GZ1.NorthRel ||
                    prevSetup.GZ1.RangeEnd != _RadarSetup.GZ1.RangeEnd ||
                    prevSetup.GZ1.RangeStart != _RadarSetup.GZ1.RangeStart ||
                    prevSetup.GZ1.Width != _RadarSetup.GZ1.Width)
                {
                    SaveGZSetup(0, (byte)_RadarSetup.GZ1.NorthRel, _RadarSetup.GZ1.RangeStart, _RadarSetup.GZ1.RangeEnd, (short)(_RadarSetup.GZ1.Azimuth / 10), (short)(_RadarSetup.GZ1.Width / 10));
                }
                // The same for the second zone, which writes the "GZ2" keys.
                if (prevSetup.GZ2.Azimuth != _RadarSetup.GZ2.Azimuth ||
                    prevSetup.GZ2.NorthRel != _RadarSetup.GZ2.NorthRel ||
                    prevSetup.GZ2.RangeEnd != _RadarSetup.GZ2.RangeEnd ||
                    prevSetup.GZ2.RangeStart != _RadarSetup.GZ2.RangeStart ||
                    prevSetup.GZ2.Width != _RadarSetup.GZ2.Width)
                {
                    SaveGZSetup(1, (byte)_RadarSetup.GZ2.NorthRel, _RadarSetup.GZ2.RangeStart, _RadarSetup.GZ2.RangeEnd, (short)(_RadarSetup.GZ2.Azimuth / 10), (short)(_RadarSetup.GZ2.Width / 10));
                }

                // On/off changes go through SaveGZState, which also publishes the change.
                if (prevSetup.GZ1On != _RadarSetup.GZ1On)
                {
                    SaveGZState(0, _RadarSetup.GZ1On);
                }
                if (prevSetup.GZ2On != _RadarSetup.GZ2On)
                {
                    SaveGZState(1, _RadarSetup.GZ2On);
                }

                if (prevSetup.GZSensitivity != _RadarSetup.GZSensitivity)
                {
                    SaveGZSensitivity(_RadarSetup.GZSensitivity);
                }
            }
            else
            {
                // Reached for a null or empty packet; nothing is changed.
                _TraceLogFilter.WriteLine(TraceLevel.Error, "RadarSetupStructure: Invalid format");
            }
        }

        /// <summary>
        /// Called when radar properties data arrives.
        /// </summary>
        private void OnRadarPropertiesChanged(object sender, byte[] e)
        {
            if (e != null && e.Length > 0)
            {
                _RadarProperties = StructConvertor.BytesToRadarProperties(e);
                _TraceLogFilter.WriteLine(TraceLevel.Info, "Radar Properties Data Received, length " + e.Length);
            }
            else
            {
                _TraceLogFilter.WriteLine(TraceLevel.Error, "RadarPropertiesStructure :Invalid format");
            }
        }

        /// <summary>
        /// Called when radar diagnostics data arrives.
        /// </summary>
        private void OnDiagnosticsChangedEvent(object sender, byte[] e)
        {
            if (e != null)
            {
                // Unlike the other handlers, diagnostics must be exactly the struct size; any
                // other length is logged and dropped.
                if (e.Length != StructConvertor.RADAR_DIAGNOSTICS_STRUCT_SIZE)
                {
                    _TraceLogFilter.WriteLine(TraceLevel.Error, "Not correct length of Radar Diagnostics Data, length = {0}; expected length = {1}", e.Length, StructConvertor.RADAR_DIAGNOSTICS_STRUCT_SIZE);
                    return;
                }
                _Diagnostics = StructConvertor.BytesToRadarDiagnostics(e);

                // The three trace lines are built only when info or verbose tracing is on.
                if (_TraceLogFilter.TraceSwitch.TraceInfo || _TraceLogFilter.TraceSwitch.TraceVerbose)
                {
                    _TraceLogFilter.WriteLine(TraceLevel.Info, "Radar Diagnostics Data Received, length =" + e.Length);
                    _TraceLogFilter.WriteLine(TraceLevel.Info, "Diagnostics::GZActive " + _Diagnostics.GZActive);
                    _TraceLogFilter.WriteLine(TraceLevel.Info, "Diagnostics::TTActive " + _Diagnostics.TTActive);
                }
            }
            else
            {
                _TraceLogFilter.WriteLine(TraceLevel.Error, "RadraDiagnostics: Invalid format");
            }
        }

        /// <summary>
        /// Called when radar alarm setup data arrives.
        /// </summary>
        private void OnRadarAlarmSetupChangedEvent(object sender, byte[] e)
        {
            if (e != null && e.Length > 0)
            {
                _RadarAlarmSetup = StructConvertor.BytesToRadarAlarmSetup(e);

                // Only alarm state 1 raises a guard zone alarm; any other state is ignored here
                // and clears nothing.
                if (_RadarAlarmSetup.AlarmState != 1)
                {
                    return;
                }

                // Alarm type 0 is reported as "Entered" and any other value as "Exited".
                string alarmType = _RadarAlarmSetup.AlarmType == 0 ? "Entered" : "Exited";

                if (_TraceLogFilter.TraceSwitch.TraceInfo)
                {
                    _TraceLogFilter.WriteLine("Radar Alarm Setup Data Received, length {0}{1}Alarm State = {2}{3}Alarm Type = {4}",
                        e.Length, Environment.NewLine, _RadarAlarmSetup.AlarmState, Environment.NewLine, alarmType);
                }

                byte gzId = _RadarAlarmSetup.GuardZoneID;
                // The radar's zero-based zone id is made one-based for GZAlarmsRaise, e.g. 0
                // becomes "1", which gives Radar.GuardZone1.
                GZAlarmsRaise(alarmType, (gzId + 1).ToString());
            }
            else
            {
                _TraceLogFilter.WriteLine(TraceLevel.Error, "RadarAlarmSetupStructure: Invalid format");
            }
        }

        /// <summary>
        /// Called when radar configuration data arrives.
        /// </summary>
        private void OnRadarConfigChangedEvent(object sender, byte[] e)
        {
            if (e != null && e.Length > 0)
            {
                _RadarConfiguration = StructConvertor.BytesToRadarConfiguration(e);
                _RadarLogDataManager.SetRadarConfigData(e);
                _TraceLogFilter.WriteLine(TraceLevel.Info, "Radar Configuration Data Received, length " + e.Length);
            }
            else
            {
                _TraceLogFilter.WriteLine(TraceLevel.Error, "RadarConfigurationStructure: Invalid format");
            }
        }

        /// <summary>
        /// Decodes one tracked-target record, then either raises the too-many-targets alarm,
        /// updates the target or deletes it.
        /// </summary>
        private void UpdateTarget(byte[] data)
        {
            TrackedTarget trackedTarget = StructConvertor.BytesToTrackedTarget(data);
            _TraceLogFilter.WriteLine(TraceLevel.Info, "Radar Target Update Data Received, length " + data.Length);

            // When the record reports too many targets, the alarm is raised and the record is not
            // applied as a target.
            if ((TargetEnum)trackedTarget.StatusType == TargetEnum.MaxTargetsExceeded)
            {
                SetAlarm("Radar.TooManyTargets", true);
                return;
            }

            // Valid 1 updates the target; any other value deletes it by server id and clears that
            // target's alarms.
            if (trackedTarget.Valid == 1)
            {
                TargetsUpdater.Instance.UpdateTarget(trackedTarget);
            }
            else
            {
                TargetsUpdater.Instance.DeleteTarget(trackedTarget.ServerTargetId);
                // Target is lost due auto tracking lost, so corespondet alarms should be deleted
				string id = trackedTarget.ServerTargetId.ToString();
                // The master clears the alarms directly; any other node sends a clear command
                // through the model server.
                if (NodeConfigHelper.Instance.IsMaster)
                {
                    AlarmManager.Instance.ClearRadarTargetAlarms(id);
                }
                else
                {
                    ICommand cmd = new ClearRadarTargetAlarmsCmd(id);
                    ModelServerFacade.ExecuteCommand(cmd, true);
                }
            }
        }


        /// <summary>
        /// Called when tracked target data arrives.
        /// </summary>
        private void OnTrackedTargetsReceived(object sender, byte[] e)
        {
            try
            {
                if (_State.InitialisationRequired)
                {
                    return;
                }

                if (_State.CurrentState != NerworkRadarStateEnum.Transmit)
                {
                    return;
                }

                if (e != null && e.Length > 0)
                {
                    RadarLogger.Instance.LogTargetData(e);
                    // A packet holds whole records only: with a record size of S, a length of 3S
                    // gives three records, while 3S+1 throws before any record is applied and is
                    // logged by the catch below.
                    if (e.Length % StructConvertor.TRACKED_TARGET_STRUCT_SIZE != 0)
                    {
                        throw new ArgumentException("Tracked Target Packet length is not valid.");
                    }

                    int n = e.Length / StructConvertor.TRACKED_TARGET_STRUCT_SIZE;
                    // One buffer is reused for every record; UpdateTarget is called on each copy
                    // before the next BlockCopy overwrites it.
                    byte[] buffer = new byte[StructConvertor.TRACKED_TARGET_STRUCT_SIZE];

                    for (int i = 0; i < n; i++)
                    {
                        System.Buffer.BlockCopy(e, i * StructConvertor.TRACKED_TARGET_STRUCT_SIZE, buffer, 0, StructConvertor.TRACKED_TARGET_STRUCT_SIZE);
                        UpdateTarget(buffer);
                    }
                }
            }
            catch (Exception ex)
            {
                _TraceLogFilter.WriteLine(TraceLevel.Error, "OnTrackedTargetsReceivedError: " + ex.Message);
            }
        }

        private void OnTrackedTargetAlarmSettingsReceived(object sender, byte[] e)
        {
            try
            {
                if (e != null && e.Length > 0)
                {
                    _TraceLogFilter.WriteLine(TraceLevel.Info, "Radar TargetAlarmSettings Data Received, length " + e.Length);
                    RadarLogger.Instance.LogTargetAlarmData(e);
                    TargetAlarmSettings data = StructConvertor.BytesToTargetAlarmSettings(e);

                    // Only a changed field is copied into the cache and saved; the time and the
                    // distance are stored under separate keys.
                    if (data.DangerZoneInSec != this._TargetAlarmSettings.DangerZoneInSec)
                    {
                        this._TargetAlarmSettings.DangerZoneInSec = data.DangerZoneInSec;
                        this._SettingsUpdater.Update("DangerZoneTimeInSec", this._TargetAlarmSettings.DangerZoneInSec.ToString(), false);
                    }
                    if (data.DangerZoneInM != this._TargetAlarmSettings.DangerZoneInM)
                    {
                        this._TargetAlarmSettings.DangerZoneInM = data.DangerZoneInM;
                        this._SettingsUpdater.Update("DangerZoneDistanceInMetres", this._TargetAlarmSettings.DangerZoneInM.ToString(), false);
                    }
                }
            }
            catch (Exception ex)
            {
                _TraceLogFilter.WriteLine(TraceLevel.Error, "OnTrackedTargetAlarmSettingsReceivedError: " + ex);
            }
        }

        private void OnTrackedTargetDisplaySettingsReceived(object sender, byte[] e)
        {
            try
            {
                if (e != null && e.Length > 0)
                {
                    TargetDisplaySettings targetDisplaySettings = StructConvertor.BytesToTargetDisplaySettings(e);
                    _TraceLogFilter.WriteLine(TraceLevel.Info, "Radar TargetDisplaySettings Data Received, length " + e.Length);
                    RadarLogger.Instance.LogTargetStateData(e);
                    // Same rule for the display settings: a changed history or vector length is
                    // cached, then saved.
                    if (this._TargetDisplaySettings.HistoryLength != targetDisplaySettings.HistoryLength)
                    {
                        this._TargetDisplaySettings.HistoryLength = targetDisplaySettings.HistoryLength;
                        this._SettingsUpdater.Update("HistoryLengthInSec", this._TargetDisplaySettings.HistoryLength.ToString(), false);
                    }
                    if (this._TargetDisplaySettings.VectorLength != targetDisplaySettings.VectorLength)
                    {
                        this._TargetDisplaySettings.VectorLength = targetDisplaySettings.VectorLength;
                        this._SettingsUpdater.Update("VectorLengthInSec", this._TargetDisplaySettings.VectorLength.ToString(), false);
                    }
                }
            }
            catch (Exception ex)
            {
                _TraceLogFilter.WriteLine(TraceLevel.Error, "OnTrackedTargetDisplaySettingsReceived: " + ex);
            }
        }
        #endregion

        #region Private Methods

        /// <summary>
        /// Called by the Radar Power Button Action Configuration
        /// </summary>
        /// <param name="powerOn"></param>
        public void PowerOnActionCommand(int powerOn)
        {
            // Converts the flag to a byte, so values outside 0 to 255 throw, and saves it as
            // "State" with the defaultToSet flag true.
            UpdateGlobalSettings("State", Convert.ToByte(powerOn).ToString(), true);
        }

        /// <summary>
        /// Starts or stops writing the radar log data of each spoke to the trace.
        /// </summary>
        public void WriteRadarLogData(bool enable)
        {
            if (enable)
            {
                // Turns the per-spoke trace output of the log data manager on or off.
                _RadarLogDataManager.StartLogging();
            }
            else
            {
                _RadarLogDataManager.StopLogging();
            }
        }
        
        #endregion

        #region Private Properties

        /// <summary>
        /// Whether the Radar Server is currently available
        /// </summary>
        public bool RadarServerAvailable
        {
            get
            {
                // True from a completed HandleMasterAndNetworkAvailable on the master until
                // HandleMasterOrNetworkUnavailable.
                return _RadarServerAvailable;
            }
        }

        /// <summary>
        /// Whether bearings are in magnetic mode
        /// </summary>
        public bool IsBearingInMagMode
        {
            get
            {
                return _IsInMagBearingMode;
            }
        }

        /// <summary>
        /// Is the Radar Server Software Running
        /// </summary>
        private bool _RadarServerAvailable;

        /// <summary>
        /// Receives events relating to bearing mode changes.
        /// </summary>
        /// <param name="isMagnetic"></param>
        [EventHandler(typeof(RadarBearingModeEventArgs))]
        private void RadarBearingModeChanged(bool isMagnetic)
        {
            // The mode is only stored here and read back through IsBearingInMagMode.
            _IsInMagBearingMode = isMagnetic;
        }

        /// <summary>
        /// call from external Gui to return the value of internal Radar server running flag
        /// </summary>
        [EventHandler(typeof(RequestRadarServerAvailableEventArgs))]
        private void HandleRequestRadarServerAvailable()
        {
            // Answers the request with the current flag; the same event is also published when
            // availability changes.
            EventMediatorFacade.Publish(new RadarServerAvailableEventArgs(_RadarServerAvailable));
        }

        #endregion

#region Simulate Mode

        /// <summary>
        /// Adjust the simulate mode
        /// </summary>
        /// <param name="newSimulateMode"></param>
        [EventHandler(typeof(SimulateModeChangedEventArgs))]
        private void OnSimulateModeChanged(SimulateModeEnum newSimulateMode)
        {
            if (_Disposed)
            {
                return;
            }

            // Repeating the current mode does nothing.
            if (_SimulateMode == newSimulateMode)
            {
                return;
            }

            // Only a master with a network applies the change; otherwise the mode is not recorded,
            // so a later event with the same mode is tried again.
            if (NetworkInterface.GetIsNetworkAvailable()
                && NodeConfigHelper.Instance.IsMaster)
            {
                _SimulateMode = newSimulateMode;

                // reinstantiate anything relying just on simulate mode
                if (_NRControl != null)
                {
                    // The controls are re-initialised, and each receiver is stopped,
                    // re-initialised and made to listen again; before the first availability the
                    // fields are null and only the mode is recorded.
                    _NRControl.Initialize();
                }

                if (_NTControl != null)
                {
                    _NTControl.Initialize();
                }
                
                if (_NRState != null)
                {
                    _NRState.Stop();
                    _NRState.Initialize();
                    _NRState.Listen();
                }
                
                if (_NTState != null)
                {
                    _NTState.Stop();
                    _NTState.Initialize();
                    _NTState.Listen();
                }
                
                if (_NTReceiver != null)
                {
                    _NTReceiver.Stop();
                    _NTReceiver.Initialize();
                    _NTReceiver.Listen();
                }

                if (_NSpokeReceiver != null)
                {
                    _NSpokeReceiver.Stop();
                    _NSpokeReceiver.Initialize();
                    _NSpokeReceiver.Listen();
                }              
            }
        }

        #endregion

        #region Settings Loader Properties

        /// <summary>
        /// Write-only property tagged for the settings loader under the "Range" last-set key; it
        /// ignores the incoming value and sends _RangeInMby10 instead.
        /// </summary>
        [System.Reflection.Obfuscation(Feature = "renaming")]
        [SettingsLoader("Range", ConfigValueEnum.LastSet)]
        private string Range
        {
            set
            {
                try
                {
                    _NRControl.SetRange(_RangeInMby10);
                }
                catch (Exception ex)
                {
                    // Each loader setter logs its own error and does not rethrow.
                    _TraceLogFilter.WriteLine(TraceLevel.Error, string.Format("RadarSettingsLoading error: {0}", ex.Message));
                }
            }
        }

        [SettingsLoader("ControlGain", ConfigValueEnum.LastSet)]
        [System.Reflection.Obfuscation(Feature = "renaming")]
        private string ControlGain
        {
            set
            {
                try
                {
                    // The loaded value gives the mode; the gain is the last-set "Gain", or the
                    // default when that is empty. Convert.ToByte throws for values over 255, and
                    // that error is logged.
                    int mode = Convert.ToInt32(value);
                    string lastSet = _SettingsLoader.GetLastSetValue("Gain");
                    byte gain = Convert.ToByte(string.IsNullOrEmpty(lastSet) ? _SettingsLoader.GetDefaultValue("Gain") : lastSet);
                    _NRControl.SetGain(mode, gain);
                }
                catch (Exception ex)
                {
                    _TraceLogFilter.WriteLine(TraceLevel.Error, string.Format("RadarSettingsLoading error: {0}", ex.Message));
                }
            }
        }

        [SettingsLoader("ControlSTCSea", ConfigValueEnum.LastSet)]
        [System.Reflection.Obfuscation(Feature = "renaming")]
        private string ControlSTCSea
        {
            set
            {
                try
                {
                    // Same pattern for sea clutter: the last-set "STCSea" is used, or the default
                    // when it is empty.
                    byte stcSea = 0;
                    int mode = Convert.ToInt32(value);
                    string lastSet = _SettingsLoader.GetLastSetValue("STCSea");
                    if (!string.IsNullOrEmpty(lastSet))
                    {
                        stcSea = Convert.ToByte(lastSet);
                    }
                    else
                    {
                        stcSea = Convert.ToByte(_SettingsLoader.GetDefaultValue("STCSea"));
                    }
                    _NRControl.SetSTCSea(mode, stcSea);
                }
                catch (Exception ex)
                {
                    _TraceLogFilter.WriteLine(TraceLevel.Error, string.Format("RadarSettingsLoading error: {0}", ex.Message));
                }
            }
        }

        [SettingsLoader("ControlSTCRain", ConfigValueEnum.LastSet)]
        [System.Reflection.Obfuscation(Feature = "renaming")]
        private string ControlSTCRain
        {
            set
            {
                try
                {
                    // Same pattern for rain clutter with the "STCRain" keys.
                    byte stcRain = 0;
                    int mode = Convert.ToInt32(value);
                    string lastSet = _SettingsLoader.GetLastSetValue("STCRain");
                    if (!string.IsNullOrEmpty(lastSet))
                    {
                        stcRain = Convert.ToByte(lastSet);
                    }
                    else
                    {
                        stcRain = Convert.ToByte(_SettingsLoader.GetDefaultValue("STCRain"));
                    }
                    _NRControl.SetSTCRain(mode, stcRain);
                }
                catch (Exception ex)
                {
                    _TraceLogFilter.WriteLine(TraceLevel.Error, string.Format("RadarSettingsLoading error: {0}", ex.Message));
                }
            }
        }

        [SettingsLoader("InterferenceReject", ConfigValueEnum.LastSet)]
        [System.Reflection.Obfuscation(Feature = "renaming")]
        private string InterferenceReject
        {
            set
            {
                try
                {
                    // Reads the setting again from the loader instead of using the incoming value,
                    // and falls back to the default when it is empty.
                    string setting = _SettingsLoader.GetLastSetValue("InterferenceReject");
                    if (string.IsNullOrEmpty(setting))
                    {
                        setting = _SettingsLoader.GetDefaultValue("InterferenceReject");
                    }
                    byte interferenceReject = Convert.ToByte(setting);
                    _NRControl.SetInterferenceReject(interferenceReject);
                }
                catch (Exception ex)
                {
                    _TraceLogFilter.WriteLine(TraceLevel.Error, string.Format("RadarSettingsLoading error: {0}", ex.Message));
                }
            }
        }

        [SettingsLoader("TargetExpansion", ConfigValueEnum.LastSet)]
        [System.Reflection.Obfuscation(Feature = "renaming")]
        private string TargetExpansion
        {
            set
            {
                try
                {
                    // Same fallback to the default for target expansion.
                    string setting = _SettingsLoader.GetLastSetValue("TargetExpansion");
                    if (string.IsNullOrEmpty(setting))
                    {
                        setting = _SettingsLoader.GetDefaultValue("TargetExpansion");
                    }
                    byte targetExpansion = Convert.ToByte(setting);
                    _NRControl.SetTargetExpansion(targetExpansion);
                }
                catch (Exception ex)
                {
                    _TraceLogFilter.WriteLine(TraceLevel.Error, string.Format("RadarSettingsLoading error: {0}", ex.Message));
                }
            }
        }

        [System.Reflection.Obfuscation(Feature = "renaming")]
        [SettingsLoader("GZ1StartAngle", ConfigValueEnum.LastSet)]
        private string GZ1StartAngle
        {
            set
            {
                try
                {
                    // This key drives both zones: if the range is not filled in yet, it is loaded
                    // first, then both zones are sent with zero-based ids 0 and 1.
                    if (_RangeInMby10 == 0)
                    {
                        _RangeInMby10 = GetLastRangeFromSettingsInMBy10();
                    }
                    SetGZLastSet(0);
                    SetGZLastSet(1);
                }
                catch (Exception ex)
                {
                    _TraceLogFilter.WriteLine(TraceLevel.Error, string.Format("RadarSettingsLoading error: {0}", ex.Message));
                }
            }
        }

        [System.Reflection.Obfuscation(Feature = "renaming")]
        [SettingsLoader("RangeRiderSeaActive", ConfigValueEnum.LastSet)]
        private string RangeRiderSeaActive
        {
            set
            {
                try
                {
                    // Convert.ToBoolean accepts "True"/"False" in any case, which matches the
                    // bool.ToString text that the range-rider methods save.
                    _RangeRiderModeSea = Convert.ToBoolean(value);
                }
                catch (Exception ex)
                {
                    _TraceLogFilter.WriteLine(TraceLevel.Error, string.Format("RadarSettingsLoading error: {0}", ex.Message));
                }
            }
        }

        [System.Reflection.Obfuscation(Feature = "renaming")]
        [SettingsLoader("RangeRiderGainActive", ConfigValueEnum.LastSet)]
        private string RangeRiderGainActive
        {
            set
            {
                try
                {
                    // Same conversion for the gain rider flag.
                    _RangeRiderModeGain = Convert.ToBoolean(value);
                }
                catch (Exception ex)
                {
                    _TraceLogFilter.WriteLine(TraceLevel.Error, string.Format("RadarSettingsLoading error: {0}", ex.Message));
                }
            }
        }

        [SettingsLoader("HistoryLengthInSec", ConfigValueEnum.LastSet)]
        [System.Reflection.Obfuscation(Feature = "renaming")]
        private string HistoryLengthInSec
        {
            set
            {
                try
                {
                    // Reads the last-set value again; a null string converts to 0, so a missing
                    // setting sends 0.
                    int sec = Convert.ToInt32(_SettingsLoader.GetLastSetValue("HistoryLengthInSec"));
                    _NTControl.SetHistoryLength(sec);
                }
                catch (Exception ex)
                {
                    _TraceLogFilter.WriteLine(TraceLevel.Error, string.Format("RadarSettingsLoading error: {0}", ex.Message));
                }
            }
        }

        [SettingsLoader("VectorLengthInSec", ConfigValueEnum.LastSet)]
        [System.Reflection.Obfuscation(Feature = "renaming")]
        private string VectorLengthInSec
        {
            set
            {
                try
                {
                    // Same conversion for the vector length.
                    int sec = Convert.ToInt32(_SettingsLoader.GetLastSetValue("VectorLengthInSec"));
                    _NTControl.SetVectorLength(sec);
                }
                catch (Exception ex)
                {
                    _TraceLogFilter.WriteLine(TraceLevel.Error, string.Format("RadarSettingsLoading error: {0}", ex.Message));
                }
            }
        }

        [SettingsLoader("DangerZoneDistanceInMetres", ConfigValueEnum.LastSet)]
        [System.Reflection.Obfuscation(Feature = "renaming")]
        private string DangerZoneDistanceInMetres
        {
            set
            {
                try
                {
                    // Same conversion for the danger zone distance.
                    int distance = Convert.ToInt32(_SettingsLoader.GetLastSetValue("DangerZoneDistanceInMetres"));
                    _NTControl.SetDangerZoneDistance(distance);
                }
                catch (Exception ex)
                {
                    _TraceLogFilter.WriteLine(TraceLevel.Error, string.Format("RadarSettingsLoading error: {0}", ex.Message));
                }
            }
        }

        [SettingsLoader("DangerZoneTimeInSec", ConfigValueEnum.LastSet)]
        [System.Reflection.Obfuscation(Feature = "renaming")]
        private string DangerZoneTimeInSec
        {
            set
            {
                try
                {
                    // Same conversion for the danger zone time.
                    int time = Convert.ToInt32(_SettingsLoader.GetLastSetValue("DangerZoneTimeInSec"));
                    _NTControl.SetDangerZoneTime(time);
                }
                catch (Exception ex)
                {
                    _TraceLogFilter.WriteLine(TraceLevel.Error, string.Format("RadarSettingsLoading error: {0}", ex.Message));
                }
            }
        }

        #endregion

        #region Private Lifecycle Methods

#pragma warning disable 169
        /// <summary>
        /// The attribute demands a strong-name identity from callers of this constructor.
        /// </summary>
        [System.Security.Permissions.StrongNameIdentityPermissionAttribute(System.Security.Permissions.SecurityAction.Demand, PublicKey = "00240000048000009400000006020000002400005253413100040000010001006F1F6A263BACCEBA23AA9400DDE9354FE7779BF2CB7B79813971BCD9A66FB23692ACA9BC3786937DBF9FAC296E6C407C4EB3B71DFD8703A10311512639EF1A18B557EC1D8E2984EDA208E4C0D41B8D779552CB4795B0958EDECE2F0969A297CA6DCEA5D1A3DB09FB9CCB0D044BBDA1654CCFFDEBF8EF5A0E0DDB57885F4394C0")]
        private NRadarServer()
        {
            _Lock = new object();

            // The feature switches are read once here, and later config changes are not picked up.
            _EnableSendingCommandToCancelGZAlarm = AppSettingsHelper.EnableSendingCommandToCancelGZAlarm;
            _DoRangeCheck = AppSettingsHelper.RadarDoRangeCheckOnEveryChangeFromServer;
            _SendSogCogToTheRadarNetworkModule = AppSettingsHelper.RadarSendSogCogToTheRadarNetworkModuleEnabled;
            _SendSogCogToTheRadarNetworkModuleTimeInterval = AppSettingsHelper.RadarSendSogCogToTheRadarNetworkModuleTimeInterval;
            // A configured interval of 0 is treated as 1000 ms.
            if (_SendSogCogToTheRadarNetworkModuleTimeInterval == 0)
                _SendSogCogToTheRadarNetworkModuleTimeInterval = 1000;

            _RangeRiderUpdater = new RangeRiderUpdater();
            _RangeRiderLoader = new RangeRiderLoader();
            _SettingsLoader = new RadarGlobalSettingsLoader();
            _SettingsUpdater = new RadarGlobalSettingsUpdater();
            _TargetListManager = new TargetListManager();

            // Always null at this point, so the radar starts in the not-initialised state, with
            // SetupRadarNetworkSettings as the action it runs on power-on.
            if (_State == null)
            {
                PowerOnActionDelegate method = new PowerOnActionDelegate(SetupRadarNetworkSettings);
                _State = new NotInitializedRadarNetworkState(method);
            }
            EventMediatorFacade.Subscribe(this);
        }
#pragma warning restore 169

        #region IWatchDogCommandable Members

        /// <summary>
        /// Hooks the static network availability event; Dispose removes the same handler.
        /// </summary>
        public void Init()
        {
            NetworkChange.NetworkAvailabilityChanged += new NetworkAvailabilityChangedEventHandler(NetworkChange_NetworkAvailabilityChanged);
        }

        private void NetworkChange_NetworkAvailabilityChanged(object sender, NetworkAvailabilityEventArgs e)
        {
            // Losing the network tears everything down; regaining it starts the radar side again
            // if this node can become master.
            if (!e.IsAvailable)
            {
                HandleMasterOrNetworkUnavailable();
            }
            else
            {
                // this is called on network cable connection or diconnection
                // just after Network Change. Sort of redundant - but better start here
                // for simulate mode radar tests.
                if (NodeStatusRegister.Instance.IsMasterNodeCandidate)
                {
                    // HandleMasterAndNetworkAvailable does nothing further unless this node is the
                    // master.
                    HandleMasterAndNetworkAvailable();
                }
             }
        }
        #endregion

        #region IMasterAvailabilityHandler Members

        public void HandleMasterStartingLocally()
        {
            // Just sit tight until the network is available then we'll go ahead
            // This may happen here or may be done by the NetworkChange_NetworkAvailabilityChanged method
            if (NetworkInterface.GetIsNetworkAvailable())
            {
                // If the network is not up yet, the network change handler starts things later.
                HandleMasterAndNetworkAvailable();
            }
        }

        public void HandleMasterAvailable()
        {
            // Ignored
            // We treat master availability the same as network availability - so we can use simulate mode on master IP address
        }

        public void HandleMasterUnavailable()
        {
            // Losing the master is handled like losing the network.
            HandleMasterOrNetworkUnavailable();
        }
        #endregion

        /// <summary>
        /// Creates the radar network components and starts listening when this node is the master
        /// </summary>
        private void HandleMasterAndNetworkAvailable()
        {
            // Non-master nodes never create radar components.
            if (NodeConfigHelper.Instance.IsMaster)
            {
                // Repeated calls while the radar side is already available are ignored.
                if (_RadarServerAvailable)
                {
                    return;
                }

                // The simulate mode is taken from global properties before the components are
                // created.
                _SimulateMode = GlobalProperties.Instance.SimulateMode;
                _RadarServerAvailable = true;

                // Each session builds new components; the previous session's components were
                // stopped and unhooked by HandleMasterOrNetworkUnavailable.
                _NRControl = new RadarControl();
                _NTControl = new TargetControl();
                _NRState = new RadarState();
                _NTState = new TargetState();
                _NTReceiver = new TargetTrackedReceiver();
                _NSpokeReceiver = new RadarSpokeReceiver();
                _RadarLogDataManager = new RadarLogDataManager();
                RadarLogger.Instance.Initialise();

                // Handlers are attached before any Listen call, so no early packet arrives
                // unhandled.
                _NSpokeReceiver.ReceivedDataEvent += new NetReceiver.ReceivedDataHandler(OnSpokeReceived);
                _NRState.ReceivedDataEvent += new NetReceiver.ReceivedDataHandler(OnRadarStateReceived);
                _NRState.ModeChangedEvent += new RadarState.ModeChangedHandler(OnRadarModeChanged);
                _NRState.SetupChangedEvent += new RadarState.SetupChangedHandler(OnRadarSetupChanged);
                _NRState.PropertiesChangedEvent += new RadarState.PropertiesChangedHandler(OnRadarPropertiesChanged);
                _NRState.ConfigChangedEvent += new RadarState.ConfigChangedHandler(OnRadarConfigChangedEvent);
                _NRState.RadarAlarmSetupChangedEvent += new RadarState.RadarAlarmSetupChangedHandler(OnRadarAlarmSetupChangedEvent);
                _NRState.DiagnosticsChangedEvent += new RadarState.DiagnosticsChangedHandler(OnDiagnosticsChangedEvent);
                _NTReceiver.ReceivedDataEvent += new NetReceiver.ReceivedDataHandler(OnTrackedTargetsReceived);
                _NTState.AlarmSetupDataChangedEvent += new TargetState.AlarmSetupDataChangedHandler(OnTrackedTargetAlarmSettingsReceived);
                _NTState.TrackedTargetDisplayDataChangedEvent += new TargetState.TrackedTargetDisplayDataChangedHandler(OnTrackedTargetDisplaySettingsReceived);

                _NTReceiver.Listen();
                _NTState.Listen();
                _NRState.Listen();
                _NSpokeReceiver.Listen();

                // Threads and timers start before QueryServer, so the replies refresh the watch
                // stamp; the target refresh timer starts last, from the time of its own start.
                StartWatchDog();
                StartSogCog();
                StartWatchServer();
                QueryServer();
                StartRefreshTargetsData();

                // Listeners learn of availability only after everything has started.
                EventMediatorFacade.Publish(new RadarServerAvailableEventArgs(true));
            }
        }

        /// <summary>
        /// Requests the current radar and target data from the server
        /// </summary>
        private void QueryServer()
        {
            // Asks for every radar data set, then every target data set; the replies arrive
            // through the packet handlers.
            if (_NRControl != null)
            {
                _NRControl.QueryAllRadar();
                _NRControl.QueryMode();
                _NRControl.QuerySetup();
                _NRControl.QueryProperties();
                _NRControl.QueryConfiguration();
            }

            if (_NTControl != null)
            {
                _NTControl.QueryAllTargets();
                _NTControl.QueryAlarmSetup();
                _NTControl.QueryDisplaySetup();
            }
        }

        /// <summary>
        /// Stops the radar network components when the master or the network is lost
        /// </summary>
        private void HandleMasterOrNetworkUnavailable()
        {
            // Running this twice is harmless: the second call returns here.
            if (!_RadarServerAvailable)
            {
                return;
            }

            _RadarServerAvailable = false;
            // Cleared so the next session refreshes targets again.
            _TargetsDataRefreshed = false;
            EventMediatorFacade.Publish(new RadarServerAvailableEventArgs(false));

            // The threads and timers are stopped before the components, so no loop calls a stopped
            // control.
            StopWatchDog();
            StopSogCog();
            StopWatchServer();
            StopRefreshTargetsData();

            // The components are stopped but the fields keep them; the next available call
            // replaces them.
            _NRControl.Stop();
            _NTControl.Stop();
            _NRState.Stop();
            _NTState.Stop();
            _NTReceiver.Stop();
            _NSpokeReceiver.Stop();

            // Each handler is removed with a new delegate, which compares equal to the one added.
            _NSpokeReceiver.ReceivedDataEvent -= new NetReceiver.ReceivedDataHandler(OnSpokeReceived);
            _NRState.ReceivedDataEvent -= new NetReceiver.ReceivedDataHandler(OnRadarStateReceived);
            _NRState.ModeChangedEvent -= new RadarState.ModeChangedHandler(OnRadarModeChanged);
            _NRState.SetupChangedEvent -= new RadarState.SetupChangedHandler(OnRadarSetupChanged);
            _NRState.PropertiesChangedEvent -= new RadarState.PropertiesChangedHandler(OnRadarPropertiesChanged);
            _NRState.ConfigChangedEvent -= new RadarState.ConfigChangedHandler(OnRadarConfigChangedEvent);
            _NRState.RadarAlarmSetupChangedEvent -= new RadarState.RadarAlarmSetupChangedHandler(OnRadarAlarmSetupChangedEvent);
            _NRState.DiagnosticsChangedEvent -= new RadarState.DiagnosticsChangedHandler(OnDiagnosticsChangedEvent);
            _NTReceiver.ReceivedDataEvent -= new NetReceiver.ReceivedDataHandler(OnTrackedTargetsReceived);
            _NTState.AlarmSetupDataChangedEvent -= new TargetState.AlarmSetupDataChangedHandler(OnTrackedTargetAlarmSettingsReceived);
            _NTState.TrackedTargetDisplayDataChangedEvent -= new TargetState.TrackedTargetDisplayDataChangedHandler(OnTrackedTargetDisplaySettingsReceived);
        }

        /// <summary>
        /// Determines the desired power on mode.  The action may intend to power it on first in stnd by or to full transmit
        /// </summary>
        private void PerformPowerOnAction()
        {
            // Any value other than the three listed acts like Standby: power on without transmit.
            PowerOnAction powerOnAction = GlobalProperties.Instance.RadarPowerOnAction;
            switch (powerOnAction)
            {
                case PowerOnAction.RemainOff:
                    _NRControl.SetPower(false);
                    _TraceLogFilter.WriteLine(TraceLevel.Info, "PowerOnAction. RemainOff");
                    break;
                case PowerOnAction.Standby:
                    _NRControl.SetPower(true);
                    _NRControl.SetTransmit(false);
                    _TraceLogFilter.WriteLine(TraceLevel.Info, "PowerOnAction. Standby");
                    break;
                case PowerOnAction.Transmit:
                    _NRControl.SetPower(true);
                    _NRControl.SetTransmit(true);
                    _TraceLogFilter.WriteLine(TraceLevel.Info, "PowerOnAction. Transmit");
                    break;
                default:
                    _NRControl.SetPower(true);
                    _NRControl.SetTransmit(false);
                    _TraceLogFilter.WriteLine(TraceLevel.Info, "PowerOnAction. Standby");
                    break;
            }
        }
        private void ClearAllTargets()
        {
            TargetsUpdater.Instance.DeleteAllTargets();
            return;
        }

        /// <summary>
        /// Run this method when something has gone wrong - it will reproduce the sense of powering
        /// on the radar
        /// </summary>
        private void SetupRadarNetworkSettings()
        {
            // Brackets the work with MasterInitialized false and then true, in the store and as
            // events, so listeners can tell when initialisation is running.
            _SettingsUpdater.Update("MasterInitialized", "false", false);
            EventMediatorFacade.Publish(new RadarMasterInitialized(false));

            // Old targets are cleared before the power-on action and the settings replay.
            ClearAllTargets();

            //load from the settingsdatabase knowing that we are doing a rubust startup
            PerformPowerOnAction();
            SetInstallationDefaultSettings();
            // The stored settings are replayed last, so they win over the installation values
            // where the two overlap.
            LoadGlobalSettings();

            _SettingsUpdater.Update("MasterInitialized", "true", false);
            EventMediatorFacade.Publish(new RadarMasterInitialized(true));

            _TraceLogFilter.WriteLine(TraceLevel.Info, "Initialization has been performed: power on action, installation settings, default|current setting have been send to server");
        }

        /// <summary>
        /// Returns a known range in metres times ten: the last-set range, else the stored default,
        /// else the default range from RangeInfo.
        /// </summary>
        private int GetLastRangeFromSettingsInMBy10()
        {
            //by default we assume that radar range can be the default range
            double defaultRange = RangeInfo.GetDefaultRangeInMeters() * 10;

            string rangeString = _SettingsLoader.GetLastSetValue("Range");
            string defaultRangeString = _SettingsLoader.GetDefaultValue("Range");
            if (!string.IsNullOrEmpty(rangeString))
            {
                // and check that the range can be matched, in case the database has invalid range
                int rangeInMby10 = Convert.ToInt32(RangeInfo.GetMatchRangeInM(int.Parse(rangeString) / 10) * 10);

                // The already matched value is matched a second time; a mismatch is only logged,
                // and the second result is returned.
                int requiredRangeInMby10 = Convert.ToInt32(RangeInfo.GetMatchRangeInM(rangeInMby10  / 10) * 10);
                if (rangeInMby10 != requiredRangeInMby10)
                {
                    _TraceLogFilter.WriteLine(TraceLevel.Error, "Input range from settings: " + rangeInMby10.ToString() + "." + Environment.NewLine + "Range acquired = " + requiredRangeInMby10);
                }
                return requiredRangeInMby10;
            }
            else if (!string.IsNullOrEmpty(defaultRangeString))
            {
                // and check that the range can be matched, in case the database has invalid range
                return Convert.ToInt32(RangeInfo.GetMatchRangeInM(int.Parse(defaultRangeString) / 10) * 10);
            }
            

            // Used only when neither a last-set nor a default range string exists.
            return Convert.ToInt32(defaultRange);
        }

        /// <summary>
        /// Applies the default zone settings through the public setters, so each value is sent and
        /// also saved; the zero-based id maps to the "GZ1"/"GZ2" keys.
        /// </summary>
        private void SetGZDefault(byte id)
        {
            try
            {
                string name = "GZ" + (id + 1).ToString();

                byte northRel = (byte)((GuardZoneOrientationEnum)(Enum.Parse(typeof(GuardZoneOrientationEnum), _SettingsLoader.GetDefaultValue(name + "Orientation"))));
                int startRange = Convert.ToInt32(_SettingsLoader.GetDefaultValue(name + "StartRange"));
                int endRange = Convert.ToInt32(_SettingsLoader.GetDefaultValue(name + "EndRange"));
                int type = Convert.ToInt32(_SettingsLoader.GetDefaultValue(name + "AlarmType"));
                double azimuth = Convert.ToDouble(_SettingsLoader.GetDefaultValue(name + "StartAngle"));
                double width = Convert.ToDouble(_SettingsLoader.GetDefaultValue(name + "EndAngle"));
                bool on = Convert.ToBoolean(_SettingsLoader.GetDefaultValue(name + "On"));
                byte sens = Convert.ToByte(_SettingsLoader.GetDefaultValue("GZSensitivity"));

                // The default angles are whole degrees and may be fractional; they are sent in
                // tenths, e.g. 22.5 becomes 225.
                SetGZSetup(id, northRel,
                     startRange
                     , endRange,
                     Convert.ToInt16(azimuth * 10),
                     Convert.ToInt16(width * 10));
                SetGZState(id, Convert.ToByte(on));
                SetGuardZoneAlarm(id, type);
                SetGZSensitivity(sens);
            }
            catch (Exception ex)
            {
                _TraceLogFilter.WriteLine(TraceLevel.Error, string.Format("RadarSettingsLoading error: {0}", ex.Message));
            }
        }

        /// <summary>
        /// Sends the stored zone settings straight to the control and saves nothing back, because
        /// the values come from the store; any failure is logged and skips the rest.
        /// </summary>
        private void SetGZLastSet(byte id)
        {
            try
            {
                string name = "GZ" + (id + 1).ToString();

                byte northRel = (byte)((GuardZoneOrientationEnum)(Enum.Parse(typeof(GuardZoneOrientationEnum), _SettingsLoader.GetLastSetValue(name + "Orientation"))));
                _TraceLogFilter.WriteLine(TraceLevel.Info, string.Format("SetGZLastSet {0}, orientation {1}", name, northRel));
                int startRange = Convert.ToInt32(_SettingsLoader.GetLastSetValue(name + "StartRange"));
                _TraceLogFilter.WriteLine(TraceLevel.Info, string.Format("SetGZLastSet {0}, startRange {1}", name, startRange));
                int endRange = Convert.ToInt32(_SettingsLoader.GetLastSetValue(name + "EndRange"));
                _TraceLogFilter.WriteLine(TraceLevel.Info, string.Format("SetGZLastSet {0}, startRange {1}", name, startRange));
                int type = Convert.ToInt32(_SettingsLoader.GetLastSetValue(name + "AlarmType"));
                _TraceLogFilter.WriteLine(TraceLevel.Info, string.Format("SetGZLastSet {0}, startRange {1}", name, startRange));
                int startAngle = Convert.ToInt32(_SettingsLoader.GetLastSetValue(name + "StartAngle"));
                _TraceLogFilter.WriteLine(TraceLevel.Info, string.Format("SetGZLastSet {0}, startRange {1}", name, startRange));
                int endAngle = Convert.ToInt32(_SettingsLoader.GetLastSetValue(name + "EndAngle"));
                _TraceLogFilter.WriteLine(TraceLevel.Info, string.Format("SetGZLastSet {0}, startRange {1}", name, startRange));
                // Whole degrees become tenths, e.g. 45 becomes 450.
                short azimuth = Convert.ToInt16(startAngle * 10);
                short width = Convert.ToInt16(endAngle * 10);
                bool on = Convert.ToBoolean(_SettingsLoader.GetLastSetValue(name + "On"));
                // The stored on flag becomes the byte 1 or 0 that the control expects.
                byte onVal = 0;
                if (on)
                    onVal = 1;

                byte sens = Convert.ToByte(_SettingsLoader.GetLastSetValue("GZSensitivity"));

                _TraceLogFilter.WriteLine(TraceLevel.Info, string.Format("SetGZLastSet {0}, startRange {1}", name, startRange));
                _NRControl.SetGuardZone(id, northRel,
                     startRange
                     , endRange,
                     azimuth,
                     width);
                _NRControl.SetGuardZoneOn(id, onVal);
                _NRControl.SetGuardZoneAlarm(id, type);
                // The shared sensitivity is sent once for each zone.
                _NRControl.SetGuardZoneSensitivity(sens);
            }
            catch (Exception ex)
            {
                _TraceLogFilter.WriteLine(TraceLevel.Error, string.Format("RadarSettingsLoading error: {0}", ex.Message));
            }

        }

        private void ClearTargets()
        {
            TargetsUpdater.Instance.DeleteAllTargets();

            return;
        }

        /// <summary>
        /// Loads the global settings from the settings loader and any defaults
        /// </summary>
        private void LoadGlobalSettings()
        {
            // The range must be filled in before the loader runs, because the Range and
            // GZ1StartAngle setters use it.
            _RangeInMby10 = GetLastRangeFromSettingsInMBy10();
            _SettingsLoader.LoadSettings(this);
        }

        /// <summary>
        /// Update any global settings
        /// Should keep this as the only point of contact
        /// </summary>
        private void UpdateGlobalSettings(string settingsName, string _value, bool defaultToSet)
        {
            // Every settings write in this class passes through here, apart from the direct
            // _SettingsUpdater calls in the target settings handlers and in
            // SetupRadarNetworkSettings.
            _SettingsUpdater.Update(settingsName, _value, defaultToSet);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Marks the singleton as disposed in the registry before tearing down.
                SingletonRegistry.SetInstantiationState(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType, Torrimex.Navsuite.SingletonManagement.InstantiationState.Disposed);

                // Stops the threads, timers and components if they are running; it does nothing
                // when the radar side is not available.
                this.HandleMasterOrNetworkUnavailable();
                // Removes the handler from the static event, which would otherwise keep calling
                // into this object.
                NetworkChange.NetworkAvailabilityChanged -= new NetworkAvailabilityChangedEventHandler(NetworkChange_NetworkAvailabilityChanged);
                RadarLogger.Instance.Shutdown();
                EventMediatorFacade.Unsubscribe(this);
            }
            // The base class then handles the fields marked Disposable.
            base.Dispose(disposing);
        }
        #endregion
    }
}
