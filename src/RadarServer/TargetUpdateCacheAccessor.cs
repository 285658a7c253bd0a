/*
 * Stores one tracked radar target in the RadarTargets cache and keeps its dynamic alarms in step
 * with its status. The constructor turns the target's readings into true bearing, course, distance
 * and speed, adds magnetic variation in magnetic mode, and projects a geographic position from the
 * own vessel's position. AccessCache updates or inserts the target row, appends a history point
 * and trims that target's history to the requested length. When the status changed, it clears the
 * alarm of the old status and raises the one for the new. Angles and speeds are handled as tenths,
 * divided by 10 before vectors are built and multiplied by 10 after.
 */
using System;
using System.Data;
using System.Transactions;
using Torrimex.Navsuite.AlarmManagement;
using Torrimex.Navsuite.ChannelManager;
using Torrimex.Navsuite.Core;
using Torrimex.Navsuite.Data.GlobalData;
using Torrimex.Navsuite.DataCaching;
using Torrimex.Navsuite.Geo;

namespace Torrimex.Navsuite.RadarServer
{
    [Serializable]
    public class TargetUpdateCacheAccessor : BaseCacheAccessor
    {
        #region PRIVATE MEMBERS
        /// <summary>
        /// Holds the target passed in; the constructor writes the derived true values into it, and
        /// AccessCache copies them into the cache.
        /// </summary>
        private TrackedTarget _Target;
        /// <summary>
        /// Maximum number of history rows kept for this target after the update.
        /// </summary>
        private int _HistoryLength;
        /// <summary>
        /// UTC time of construction, written to both the target row and the new history row.
        /// </summary>
        private DateTime _UpdateTime;
        /// <summary>
        /// Projected position, computed once in the constructor.
        /// </summary>
        GlobePoint _Position;
        #endregion
        #region CTOR

        public TargetUpdateCacheAccessor(TrackedTarget target, int historyLength)
        {
            _RequiredDataSetName = typeof(Data.GlobalData.RadarTargets).FullName;
            _Target = target;
            _UpdateTime = DateTime.UtcNow;
            _HistoryLength = historyLength;
            // Without an own vessel, no true values or position are derived, and the rest of the
            // constructor is skipped.
            if (NavSpace.Vessel == null)
                return;
            bool magMode = NRadarServer.Instance.IsBearingInMagMode;
            // Variation is in tenths of a degree, so a channel value of 2.5 gives 25. It stays 0
            // outside magnetic mode or when the Mag.Variation channel is missing or unavailable.
            int variation = 0;
            if (magMode)
            {
                IChannel variationChannel = ChannelManager.ChannelManager.Instance.GetUserChannelByID("Mag.Variation");
                if (variationChannel != null && variationChannel.IsAvailable)
                    variation = Convert.ToInt32(((double)variationChannel.CurrentValue)*10);
            }
            bool hasHeading = NavSpace.Vessel.HasReliableHeading();
            Vector groundVector = NavSpace.Vessel.GroundVector;
            Vector waterVector = NavSpace.Vessel.WaterVector;
            // Relative motion is read in tenths: RelCourse 900 and RelSpeed 50 give 90.0° at 5.0
            // m/s. Adding the ground vector gives the target's motion over ground.
            Vector targetVector = new Vector(Angle.Deg(Convert.ToDouble(target.RelCourse) / 10), Speed.MetersPerSecond(Convert.ToDouble(target.RelSpeed) / 10));
            Vector trueVector = targetVector + groundVector;
            // Own course through the water, in tenths plus variation, is used only to turn a
            // relative bearing into a true one. Without a reliable heading it is 0 and the
            // relative bearing is used unchanged.
            int waterCourse = (hasHeading) ? Convert.ToInt32(waterVector.Course.InDeg * 10) + variation : 0;
            // TrueTarget 1 means the target already reports true values, so only variation is
            // added to the angles. Otherwise RelBearing 450, with a water course of 90.0° and no
            // variation, gives TrueBearing 450 + 900 = 1350.
            _Target.TrueBearing = (target.TrueTarget == 1) ? target.TrueBearing + variation : target.RelBearing + waterCourse;
            _Target.TrueCourse = (target.TrueTarget == 1) ? target.TrueCourse + variation : Convert.ToInt32(trueVector.Course.InDeg * 10) + variation;
            _Target.TrueDistance = (target.TrueTarget == 1) ? target.TrueDistance : target.RelDistance;
            _Target.TrueSpeed = (target.TrueTarget == 1) ? target.TrueSpeed : Convert.ToInt32(trueVector.Speed.InMetersPerSecond * 10);
            // The position is reached by travelling from the vessel's position along
            // TrueBearing/10 degrees for TrueDistance metres, so TrueBearing and TrueDistance must
            // be final before this line.
            _Position = GlobeCalc.Instance(Curve.NauticalMile).Travel(NavSpace.Vessel.Position, Angle.Deg(Convert.ToDouble(_Target.TrueBearing) / 10), Distance.Meters(_Target.TrueDistance));
        }


        #endregion

        #region PRIVATE METHODS
        #region ALARM MANAGEMENT
        /// <summary>
        /// Clears the alarm tied to a status, keyed by the id's string form as given to
        /// RaiseDynamicAlarm. Failed and InvalidPosition share one alarm, as do OffScreen and
        /// OffScreenLost. Statuses without a case, such as None, clear nothing.
        /// </summary>
        private static void ClearAlarm(TargetEnum status, string key)
        {
            switch (status)
            {
                case TargetEnum.Danger:
                    AlarmManager.Instance.ClearDynamicAlarm("Radar.DangerousTarget", key);
                    break;

                case TargetEnum.Lost:
                    AlarmManager.Instance.ClearDynamicAlarm("Radar.TargetLost", key);
                    break;
                case TargetEnum.Failed:
                case TargetEnum.InvalidPosition:
                    AlarmManager.Instance.ClearDynamicAlarm("Radar.UnableToAcquireTarget", key);
                    break;
                case TargetEnum.OffScreen:
                    AlarmManager.Instance.ClearDynamicAlarm("Radar.TargetLostOutOfRange", key);
                    break;
                case TargetEnum.OffScreenLost:
                    AlarmManager.Instance.ClearDynamicAlarm("Radar.TargetLostOutOfRange", key);
                    break;
            }
        }

        /// <summary>
        /// Raises the alarm for a status with the target id and its string form; statuses without a
        /// case raise nothing.
        /// </summary>
        private static void RaiseAlarm(TargetEnum status, int targetId)
        {
            switch (status)
            {
                case TargetEnum.Danger:
                    AlarmManager.Instance.RaiseDynamicAlarm("Radar.DangerousTarget", targetId, targetId.ToString());

                    break;
                case TargetEnum.Lost:
                    AlarmManager.Instance.RaiseDynamicAlarm("Radar.TargetLost", targetId, targetId.ToString());

                    break;
                case TargetEnum.Failed:
                case TargetEnum.InvalidPosition:
                    AlarmManager.Instance.RaiseDynamicAlarm("Radar.UnableToAcquireTarget", targetId, targetId.ToString());
                    break;
                case TargetEnum.OffScreen:
                    AlarmManager.Instance.RaiseDynamicAlarm("Radar.TargetLostOutOfRange", targetId, targetId.ToString());
                    break;
                case TargetEnum.OffScreenLost:
                    AlarmManager.Instance.RaiseDynamicAlarm("Radar.TargetLostOutOfRange", targetId, targetId.ToString());
                    break;


            }
        }

        /// <summary>
        /// Acts only when the status changes. A new target arrives with oldStatus None, so nothing
        /// is cleared and only the new status's alarm is raised. OffScreen to OffScreenLost clears
        /// and then re-raises the same out-of-range alarm.
        /// </summary>
        private static void DoAlarm(TargetEnum oldStatus, TargetEnum newStatus, int targetId)
        {
            if (oldStatus != newStatus)
            {
                ClearAlarm(oldStatus, targetId.ToString());
                RaiseAlarm(newStatus, targetId);
            }
				    
        }
        #endregion
        # endregion

        #region IMPLEMENTATION OF IDataSetCacheAccessor

        public override object AccessCache(DataSet dataSet)
        {
            // add transaction scope
            TargetEnum oldStatus = TargetEnum.None;
            // oldStatus stays None when the target is not yet cached, which DoAlarm treats as a
            // first appearance.
            TargetEnum newStatus = (TargetEnum)_Target.StatusType;
            int key = _Target.ServerTargetId;
			using (TransactionScope scope = new TransactionScope())
            {
                
                RadarTargets data = dataSet as RadarTargets;
                RadarTargets.TargetsRow selRow = data.Targets.FindByServerTargetId(key);
                if (selRow != null)
                {
                    // The previous status is read before the row is overwritten, since every
                    // stored field, the status included, is replaced next.
                    oldStatus = (TargetEnum) selRow.StatusType;
                    selRow.Valid = _Target.Valid;
                    selRow.UpdateTime = _UpdateTime;
                    selRow.TrueTarget = _Target.TrueTarget;
                    selRow.TrueSpeed = _Target.TrueSpeed;
                    selRow.TrueInvalid = _Target._TrueInvalid;
                    selRow.TrueDistance = _Target.TrueDistance;
                    selRow.TrueCourse = _Target.TrueCourse;
                    selRow.TrueBearing = _Target.TrueBearing;
                    selRow.TowardsCPA = _Target.TowardsCPA;
                    selRow.TCPA = _Target.TCPA;
                    selRow.TargetType = _Target.TargetType;
                    selRow.TargetId = _Target.TargetId;
                    selRow.StatusType = _Target.StatusType;
                    selRow.CPA = _Target.CPA;
                    selRow.AutoAcquired = _Target.AutoAcquired;
                    selRow.RelBearing = _Target.RelBearing;
                    selRow.RelCourse = _Target.RelCourse;
                    selRow.RelDistance = _Target.RelDistance;
                    selRow.RelSpeed = _Target.RelSpeed;
                    selRow.PositionLatRad = _Position.Lat;
                    selRow.PositionLonRad = _Position.Lon;
                }
                else
                {
                    // A new row also needs ServerTargetId, the key that later lookups use.
                    RadarTargets.TargetsRow row = data.Targets.NewTargetsRow();
                    row.ServerTargetId = _Target.ServerTargetId;
                    row.Valid = _Target.Valid;
                    row.UpdateTime = _UpdateTime;
                    row.TrueTarget = _Target.TrueTarget;
                    row.TrueSpeed = _Target.TrueSpeed;
                    row.TrueInvalid = _Target._TrueInvalid;
                    row.TrueDistance = _Target.TrueDistance;
                    row.TrueCourse = _Target.TrueCourse;
                    row.TrueBearing = _Target.TrueBearing;
                    row.TowardsCPA = _Target.TowardsCPA;
                    row.TCPA = _Target.TCPA;
                    row.TargetType = _Target.TargetType;
                    row.TargetId = _Target.TargetId;
                    row.StatusType = _Target.StatusType;
                    row.CPA = _Target.CPA;
                    row.AutoAcquired = _Target.AutoAcquired;
                    row.RelBearing = _Target.RelBearing;
                    row.RelCourse = _Target.RelCourse;
                    row.RelDistance = _Target.RelDistance;
                    row.RelSpeed = _Target.RelSpeed;
                    row.PositionLatRad = _Position.Lat;
                    row.PositionLonRad = _Position.Lon;
                    data.Targets.AddTargetsRow(row);
                }

                // Each update adds one history point at the projected position, with the same
                // timestamp as the target row.
                RadarTargets.TargetsHistoryRow histRow = data.TargetsHistory.NewTargetsHistoryRow();
                histRow.ServerTargetId = _Target.ServerTargetId;
                histRow.UpdateTime = _UpdateTime;
                histRow.PositionLatRad = _Position.Lat;
                histRow.PositionLonRad = _Position.Lon;
                data.TargetsHistory.AddTargetsHistoryRow(histRow);

                // The count includes the point just added, so with a history length of 20 and 21
                // rows, nDelete is 1.
                RadarTargets.TargetsHistoryRow[] rowArray = data.TargetsHistory.Select("ServerTargetId =" + _Target.ServerTargetId) as RadarTargets.TargetsHistoryRow[];
                int nTotal = rowArray.GetLength(0);
                int nDelete = nTotal - _HistoryLength;
                if (nDelete > 0)
                {
                    // The view holds this target's rows in their original version, sorted by
                    // UpdateTime ascending, so its first nDelete entries are the oldest; Delete
                    // marks each of them as deleted.
                    DataView view = new DataView(data.TargetsHistory, "ServerTargetId =" + _Target.ServerTargetId, "UpdateTime", DataViewRowState.OriginalRows);
                    for (int i = 0; i < nDelete; i++)
                    {
                        view[i].Row.Delete();
                    }
                }
				// Alarms are updated after the data changes, while the scope is still open;
				// DoAlarm does nothing when the status is unchanged.
				scope.Complete();
                //edit the alarm
                DoAlarm(oldStatus, newStatus, key);
			}
            return null;
        }
        #endregion
    }   
}
