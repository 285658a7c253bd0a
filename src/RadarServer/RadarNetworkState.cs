/*
 * Models the radar network link as state objects, one class per NerworkRadarStateEnum value, all
 * carrying the same power-on delegate. A caller keeps an IRadarState reference and passes it by
 * ref to StateChanged, which swaps it for a new object of the requested state and hands the
 * delegate on. Before the swap, the delegate runs if the state being left needs initialisation.
 * NotInitialized, Unknown, NoScanner and NoData set that flag; PowerOFF, StandBy, Transmit,
 * Warming and Detecting clear it.
 */
using Torrimex.Navsuite.DataCaching;

namespace Torrimex.Navsuite.RadarServer
{
    /// <summary>
    /// Used directly, this base reports Unknown with no initialisation required; each subclass
    /// constructor overwrites both fields.
    /// </summary>
    public class RadarNetworkState : IRadarState
    {
        #region Data
        protected NerworkRadarStateEnum _CurrentState = NerworkRadarStateEnum.Unknown;
        protected bool _InitialisationRequired = false;
        /// <summary>
        /// Shared power-on callback. It may be null, and then no transition runs any action.
        /// </summary>
        protected PowerOnActionDelegate _DoPowerOnAction;


        #endregion
        #region Private methods
        protected void DoInitialisation()
        {
            // Fires only when leaving a flagged state: NoData to Transmit invokes the callback,
            // but Transmit to StandBy does not.
            if (InitialisationRequired && _DoPowerOnAction != null)
            {
                _DoPowerOnAction.Invoke();
                
            }
        }
        #endregion

        #region IRadarState Members

        /// <summary>
        /// The public setter lets a caller change the flag on the current object, which decides
        /// whether the next StateChanged fires the callback.
        /// </summary>
        public bool InitialisationRequired
        {
            get
            {
                return _InitialisationRequired;
            }
            set
            {
                _InitialisationRequired = value;
            }
        }

        public NerworkRadarStateEnum CurrentState
        {
            get { return _CurrentState; }
        }

        /// <summary>
        /// Replaces current through the ref parameter instead of changing this object, so each
        /// transition yields a new instance. A value outside the listed cases leaves current as it
        /// was.
        /// </summary>
        public virtual void StateChanged(ref IRadarState current, NerworkRadarStateEnum newState)
        {
            // Asking for the state already held does nothing: no callback and no new object.
            if (_CurrentState == newState)
                return;
            // Runs before the switch so the decision uses the outgoing state's flag, not the
            // incoming one's.
            DoInitialisation();
            switch (newState)
            {
                case NerworkRadarStateEnum.NotInitialized:
                    {
                        current = new NotInitializedRadarNetworkState(_DoPowerOnAction);
                        break;
                    }
                case NerworkRadarStateEnum.Detecting:
                    {
                        current = new DetectingRadarNetworkState(_DoPowerOnAction);
                        break;
                    }
                case NerworkRadarStateEnum.NoData:
                    {
                        current = new NoDataRadarNetworkState(_DoPowerOnAction);
                        break;
                    }
                case NerworkRadarStateEnum.NoScanner:
                    {
                        current = new NoScannerRadarNetworkState(_DoPowerOnAction);
                        break;
                    }
                case NerworkRadarStateEnum.PowerOFF:
                    {
                        current = new PowerOffRadarNetworkState(_DoPowerOnAction);
                        break;
                    }
                case NerworkRadarStateEnum.StandBy:
                    {
                        current = new StandByRadarNetworkState(_DoPowerOnAction);
                        break;
                    }
                case NerworkRadarStateEnum.Transmit:
                    {
                        current = new TransmitRadarNetworkState(_DoPowerOnAction);
                        break;
                    }
                case NerworkRadarStateEnum.Unknown:
                    {
                        current = new UnknownRadarNetworkState(_DoPowerOnAction);
                        break;
                    }
                case NerworkRadarStateEnum.Warming:
                    {
                        current = new WarmingRadarNetworkState(_DoPowerOnAction);
                        break;
                    }
            }
        }

        #endregion
        /// <summary>
        /// Without a callback, no transition from this state or its successors runs a power-on
        /// action.
        /// </summary>
        public RadarNetworkState()
            : this(null)
        {
        }
        public RadarNetworkState(PowerOnActionDelegate action)
        {
            _DoPowerOnAction = action;
        }
    }

    public class NotInitializedRadarNetworkState : RadarNetworkState
    {
        public NotInitializedRadarNetworkState(PowerOnActionDelegate action)
            : base(action)
        {
            // Setting the flag makes leaving NotInitialized fire the callback; Unknown, NoScanner
            // and NoData do the same.
            _CurrentState = NerworkRadarStateEnum.NotInitialized;
            _InitialisationRequired = true;
        }

    }

    public class UnknownRadarNetworkState : RadarNetworkState
    {
        public UnknownRadarNetworkState(PowerOnActionDelegate action)
            : base(action)
        {
            _CurrentState = NerworkRadarStateEnum.Unknown;
            _InitialisationRequired = true;
        }
    }

    public class NoScannerRadarNetworkState : RadarNetworkState
    {
        public NoScannerRadarNetworkState(PowerOnActionDelegate action)
            : base(action)
        {
            _CurrentState = NerworkRadarStateEnum.NoScanner;
            _InitialisationRequired = true;
        }
    }

    public class NoDataRadarNetworkState : RadarNetworkState
    {
        public NoDataRadarNetworkState(PowerOnActionDelegate action)
            : base(action)
        {
            _CurrentState = NerworkRadarStateEnum.NoData;
            _InitialisationRequired = true;
        }
    }

    public class PowerOffRadarNetworkState : RadarNetworkState
    {
        public PowerOffRadarNetworkState(PowerOnActionDelegate action)
            : base(action)
        {
            // PowerOFF and the classes derived from it clear the flag, so leaving them never fires
            // the callback.
            _CurrentState = NerworkRadarStateEnum.PowerOFF;
            _InitialisationRequired = false;
        }
    }

    public class StandByRadarNetworkState : RadarNetworkState
    {
        public StandByRadarNetworkState(PowerOnActionDelegate action)
            : base(action)
        {
            _CurrentState = NerworkRadarStateEnum.StandBy;
            _InitialisationRequired = false;
        }
    }

    public class TransmitRadarNetworkState : RadarNetworkState
    {
        public TransmitRadarNetworkState(PowerOnActionDelegate action)
            : base(action)
        {
            _CurrentState = NerworkRadarStateEnum.Transmit;
            _InitialisationRequired = false;
        }
    }

    /// <seealso cref="PowerOffRadarNetworkState"/>
    public class WarmingRadarNetworkState : PowerOffRadarNetworkState
    {
        /// <summary>
        /// The PowerOffRadarNetworkState constructor runs first; this one then replaces the state
        /// value and keeps the flag cleared.
        /// </summary>
        public WarmingRadarNetworkState(PowerOnActionDelegate action)
            : base(action)
        {
            _CurrentState = NerworkRadarStateEnum.Warming;
            _InitialisationRequired = false;
        }
    }

    /// <seealso cref="PowerOffRadarNetworkState"/>
    public class DetectingRadarNetworkState : PowerOffRadarNetworkState
    {
        /// <summary>
        /// Same pattern as Warming: the PowerOFF values set by the base constructor are overwritten
        /// with Detecting.
        /// </summary>
        public DetectingRadarNetworkState(PowerOnActionDelegate action)
            : base(action)
        {
            _CurrentState = NerworkRadarStateEnum.Detecting;
            _InitialisationRequired = false;
        }
    }
}
