/*
 * Adds no message handling of its own to NetState. The parameterless constructor passes
 * UDPTargetTrackedReceiver as the receiver type, while the other constructor takes one from the
 * caller.
 */
using System;
using Torrimex.Navsuite.Logging;
using Torrimex.Toolkit.ExceptionManagement;
using System.Runtime.Remoting.Lifetime;
using System.Runtime.Remoting;

namespace Torrimex.Navsuite.RadarNetwork.Target
{
    public class TargetTrackedReceiver : NetState
    {
        public TargetTrackedReceiver(Type typeReceiver)
            : base(typeReceiver)
        {
        }

        public TargetTrackedReceiver()
            : base(typeof(UDPTargetTrackedReceiver))
        {
        }

    }
}
