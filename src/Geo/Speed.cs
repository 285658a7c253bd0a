using System;

namespace Torrimex.Navsuite.Geo
{
    /// <summary>
    /// A speed.
    /// </summary>
    [Serializable]
    public struct Speed
    {
        private double _MetersPerSecond;

        /// <summary>
        /// A speed of the given metres per second.
        /// </summary>
        public static Speed MetersPerSecond(double metersPerSecond)
        {
            Speed speed = new Speed();
            speed._MetersPerSecond = metersPerSecond;
            return speed;
        }

        /// <summary>
        /// The speed in metres per second.
        /// </summary>
        public double InMetersPerSecond
        {
            get { return _MetersPerSecond; }
        }
    }
}
