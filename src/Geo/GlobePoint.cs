using System;

namespace Torrimex.Navsuite.Geo
{
    /// <summary>
    /// A position on the globe, latitude and longitude in radians.
    /// </summary>
    [Serializable]
    public struct GlobePoint
    {
        private double _Lat;
        private double _Lon;

        /// <summary>
        /// A position at the latitude and longitude.
        /// </summary>
        public GlobePoint(Angle lat, Angle lon)
        {
            _Lat = lat.InDeg * Math.PI / 180.0;
            _Lon = lon.InDeg * Math.PI / 180.0;
        }

        /// <summary>
        /// The latitude in radians.
        /// </summary>
        public double Lat
        {
            get { return _Lat; }
        }

        /// <summary>
        /// The longitude in radians.
        /// </summary>
        public double Lon
        {
            get { return _Lon; }
        }

        /// <summary>
        /// The latitude.
        /// </summary>
        public Angle LatAngle
        {
            get { return Angle.Deg(_Lat * 180.0 / Math.PI); }
        }

        /// <summary>
        /// The longitude.
        /// </summary>
        public Angle LonAngle
        {
            get { return Angle.Deg(_Lon * 180.0 / Math.PI); }
        }

        /// <summary>
        /// The latitude and longitude in degrees.
        /// </summary>
        public override string ToString()
        {
            return string.Format("{0:0.000000}, {1:0.000000}", LatAngle.InDeg, LonAngle.InDeg);
        }
    }
}
