using System;

namespace Torrimex.Navsuite.Geo
{
    /// <summary>
    /// An angle.
    /// </summary>
    [Serializable]
    public struct Angle : IFormattable
    {
        private double _Degrees;

        /// <summary>
        /// An angle of the given degrees.
        /// </summary>
        public static Angle Deg(double degrees)
        {
            Angle angle = new Angle();
            angle._Degrees = degrees;
            return angle;
        }

        /// <summary>
        /// The angle in degrees.
        /// </summary>
        public double InDeg
        {
            get { return _Degrees; }
        }

        /// <summary>
        /// Formats the angle in degrees.
        /// </summary>
        public string ToString(string format, IFormatProvider formatProvider)
        {
            return _Degrees.ToString(format, formatProvider);
        }
    }
}
