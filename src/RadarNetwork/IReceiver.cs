/*
 * Declares a receiver contract with listen, stop and close operations.
 */
namespace Torrimex.Navsuite.RadarNetwork
{
    public interface IReceiver
	{
        void Listen();

        void Stop();

        void Close();
    }
}
