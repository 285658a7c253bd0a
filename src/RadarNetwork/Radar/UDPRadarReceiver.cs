/*
 * Names this NetReceiver "UDPRadarReceiver" through its base constructor.
 */
namespace Torrimex.Navsuite.RadarNetwork.Radar
{
    public class UDPRadarReceiver : NetReceiver
    {
        public UDPRadarReceiver()
            : base("UDPRadarReceiver")
        {
        }
    }
}
