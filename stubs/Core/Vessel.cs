// Stand-in for the own-ship sensors of Navsuite: position, motion and heading read from App.config
// (VesselLatitude, VesselLongitude, VesselCourseOverGround, VesselSpeedOverGround, VesselHeading,
// VesselSpeedThroughWater, VesselHeadingFromSensor).
using System;
using System.Configuration;
using Torrimex.Navsuite.Geo;

namespace Torrimex.Navsuite.Core
{
    /// <summary>
    /// The own ship.
    /// </summary>
    public class Vessel
    {
        /// <summary>
        /// The own ship's position.
        /// </summary>
        public GlobePoint Position
        {
            get { return new GlobePoint(Angle.Deg(Read("VesselLatitude")), Angle.Deg(Read("VesselLongitude"))); }
        }

        /// <summary>
        /// The motion over ground: course over ground and speed over ground in m/s.
        /// </summary>
        public Vector GroundVector
        {
            get { return new Vector(Angle.Deg(Read("VesselCourseOverGround")), Speed.MetersPerSecond(Read("VesselSpeedOverGround"))); }
        }

        /// <summary>
        /// The motion through the water: heading and speed through the water in m/s.
        /// </summary>
        public Vector WaterVector
        {
            get { return new Vector(Angle.Deg(Read("VesselHeading")), Speed.MetersPerSecond(Read("VesselSpeedThroughWater"))); }
        }

        /// <summary>
        /// Whether the heading comes from a sensor.
        /// </summary>
        public bool HeadingFromSensor
        {
            get { return Convert.ToBoolean(ConfigurationManager.AppSettings["VesselHeadingFromSensor"] ?? "false"); }
        }

        /// <summary>
        /// Whether the heading is reliable: it comes from a sensor.
        /// </summary>
        public bool HasReliableHeading()
        {
            return HeadingFromSensor;
        }

        private static double Read(string key)
        {
            return Convert.ToDouble(ConfigurationManager.AppSettings[key] ?? "0", System.Globalization.CultureInfo.InvariantCulture);
        }
    }
}
