using System;

namespace Torrimex.Navsuite.RadarNetwork
{
    /// <summary>
    /// This class extends the NetCommander class.
    /// </summary>
    public class NetControl : NetCommander
    {

        public NetControl() { }

        /// <summary>
        /// Constructor : creates the sender of the given type and
        /// hooks its data and error events.
        /// </summary>
        /// <param name="typeSender">Sender Type</param>
        public NetControl(Type typeSender)
        {
            _Sender = (NetCommander)Activator.CreateInstance(typeSender);
            _TypeName = typeSender.Name;
            _Sender.SendDataEvent += new SendDataHandler(OnSendDataEvent);
            _Sender.ErrorDataEvent += new ErrorDataHandler(OnErrorDataEvent);
        }
    }
}
