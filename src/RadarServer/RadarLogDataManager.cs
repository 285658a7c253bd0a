/*
 * Gathers the latest vessel position, ground speed and heading from mediator events into one
 * shared RadarLogData. It also copies the radar's range and pulse settings from decoded setup
 * packets into that snapshot. When logging is enabled, each spoke packet is added as hex and the
 * whole snapshot is written through the Radar trace filter. All reads and writes of the snapshot
 * and the logging flag happen inside lock(_Data), so event threads and packet callers never
 * interleave partial updates.
 */
using System;

using Torrimex.Navsuite.Geo;
using Torrimex.Navsuite.Logging;
using Torrimex.Navsuite.TraceLoggingFilters;
using Torrimex.Navsuite.EventMediator;
using Torrimex.Navsuite.EventMediatorInterface;
using Torrimex.Navsuite.EventMediatorPublishableEvents;
using Torrimex.Navsuite.VoyageControl;

namespace Torrimex.Navsuite.RadarServer
{
    public class RadarLogDataManager : IDisposable
    {

        /// <summary>
        /// Static, so every manager instance writes to the same filter.
        /// </summary>
        public static TraceLogFilter TraceLogFilter = TraceLogFilters.Radar;

        // object which keeps information to log
        private RadarLogData _Data = new RadarLogData();

        // Formats radarlogdata object to be output.
        private RadarLogFormatInfo _Formatter = new RadarLogFormatInfo();

        // Turns logging on and off.
        private bool _IsLoggingEnable;

        public RadarLogDataManager()
        {
            // subscribe events.
            EventMediatorFacade.Subscribe(this);
        }

        public void Dispose()
        {
            // unsubscribe all event captured.
            Torrimex.Navsuite.EventMediator.EventMediatorFacade.Unsubscribe(this);
            // After this, lock(_Data) in any method throws ArgumentNullException, so no call may
            // follow Dispose.
            _Data = null;
            _Formatter = null;
        }

        public void StartLogging()
        {
            // The flag shares the snapshot's lock, so a spoke that is already being logged
            // finishes before logging stops.
            lock (_Data)
            {
                _IsLoggingEnable = true;
            }
        }

        public void StopLogging()
        {
            lock (_Data)
            {
                _IsLoggingEnable = false;
            }
        }

        public void SetRadarConfigData(byte[] receivedData)
        {
            lock (_Data)
            {
                // struct convertorで処理する
                StructConvertor.BytesToRadarConfiguration(receivedData);
            }
        }

        #region Event Handlers

        [EventHandler(typeof(PositionChangedEventArgs))]
        private void PositionChanged(Torrimex.Navsuite.Geo.GlobePoint pos, Torrimex.Navsuite.VoyageControl.PositionStatus status, int info)
        {
            lock (_Data)
            {
                _Data.VesselPosition = pos;
            }
        }

        [EventHandler(typeof(GroundVectorChangedEventArgs))]
        private void VectorChanged(Torrimex.Navsuite.Geo.Vector vec)
        {
            lock (_Data)
            {
                // Speed comes from the ground vector, while the heading below comes from the water
                // vector's course.
                _Data.SpeedInMPerSec = vec.Speed.InMetersPerSecond;
            }
        }

        [EventHandler(typeof(WaterVectorChangedEventArgs))]
        private void OnHeadingChanged(Torrimex.Navsuite.Geo.Vector waterVector, bool heading)
        {
            lock (_Data)
            {
                _Data.IsHeadingFromSensorsAvailable = heading;
                Angle angle = waterVector.Course;
                _Data.HeadingInDeg = angle.InDeg;
            }
        }

        /// <summary>
        /// Updates the snapshot whether or not logging is on, so the first logged spoke already
        /// carries the current range and pulse values.
        /// </summary>
        public void SetRadarSetupData(byte[] receivedData)
        {
            lock (_Data)
            {
                // struct convertorで処理してstruct構造体へ入れる
                RadarSetup data = StructConvertor.BytesToRadarSetup(receivedData);
                _Data.RangeInM = data.Range;
                _Data.PulseType = data.PulsWidthType;
                _Data.PulseInNS = data.PulsWidthNS;
            }
        }

        public void SetRadarSpokeData(byte[] bytes)
        {
            lock (_Data)
            {
                // Spokes received while logging is off are discarded, and SpokesPacket keeps its
                // previous value.
                if (_IsLoggingEnable)
                {
                    // objectにspokeデータに関する新しいデータを入れる
                    _Data.NewSpokesReceived(bytes);
                    // ロギング
                    string str = string.Format(_Formatter, "{0}", _Data);
                    // The text came from RadarLogFormatInfo as one line per field, and it is
                    // written while the lock is held, so each logged snapshot is consistent.
                    RadarLogDataManager.TraceLogFilter.WriteLine(System.Diagnostics.TraceLevel.Info, str);
                }
            }
        }

        #endregion
    }
}
