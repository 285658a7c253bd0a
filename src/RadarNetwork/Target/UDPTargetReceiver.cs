/*
 * Binds a receiver to the UDPTargetReceiver settings with the default buffer size.
 */
namespace Torrimex.Navsuite.RadarNetwork.Target
{
	public class UDPTargetReceiver : NetReceiver
	{
		public UDPTargetReceiver() : base("UDPTargetReceiver")
		{
		}
	}
}
