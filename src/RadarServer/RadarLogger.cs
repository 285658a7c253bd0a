/*
 * Writes incoming radar packets into the data cache as log rows, one row kind per packet type. The
 * static constructor builds the single instance. Initialise subscribes that instance to the event
 * mediator. From then on the position and ground-vector handlers keep the latest ship position and
 * vector, which spoke rows use. Each public Log method writes only while the instance is
 * subscribed and its matching flag is on. It then passes a hex dump plus metadata to an
 * AddRadarLogDataCacheAccessor under that row kind's key. Cache failures are published to
 * ExceptionManager instead of being thrown, and Shutdown unsubscribes.
 */
using System;
using System.Reflection;
using System.Text;
using Torrimex.Navsuite.DataCaching;
using Torrimex.Navsuite.EventMediator;
using Torrimex.Navsuite.EventMediatorPublishableEvents;
using Torrimex.Navsuite.EventMediatorInterface;
using Torrimex.Navsuite.SingletonManagement;
using Torrimex.Navsuite.Geo;
using Torrimex.Toolkit.ExceptionManagement;

namespace Torrimex.Navsuite.RadarServer
{
    public class RadarLogger
    {
        private delegate void RadarLogging(byte[] data);
        private delegate void ClearLogging();

        /// <summary>
        /// Guards _Position, _Vector and the subscribe and unsubscribe steps. Initialise replaces
        /// this object with a new one and Shutdown sets it to null.
        /// </summary>
        private object _SyncRoot = new object();
        private static RadarLogger _Instance;
        /// <summary>
        /// Set by Initialise and cleared by Shutdown. Every Log method checks it first, so nothing
        /// is written before Initialise or after Shutdown.
        /// </summary>
        private bool _IsSubscribed;
        /// <summary>
        /// Latest values from mediator events. Only AddLogSpokesData reads them, when building
        /// spoke rows.
        /// </summary>
        private GlobePoint _Position;
        private Vector _Vector;
        /// <summary>
        /// All five flags start false, so each packet type stays unlogged until its property is set
        /// to true.
        /// </summary>
        private bool _SpokesLogging;
        private bool _RadarStateDataLogging;
        private bool _TargetStateDataLogging;
        private bool _TargetAlarmDataLogging;
        private bool _TargetDataLogging;

        public static RadarLogger Instance
        {
            [System.Diagnostics.DebuggerStepThrough]
            get { return _Instance; }
        }
        /// <summary>
        /// Marks the type as Instantiating in the SingletonRegistry before building the one
        /// instance, and as Instantiated after it exists.
        /// </summary>
        static RadarLogger()
        {
            SingletonRegistry.SetInstantiationState(MethodInfo.GetCurrentMethod().DeclaringType, InstantiationState.Instantiating);
            _Instance = new RadarLogger();
            SingletonRegistry.SetInstantiationState(MethodInfo.GetCurrentMethod().DeclaringType, InstantiationState.Instantiated);
        }

        /// <summary>
        /// Private, so the only instance is the one reachable through Instance.
        /// </summary>
        private RadarLogger()
        {
        }

        /// <summary>
        /// Whether the spokes are logged.
        /// </summary>
        public bool SpokesLogging
        {
            get { return _SpokesLogging; }
            set { _SpokesLogging = value; }
        }

        /// <summary>
        /// Whether the radar state packets are logged.
        /// </summary>
        public bool RadarStateDataLogging
        {
            get { return _RadarStateDataLogging; }
            set { _RadarStateDataLogging = value; }
        }

        /// <summary>
        /// Whether the target display settings are logged.
        /// </summary>
        public bool TargetStateDataLogging
        {
            get { return _TargetStateDataLogging; }
            set { _TargetStateDataLogging = value; }
        }

        /// <summary>
        /// Whether the target alarm settings are logged.
        /// </summary>
        public bool TargetAlarmDataLogging
        {
            get { return _TargetAlarmDataLogging; }
            set { _TargetAlarmDataLogging = value; }
        }

        /// <summary>
        /// Whether the tracked targets are logged.
        /// </summary>
        public bool TargetDataLogging
        {
            get { return _TargetDataLogging; }
            set { _TargetDataLogging = value; }
        }

        /// <summary>
        /// Called by the mediator only after Initialise has subscribed this instance. Status and
        /// info are ignored; only the point is kept for later spoke rows.
        /// </summary>
        [EventHandler(typeof(PositionChangedEventArgs))]
        private void PositionChanged(GlobePoint pos, Torrimex.Navsuite.VoyageControl.PositionStatus status, int info)
        {
            lock (_SyncRoot)
            {
                _Position = pos;
            }
        }

        /// <summary>
        /// Keeps the latest ground vector, whose speed in metres per second becomes the
        /// ground-speed column of spoke rows.
        /// </summary>
        [EventHandler(typeof(GroundVectorChangedEventArgs))]
        private void VectorChanged(Vector vec)
        {
            lock (_SyncRoot)
            {
                _Vector = vec;
            }
        }

        /// <summary>
        /// A spoke packet shorter than 22 bytes makes BitConverter throw in AddLogSpokesData before
        /// its try block. That exception therefore reaches the caller of this method, not
        /// ExceptionManager.
        /// </summary>
        public void LogSpokesData(byte[] data)
        {
            if (_IsSubscribed && _SpokesLogging)
            {
                AddLogSpokesData(data);
            }
        }
        public void LogRadarStateData(byte[] data)
        {
            if (_IsSubscribed && _RadarStateDataLogging)
            {
                AddLogRadarStateData(data);
            }
        }
        public void LogTargetStateData(byte[] data)
        {
            if (_IsSubscribed && _TargetStateDataLogging)
            {
                AddLogTargetStateData(data);
            }
        }
        public void LogTargetAlarmData(byte[] data)
        {
            if (_IsSubscribed && _TargetAlarmDataLogging)
            {
                AddLogTargetAlarmData(data);
            }
        }
        public void LogTargetData(byte[] data)
        {
            if (_IsSubscribed && _TargetDataLogging)
            {
                AddLogTargetData(data);
            }
        }
        /// <summary>
        /// Clears the logged rows whatever the subscription state or the logging flags.
        /// </summary>
        public void ClearLogData()
        {
            LogCleared();
        }

        /// <summary>
        /// Builds one spoke row with these columns in order: timestamp, packet length, two header
        /// fields, spoke length, position text, angle, ground speed and the full hex dump.
        /// </summary>
        private void AddLogSpokesData(byte[] data)
        {
            // data string
            string hex = ToHexString(data);

            // position string
            string pos = string.Format("Lat {0:0.00}, Log {1:0.00}", _Position.LatAngle, _Position.LonAngle);

            // spoke length
            int spokeLength = BitConverter.ToUInt16(data, 14) * (BitConverter.ToUInt16(data, 20) << 1);

            // Angle
            int angle = BitConverter.ToUInt16(data, 18) & 0x3FFF;

            // Ground speed
            string groundSpeed = string.Format("{0:0.00}", _Vector.Speed.InMetersPerSecond);

            string strKey = "RadarSpokeDataLog";
            // Masking the offset-4 field with 0xFF00 keeps its high byte in place and drops the
            // low byte. For example, 0x1234 becomes 0x1200, which is 4608. The offset-6 field is
            // stored raw.
            object[] values = new object[]{DateTime.Now, 
                                           data.Length, 
                                           BitConverter.ToUInt16(data, 4) & 0xFF00, 
                                           BitConverter.ToUInt16(data, 6), 
                                           spokeLength, 
                                           pos, 
                                           angle, 
                                           groundSpeed, 
                                           hex};

            AddRadarLogDataCacheAccessor cacheAccessor =
                new AddRadarLogDataCacheAccessor(strKey, values, 300);
            // Only the cache call is guarded. Failures in the hex, BitConverter or formatting
            // steps above propagate to the caller.
            try
            {
                DataCache.Instance.AccessDataCache(cacheAccessor);
            }
            catch (Exception exception)
            {
                ExceptionManager.Publish(exception);
            }
        }

        /// <summary>
        /// The other three Add methods share this shape: a row of timestamp, byte count and hex
        /// dump, sent to the cache. Only the key differs between them.
        /// </summary>
        private void AddLogRadarStateData(byte[] data)
        {
            // data string
            string hex = ToHexString(data);
            string strKey = "RadarStateDataLog";
            object[] values = new object[] { DateTime.Now, data.Length, hex };
            AddRadarLogDataCacheAccessor cacheAccessor =
               new AddRadarLogDataCacheAccessor(strKey, values, 300);
            try
            {
                DataCache.Instance.AccessDataCache(cacheAccessor);
            }
            catch (Exception exception)
            {
                ExceptionManager.Publish(exception);
            }
        }

        private void AddLogTargetStateData(byte[] data)
        {
            // data string
            string hex = ToHexString(data);
            string strKey = "TargetStateDataLog";
            object[] values = new object[] { DateTime.Now, data.Length, hex };
            AddRadarLogDataCacheAccessor cacheAccessor =
                new AddRadarLogDataCacheAccessor(strKey, values, 300);
            try
            {
                DataCache.Instance.AccessDataCache(cacheAccessor);
            }
            catch (Exception exception)
            {
                ExceptionManager.Publish(exception);
            }
        }
        private void AddLogTargetAlarmData(byte[] data)
        {
            // data string
            string hex = ToHexString(data);
            string strKey = "TargetAlarmDataLog";
            object[] values = new object[] { DateTime.Now, data.Length, hex };
            AddRadarLogDataCacheAccessor cacheAccessor =
                new AddRadarLogDataCacheAccessor(strKey, values, 300);
            try
            {
                DataCache.Instance.AccessDataCache(cacheAccessor);
            }
            catch (Exception exception)
            {
                ExceptionManager.Publish(exception);
            }
        }

        private void AddLogTargetData(byte[] data)
        {
            // data string
            string hex = ToHexString(data);
            string strKey = "TargetDataLog";
            object[] values = new object[] { DateTime.Now, data.Length, hex };
            AddRadarLogDataCacheAccessor cacheAccessor =
                new AddRadarLogDataCacheAccessor(strKey, values, 300);
            try
            {
                DataCache.Instance.AccessDataCache(cacheAccessor);
            }
            catch (Exception exception)
            {
                ExceptionManager.Publish(exception);
            }


        }

 

        /// <summary>
        /// The accessor is built inside the try, so a failure while creating it is also published
        /// instead of thrown.
        /// </summary>
        private void LogCleared()
        {
            try
            {
                ClearRadarLogDataCacheAccessor cacheAccessor =
                    new ClearRadarLogDataCacheAccessor();
                DataCache.Instance.AccessDataCache(cacheAccessor);
            }
            catch (Exception exception)
            {
                ExceptionManager.Publish(exception);
            }
        }


        /// <summary>
        /// Writes each byte as two uppercase hex digits with no separator. For example, {0x0A,
        /// 0xFF} gives "0AFF", an empty array gives an empty string, and a null array throws at
        /// bytes.Length.
        /// </summary>
        public static string ToHexString(byte[] bytes)
        {
            StringBuilder hexString = new StringBuilder(bytes.Length);

            for (int i = 0; i < bytes.Length; i++)
            {
                hexString.Append(bytes[i].ToString("X2"));
            }
            return hexString.ToString();
        }

        /// <summary>
        /// Must run before any Log method writes anything, because every Log method requires
        /// _IsSubscribed. Subscribing lets the mediator call the methods marked with EventHandler.
        /// </summary>
        public void Initialise()
        {
            _SyncRoot = new object();
            _IsSubscribed = false;
            lock (_SyncRoot)
            {
                if (!_IsSubscribed)
                {
                    EventMediatorFacade.Subscribe(this);
                    _IsSubscribed = true;
                }
            }
        }
        /// <summary>
        /// Marks the type as Disposing in the registry and unsubscribes under the lock, which stops
        /// the position and vector updates. The Log methods then write nothing until Initialise
        /// runs again and creates a new lock object.
        /// </summary>
        public void Shutdown()
        {
            lock (_SyncRoot)
            {
                SingletonRegistry.SetInstantiationState(MethodInfo.GetCurrentMethod().DeclaringType, InstantiationState.Disposing);
                if (_IsSubscribed)
                {
                    EventMediatorFacade.Unsubscribe(this);
                    _IsSubscribed = false;
                }
            }
            _SyncRoot = null;

        }
    }
}
