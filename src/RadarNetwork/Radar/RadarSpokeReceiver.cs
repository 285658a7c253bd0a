/*
 * Receives radar spoke data by handing a receiver type to the NetState base; the parameterless
 * constructor picks UDPRadarSpokeReceiver as that type.
 */
using System;
using Torrimex.Navsuite.Common;
using Torrimex.Toolkit.NetworkTools;
using Torrimex.Navsuite.Logging;
using Torrimex.Toolkit.ExceptionManagement;

namespace Torrimex.Navsuite.RadarNetwork.Radar
{
    public class RadarSpokeReceiver: NetState
    {        
        /// <summary>
        /// Passes each received byte array unchanged to the NetState handler, so received data is
        /// handled exactly as in the base.
        /// </summary>
        protected override void  OnReceivedDataEvent(object sender, byte[] e)
        {
            base.OnReceivedDataEvent(sender, e);
        }

        /// <summary>
        /// set state with paarmeters
        /// </summary>
        /// <param name="typeReceiver"></param>
        public RadarSpokeReceiver(Type typeReceiver)
            : base(typeReceiver)
        {
        }

        /// <summary>
        /// RadarSpokeReceiver default constructor
        /// </summary>
        public RadarSpokeReceiver()
            :this(typeof(UDPRadarSpokeReceiver))
        {
        }
    }
}
