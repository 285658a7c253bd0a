/*
 * Passes the name "UDPTargetCommander" to its NetCommander base.
 */
namespace Torrimex.Navsuite.RadarNetwork.Target
{
    public class UDPTargetCommander : NetCommander
    {
        public UDPTargetCommander()
            : base("UDPTargetCommander")
        {
        }
    }
}
