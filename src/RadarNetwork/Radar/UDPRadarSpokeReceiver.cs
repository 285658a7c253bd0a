/*
 * Binds a receiver to the UDPRadarSpokeReceiver settings, with a receive buffer size taken from
 * application configuration.
 */
using System;
using System.Configuration;
namespace Torrimex.Navsuite.RadarNetwork.Radar
{
	public class UDPRadarSpokeReceiver : NetReceiver
	{
		/// <summary>
		/// Reads RadarSpokesBuffer from appSettings and uses 131072 when the key is absent;
		/// "262144" gives 262144, and any conversion failure is rethrown as ApplicationException.
		/// </summary>
		private static int ReceiveBufferSize
		{
            get
            {
                int receiveBufferSize = 131072;
                try
                {
                    receiveBufferSize = Convert.ToInt32(ConfigurationManager.AppSettings["RadarSpokesBuffer"] ?? receiveBufferSize.ToString());
                }
                catch
                {
                    throw new ApplicationException("Configuraion data does not contain key RadarSpokesBuffer");
                }
                return receiveBufferSize;
            }
        }
 
		public UDPRadarSpokeReceiver() : base("UDPRadarSpokeReceiver", ReceiveBufferSize)
		{
		}
	}
}
