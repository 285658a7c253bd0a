using System;

namespace Torrimex.Navsuite.Geo
{
    /// <summary>
    /// Calculations on the globe.
    /// </summary>
    public class GlobeCalc
    {
        private static readonly GlobeCalc _NauticalMile = new GlobeCalc(1852.0 * 60.0 * 180.0 / Math.PI);

        private readonly double _RadiusInMeters;

        private GlobeCalc(double radiusInMeters)
        {
            _RadiusInMeters = radiusInMeters;
        }

        /// <summary>
        /// The calculator of the given earth model.
        /// </summary>
        public static GlobeCalc Instance(Curve curve)
        {
            return _NauticalMile;
        }

        /// <summary>
        /// The point reached by travelling the distance on the bearing along a great circle.
        /// </summary>
        public GlobePoint Travel(GlobePoint from, Angle bearing, Distance distance)
        {
            double arc = distance.InMeters / _RadiusInMeters;
            double course = bearing.InDeg * Math.PI / 180.0;
            double lat = Math.Asin(Math.Sin(from.Lat) * Math.Cos(arc) + Math.Cos(from.Lat) * Math.Sin(arc) * Math.Cos(course));
            double lon = from.Lon + Math.Atan2(Math.Sin(course) * Math.Sin(arc) * Math.Cos(from.Lat), Math.Cos(arc) - Math.Sin(from.Lat) * Math.Sin(lat));
            return new GlobePoint(Angle.Deg(lat * 180.0 / Math.PI), Angle.Deg(lon * 180.0 / Math.PI));
        }
    }
}
