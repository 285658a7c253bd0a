using System;
using System.Configuration;
using System.Globalization;
using Torrimex.Navsuite.EventMediator;
using Torrimex.Navsuite.EventMediatorPublishableEvents;
using Torrimex.Navsuite.Geo;

namespace Torrimex.Navsuite.SetupProperties
{
    /// <summary>
    /// The installation setup of the radar, read from App.config.
    /// </summary>
    public class GlobalProperties
    {
        private static readonly GlobalProperties _Instance = new GlobalProperties();

        private SimulateModeEnum _SimulateMode;

        private GlobalProperties()
        {
            _SimulateMode = (SimulateModeEnum)Enum.Parse(typeof(SimulateModeEnum), Read("SimulateMode", "Real"));
        }

        /// <summary>
        /// The single instance.
        /// </summary>
        public static GlobalProperties Instance
        {
            get { return _Instance; }
        }

        /// <summary>
        /// Whether the real radar or the simulator is used. Setting it publishes SimulateModeChangedEventArgs.
        /// </summary>
        public SimulateModeEnum SimulateMode
        {
            get { return _SimulateMode; }
            set
            {
                _SimulateMode = value;
                EventMediatorFacade.Publish(new SimulateModeChangedEventArgs(value));
            }
        }

        /// <summary>
        /// The height of the antenna above the water.
        /// </summary>
        public Distance RadarAntennaHeight
        {
            get { return Distance.Meters(Convert.ToDouble(Read("RadarAntennaHeightInMeters", "0"), CultureInfo.InvariantCulture)); }
        }

        /// <summary>
        /// The zero bearing offset of the antenna.
        /// </summary>
        public int RadarZeroAzimuth
        {
            get { return Convert.ToInt32(Read("RadarZeroAzimuth", "0")); }
        }

        /// <summary>
        /// The park position of an open array antenna.
        /// </summary>
        public Angle RadarOpenArrayParkingAngle
        {
            get { return Angle.Deg(Convert.ToDouble(Read("RadarOpenArrayParkingAngleInDeg", "0"), CultureInfo.InvariantCulture)); }
        }

        /// <summary>
        /// The zero range offset of the radar.
        /// </summary>
        public int RadarRangeOffset
        {
            get { return Convert.ToInt32(Read("RadarRangeOffset", "0")); }
        }

        /// <summary>
        /// What the radar does when the server initialises it. A word that names no action gives a value
        /// outside <see cref="PowerOnAction"/>, for which the server takes its default action.
        /// </summary>
        public PowerOnAction RadarPowerOnAction
        {
            get
            {
                PowerOnAction action;
                return Enum.TryParse(Read("RadarPowerOnAction", "Standby"), out action) ? action : (PowerOnAction)(-1);
            }
        }

        /// <summary>
        /// How long the history of a target is kept.
        /// </summary>
        public int RadarTargetsHistoryLengthInSec
        {
            get { return Convert.ToInt32(Read("RadarTargetsHistoryLengthInSec", "60")); }
        }

        /// <summary>
        /// The time of one antenna sweep.
        /// </summary>
        public int RadarSweepTimeInMS
        {
            get { return Convert.ToInt32(Read("RadarSweepTimeInMS", "2400")); }
        }

        private static string Read(string key, string defaultValue)
        {
            string value = ConfigurationManager.AppSettings[key];
            return string.IsNullOrEmpty(value) ? defaultValue : value;
        }
    }
}
