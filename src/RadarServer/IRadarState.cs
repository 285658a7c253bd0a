/*
 * Radar state contract; StateChanged takes its current state by ref, so it can replace the
 * caller's object.
 */
namespace Torrimex.Navsuite.RadarServer
{
    /// <summary>
    /// IRadarState
    /// </summary>
    public interface IRadarState
    {
        bool InitialisationRequired { get; set; }

        NerworkRadarStateEnum CurrentState { get; }

        void StateChanged(ref IRadarState current, NerworkRadarStateEnum newState);
    }
}
