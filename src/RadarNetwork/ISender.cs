/*
 * Declares a sender contract: send a byte array, stop, close.
 */
namespace Torrimex.Navsuite.RadarNetwork
{
    public interface ISender
	{
        void Send(byte[] data);

        void Stop();

        void Close();
    }
}
