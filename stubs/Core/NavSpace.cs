// Stand-in for the own-ship sensors of Navsuite: the own ship comes from App.config.
namespace Torrimex.Navsuite.Core
{
    /// <summary>
    /// The navigation space: the own ship.
    /// </summary>
    public static class NavSpace
    {
        private static readonly Vessel _Vessel = new Vessel();

        /// <summary>
        /// The own ship.
        /// </summary>
        public static Vessel Vessel
        {
            get { return _Vessel; }
        }
    }
}
