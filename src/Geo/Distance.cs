using System;

namespace Torrimex.Navsuite.Geo
{
    /// <summary>
    /// A distance.
    /// </summary>
    [Serializable]
    public struct Distance
    {
        private double _Meters;

        /// <summary>
        /// A distance of the given metres.
        /// </summary>
        public static Distance Meters(double meters)
        {
            Distance distance = new Distance();
            distance._Meters = meters;
            return distance;
        }

        /// <summary>
        /// The distance in metres.
        /// </summary>
        public double InMeters
        {
            get { return _Meters; }
        }
    }
}
