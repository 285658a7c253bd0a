/*
 * Receives UDP data from an endpoint read from the cached radar settings, and re-raises the data
 * and errors as its own events. A constructor given a type name stores the name and buffer size,
 * builds the inner UDPClient through Initialize, then subscribes to the event mediator. When
 * RadarSettingsData is refreshed, the client is rebuilt and restarted if it was listening. Listen,
 * Stop and Close forward to the inner receiver and keep the listening flag that this restart
 * depends on.
 */
using System;
using System.Configuration;
using System.Net;
using Torrimex.Navsuite.Common;
using Torrimex.Navsuite.Core;
using Torrimex.Navsuite.Data.GlobalData;
using Torrimex.Navsuite.DataCaching;
using Torrimex.Navsuite.EventMediator;
using Torrimex.Navsuite.EventMediatorInterface;
using Torrimex.Navsuite.EventMediatorPublishableEvents;
using Torrimex.Navsuite.SetupProperties;
using Torrimex.Toolkit.DisposableBase;

namespace Torrimex.Navsuite.RadarNetwork
{
	public abstract class NetReceiver : DisposableBase,  IReceiver
	{
		#region DELEGATES

        public delegate void ReceivedDataHandler(object sender, byte[] e);
        public delegate void ErrorDataHandler(object sender, string e);
        
        #endregion
        #region PRIVATE MEMBERS
        
        [Disposable]
        protected IReceiver _Receiver;
		
		/// <summary>
		/// Set by Listen and cleared by Stop and Close; after a settings refresh it decides whether
		/// the rebuilt receiver is started again.
		/// </summary>
		private bool _IsListening;
		/// <summary>
		/// Prefix of the setting names that Initialize looks up; also the name given to each
		/// UDPClient and used in exception messages.
		/// </summary>
		protected string _TypeName;
		/// <summary>
		/// Stays -1 unless a derived class passes a size, and is passed as is to UDPClient.
		/// </summary>
		private int _BufferSize = -1;
		#endregion

		#region VIRTUAL METHODS

        /// <summary>
        /// The original sender is dropped, so subscribers always get this NetReceiver as sender,
        /// never the inner client.
        /// </summary>
        protected virtual void OnReceivedDataEvent(object sender, byte[] data)
        {
	        if (ReceivedDataEvent != null)
            {
                ReceivedDataEvent(this, data);
            }
        }

        protected virtual void OnErrorDataEvent(object sender, string e)
        {
	        if (ErrorDataEvent != null)
            {
                ErrorDataEvent(this, e);	
            }				
        }

		#endregion

		#region EVENTS
		public event ReceivedDataHandler ReceivedDataEvent;
		public event ErrorDataHandler ErrorDataEvent;
		#endregion
        #region IMPLEMENTATION of IReceiver INTERFACE

        public virtual void Stop()
        {
            _Receiver.Stop();
            _IsListening = false;
        }

        public virtual void Listen()
        {
            _Receiver.Listen();
            _IsListening = true;
        }

        public override void Close()
        {
	        _Receiver.Close();
	        _IsListening = false;
        }

        #endregion
        #region CTOR

        /// <summary>
        /// Sets nothing up: no receiver, no settings lookup and no mediator subscription, so a
        /// derived class using it must assign _Receiver itself.
        /// </summary>
        public NetReceiver()
        {
	        
        }


        public NetReceiver(string type) : this(type, -1)
        {
	       
        }

        public NetReceiver(string type, int bufferSize)
        {
            _TypeName = type;
            _BufferSize = bufferSize;
            // Initialize runs first, so missing settings throw from the constructor before the
            // subscription is made.
            Initialize();
            EventMediatorFacade.Subscribe(this);
        }

		#endregion

        [EventHandler(typeof(CachedDataSetRefreshedEventArgs))]
        private void Instance_CachedDataSetRefreshed(string dataSetName)
        {
            // Only a refresh of RadarSettingsData rebuilds the receiver. Initialize disposes the
            // old receiver, and Listen is called on the new one when this receiver was listening.
            if (dataSetName == typeof(RadarSettingsData).FullName)
            {
                Initialize();
                if (_IsListening)
                    _Receiver.Listen();
            }
        }

        #region PRIVATE METHODS
		protected override void Dispose(bool disposing)
        {
			if (disposing)
            {
                EventMediatorFacade.Unsubscribe(this);
            }			
            base.Dispose(disposing);
        }

        public void Initialize()
        {
            RadarSettingsData radarData =DataCache.Instance.GetDataSet(typeof(RadarSettingsData)) as RadarSettingsData;        
            if (radarData != null)
            {
                SimulateModeEnum simulatorFlag = GlobalProperties.Instance.SimulateMode;
                
                // The setting names depend on the mode: for "UDPTargetReceiver" in Real mode they
                // are "UDPTargetReceiverAddress" and "UDPTargetReceiverPort", and in any other
                // mode "SimulatorUDPTargetReceiverAddress" and "SimulatorUDPTargetReceiverPort".
                string address = (simulatorFlag == SimulateModeEnum.Real) ? radarData.Setting.FindBySettingName(_TypeName+ "Address").SettingDefaultValue
                    : radarData.Setting.FindBySettingName("Simulator"+_TypeName+"Address").SettingDefaultValue;
                int port = (simulatorFlag == SimulateModeEnum.Real) ? Convert.ToInt32(radarData.Setting.FindBySettingName(_TypeName + "Port").SettingDefaultValue)
                    : Convert.ToInt32(radarData.Setting.FindBySettingName("Simulator" + _TypeName + "Port").SettingDefaultValue);
                    
               
                // Any previous receiver that implements IDisposable is disposed before it is
                // replaced.
                if (_Receiver != null)
                {
                    IDisposable disposableReceiver = _Receiver as IDisposable;
                    if (disposableReceiver != null)
                        disposableReceiver.Dispose();
                }
                
                _Receiver = new UDPClient(_TypeName, IPAddress.Parse(address),
                               port, _BufferSize);
            }
            else
            {
                throw new ApplicationException(_TypeName + "  does not find settings");
            }
            
            UDPClient client = _Receiver as UDPClient;
            if (client != null)
            {
	            client.ReceivedDataEvent += OnReceivedDataEvent;
	            client.ErrorDataEvent += OnErrorDataEvent;
            }
            else
            {
	            throw new ApplicationException(_TypeName + "  socket failed");
            }
        }	
		#endregion
	}
}
