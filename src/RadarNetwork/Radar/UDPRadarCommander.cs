/*
 * Commander whose setting names are prefixed "UDPRadarCommander", such as UDPRadarCommanderPort or
 * SimulatorUDPRadarCommanderPort.
 */
namespace Torrimex.Navsuite.RadarNetwork.Radar
{
    public class UDPRadarCommander : NetCommander
    {
        #region Constructor

        /// <summary>
        /// Constructor for UDPRadarCommander
        /// </summary>
        public UDPRadarCommander()
            : base("UDPRadarCommander")
        {

        }

        #endregion Constructor
    }
}
