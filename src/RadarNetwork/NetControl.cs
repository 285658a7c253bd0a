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
            // typeSender must derive from NetCommander and have a public parameterless
            // constructor, or creation or the cast throws.
            NetCommander sender = (NetCommander)Activator.CreateInstance(typeSender);
            _Sender = sender;
            _TypeName = typeSender.Name;
            // Sender events are routed to this control's handlers, so the sender keeps a reference
            // back to this object.
            sender.SendDataEvent += new SendDataHandler(OnSendDataEvent);
            sender.ErrorDataEvent += new ErrorDataHandler(OnErrorDataEvent);
        }
    }
}
