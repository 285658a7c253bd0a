/*
 * Wraps a UDP sender whose address and port come from the cached RadarSettingsData, and frames
 * outgoing commands as a two-byte command code followed by a payload. The typed constructor stores
 * the settings prefix and calls Initialize. Initialize builds the UDPClient and wires its send and
 * error events back through this object. The constructor then subscribes to the mediator, so a
 * later settings refresh rebuilds the sender. Send, Stop, Close, SendCommand and Shutdown all
 * delegate to the current _Sender, so Initialize must have succeeded before any of them is called.
 */
using System;
using System.Text;
using System.Runtime.CompilerServices;

using Torrimex.Navsuite.EventMediator;
using Torrimex.Navsuite.EventMediatorInterface;
using Torrimex.Navsuite.EventMediatorPublishableEvents;
using Torrimex.Navsuite.DataCaching;
using Torrimex.Navsuite.Data.GlobalData;
using Torrimex.Navsuite.SetupProperties;
using Torrimex.Navsuite.Common;

using Torrimex.Toolkit.DisposableBase;

namespace Torrimex.Navsuite.RadarNetwork
{
    public abstract class NetCommander : DisposableBase, ISender
    {
        // Events
        public delegate void ErrorDataHandler(object sender, string e);
        public delegate void SendDataHandler(object sender, byte[] e);

        protected string _TypeName;
        [Disposable]
        protected ISender _Sender;

        public event NetCommander.SendDataHandler SendDataEvent;
        public event NetCommander.ErrorDataHandler ErrorDataEvent;

        #region Protected Method

        /// <summary>
        /// Takes the first two bytes of BitConverter.GetBytes(command), so only the low 16 bits
        /// survive, in the machine's byte order; on a little-endian host 50177 becomes 0x01, 0xC4.
        /// A null or empty data gives a bare two-byte packet, otherwise the payload is copied in
        /// from offset 2.
        /// </summary>
        protected virtual byte[] GetData(int command, byte[] data)
        {
            // install command
            int length = (((data != null) && (data.Length > 0)) ? (data.Length + 2) : 2);
            byte[] sendByte = new byte[length];
            Buffer.BlockCopy(BitConverter.GetBytes(command), 0, sendByte, 0, 2);
            // install data
            if (length > 2)
            {
                Buffer.BlockCopy(data, 0, sendByte, 2, data.Length);
            }

            return sendByte;
        }

        /// <summary>
        /// Re-raises the sender's notification with this object as sender, so subscribers see the
        /// commander rather than the UDPClient; the error handler below does the same.
        /// </summary>
        protected virtual void OnSendDataEvent(object sender, byte[] data)
        {
            if (SendDataEvent != null)
            {
                this.SendDataEvent(this, data);
            }
        }

        protected virtual void OnErrorDataEvent(object sender, string e)
        {
            if (this.ErrorDataEvent != null)
            {
                this.ErrorDataEvent(this, e);
            }
        }

        #endregion

        #region Public Method

        public void Send(byte[] data)
        {
            _Sender.Send(data);
        }

        public void Stop()
        {
            _Sender.Stop();
        }

        /// <summary>
        /// Only stops the sender; Shutdown is the member that calls Close on it.
        /// </summary>
        public override void Close()
        {
            _Sender.Stop();
        }

        public void SendCommand(int command, byte[] data)
        {
            _Sender.Send(GetData(command, data));
        }

        public void Shutdown()
        {
            _Sender.Close();
        }

        #endregion

        #region Constructor, detructor

        /// <summary>
        /// Leaves _TypeName and _Sender unset and makes no mediator subscription, so Initialize
        /// must be called before any send or stop method.
        /// </summary>
        public NetCommander()
        {

        }

        public NetCommander(string type)
            : base()
        {
            // _TypeName must be set before Initialize, which builds the setting names from it; if
            // Initialize throws, the mediator subscription below is never made.
            _TypeName = type;

            Initialize();

            // subscribe Cached data refreshed event
            EventMediatorFacade.Subscribe(this);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Mirrors the constructor's Subscribe and runs only on explicit disposal.
                EventMediatorFacade.Unsubscribe(this);
            }

            base.Dispose(disposing);
        }
        #endregion

        #region Event Handler

        [EventHandler(typeof(CachedDataSetRefreshedEventArgs))]
        private void Instance_CachedDataSetRefreshed(string dataSetName)
        {
            // Only a refresh of the RadarSettingsData set rebuilds the sender; refreshes of other
            // data sets are ignored.
            if (dataSetName == typeof(RadarSettingsData).FullName)
            {
                Initialize();
            }
        }

        #endregion

        #region Private Method

        public void Initialize()
        {
            //new Sender
            RadarSettingsData radarSettingData = DataCache.Instance.GetDataSet(typeof(RadarSettingsData)) as RadarSettingsData;

            if (radarSettingData != null)
            {
                //get IP address
                SimulateModeEnum mode = GlobalProperties.Instance.SimulateMode;
                // Real mode reads "<type>Address", any other mode reads "Simulator<type>Address";
                // for UDPRadarCommander that is UDPRadarCommanderAddress or
                // SimulatorUDPRadarCommanderAddress, and the port names follow the same pattern.
                string ipaddress = (mode == SimulateModeEnum.Real) ? (radarSettingData.Setting.FindBySettingName(_TypeName + "Address").SettingDefaultValue) : (radarSettingData.Setting.FindBySettingName("Simulator" + _TypeName + "Address").SettingDefaultValue);

                //get port data
                int port = (mode == SimulateModeEnum.Real) ? Convert.ToInt32(radarSettingData.Setting.FindBySettingName(_TypeName + "Port").SettingDefaultValue) : Convert.ToInt32(radarSettingData.Setting.FindBySettingName("Simulator" + _TypeName + "Port").SettingDefaultValue);

                // The previous sender is disposed before the new UDPClient is created, so a
                // refresh replaces it rather than keeping two.
                if (_Sender != null)
                {
                    IDisposable disposableSender = _Sender as IDisposable;
                    if (disposableSender != null)
                    {
                        disposableSender.Dispose();
                    }
                }

                // IPAddress.Parse throws FormatException on malformed address text, and that
                // happens after the old sender has already been disposed.
                _Sender = new UDPClient(_TypeName, System.Net.IPAddress.Parse(ipaddress), port);
            }
            else
            {
                // A missing RadarSettingsData in the cache throws both during construction and
                // during a refresh.
                throw new ApplicationException(_TypeName + " does not find settings");
            }

            if (_Sender is UDPClient)
            {
                UDPClient UDPSender = (UDPClient)_Sender;

                // The handlers are attached to each newly created sender, so send and error events
                // keep reaching subscribers after a refresh.
                UDPSender.SendDataEvent += new UDPClient.SendDataHandler(OnSendDataEvent);
                UDPSender.ErrorDataEvent += new UDPClient.ErrorDataHandler(OnErrorDataEvent);
            }
            else
            {
                throw new ApplicationException(_TypeName + " socket failed");
            }
        }

        #endregion
    }
}
