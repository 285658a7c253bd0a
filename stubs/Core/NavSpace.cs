// Stand-in for the own-ship sensors of Navsuite: the own ship comes from App.config. Once the program
// starts it, it publishes the own ship every second, as Navsuite's sensors do: PositionChangedEventArgs,
// GroundVectorChangedEventArgs and WaterVectorChangedEventArgs.
using System.Threading;
using Torrimex.Navsuite.EventMediator;
using Torrimex.Navsuite.EventMediatorPublishableEvents;
using Torrimex.Navsuite.VoyageControl;

namespace Torrimex.Navsuite.Core
{
    /// <summary>
    /// The navigation space: the own ship.
    /// </summary>
    public static class NavSpace
    {
        private static readonly Vessel _Vessel = new Vessel();
        private static Timer _Sensors;

        /// <summary>
        /// The own ship.
        /// </summary>
        public static Vessel Vessel
        {
            get { return _Vessel; }
        }

        /// <summary>
        /// Starts publishing the own ship's position, ground vector and water vector every second.
        /// </summary>
        public static void Start()
        {
            _Sensors = new Timer(new TimerCallback(Publish), null, 0, 1000);
        }

        private static void Publish(object state)
        {
            EventMediatorFacade.Publish(new PositionChangedEventArgs(_Vessel.Position, PositionStatus.Valid, 0));
            EventMediatorFacade.Publish(new GroundVectorChangedEventArgs(_Vessel.GroundVector));
            EventMediatorFacade.Publish(new WaterVectorChangedEventArgs(_Vessel.WaterVector, _Vessel.HeadingFromSensor));
        }
    }
}
