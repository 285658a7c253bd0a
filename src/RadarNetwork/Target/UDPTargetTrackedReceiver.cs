/*
 * Passes the name "UDPTargetTrackedReceiver" to its NetReceiver base.
 */
namespace Torrimex.Navsuite.RadarNetwork.Target
{
    public class UDPTargetTrackedReceiver : NetReceiver
    {
        public UDPTargetTrackedReceiver()
            : base("UDPTargetTrackedReceiver")
        {
        }
    }
}
