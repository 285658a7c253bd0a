using System;

namespace Torrimex.Navsuite.Geo
{
    /// <summary>
    /// A motion: a course and a speed.
    /// </summary>
    [Serializable]
    public struct Vector
    {
        private Angle _Course;
        private Speed _Speed;

        /// <summary>
        /// A motion on the course at the speed.
        /// </summary>
        public Vector(Angle course, Speed speed)
        {
            _Course = course;
            _Speed = speed;
        }

        /// <summary>
        /// The course, 0 to 360 degrees from north.
        /// </summary>
        public Angle Course
        {
            get { return _Course; }
        }

        /// <summary>
        /// The speed.
        /// </summary>
        public Speed Speed
        {
            get { return _Speed; }
        }

        /// <summary>
        /// The vector sum of two motions.
        /// </summary>
        public static Vector operator +(Vector a, Vector b)
        {
            double north = North(a) + North(b);
            double east = East(a) + East(b);
            double course = Math.Atan2(east, north) * 180.0 / Math.PI;
            if (course < 0)
            {
                course += 360.0;
            }
            return new Vector(Angle.Deg(course), Speed.MetersPerSecond(Math.Sqrt(north * north + east * east)));
        }

        private static double North(Vector v)
        {
            return v._Speed.InMetersPerSecond * Math.Cos(v._Course.InDeg * Math.PI / 180.0);
        }

        private static double East(Vector v)
        {
            return v._Speed.InMetersPerSecond * Math.Sin(v._Course.InDeg * Math.PI / 180.0);
        }
    }
}
