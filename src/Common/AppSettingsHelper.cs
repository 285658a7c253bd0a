using System;
using System.Configuration;

namespace Torrimex.Navsuite.Common
{
    /// <summary>
    /// Typed access to the application settings of App.config. A missing key reads as false or 0.
    /// </summary>
    public static class AppSettingsHelper
    {
        /// <summary>
        /// The TCP port of the radar server's remoting channel.
        /// </summary>
        public static int ServerPort
        {
            get { return GetInt("ServerPort"); }
        }

        /// <summary>
        /// Whether master status exceptions are thrown to the callers of the facades.
        /// </summary>
        public static bool RaiseMasterStatusExceptions
        {
            get { return GetBool("RaiseMasterStatusExceptions"); }
        }

        /// <summary>
        /// Whether a raised guard zone alarm is disarmed at the radar.
        /// </summary>
        public static bool EnableSendingCommandToCancelGZAlarm
        {
            get { return GetBool("EnableSendingCommandToCancelGZAlarm"); }
        }

        /// <summary>
        /// Whether every range from the radar is checked against the range table.
        /// </summary>
        public static bool RadarDoRangeCheckOnEveryChangeFromServer
        {
            get { return GetBool("RadarDoRangeCheckOnEveryChangeFromServer"); }
        }

        /// <summary>
        /// Whether the own ship's speed and course are sent to the radar network module.
        /// </summary>
        public static bool RadarSendSogCogToTheRadarNetworkModuleEnabled
        {
            get { return GetBool("RadarSendSogCogToTheRadarNetworkModuleEnabled"); }
        }

        /// <summary>
        /// The interval of the speed and course feed in milliseconds.
        /// </summary>
        public static int RadarSendSogCogToTheRadarNetworkModuleTimeInterval
        {
            get { return GetInt("RadarSendSogCogToTheRadarNetworkModuleTimeInterval"); }
        }

        /// <summary>
        /// The preferred speed type of the feed: 1 ground, 2 water.
        /// </summary>
        public static int RadarSendSogCogToTheRadarNetworkModuleSpeedTypePreferance
        {
            get { return GetInt("RadarSendSogCogToTheRadarNetworkModuleSpeedTypePreferance"); }
        }

        /// <summary>
        /// The preferred direction type of the feed: 1 course over ground, 2 heading.
        /// </summary>
        public static int RadarSendSogCogToTheRadarNetworkModuleDirectionTypePreferance
        {
            get { return GetInt("RadarSendSogCogToTheRadarNetworkModuleDirectionTypePreferance"); }
        }

        private static bool GetBool(string key)
        {
            string value = ConfigurationManager.AppSettings[key];
            return !string.IsNullOrEmpty(value) && Convert.ToBoolean(value);
        }

        private static int GetInt(string key)
        {
            string value = ConfigurationManager.AppSettings[key];
            return string.IsNullOrEmpty(value) ? 0 : Convert.ToInt32(value);
        }
    }
}
