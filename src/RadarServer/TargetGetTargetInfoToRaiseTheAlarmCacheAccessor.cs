/*
 * Finds the first cached target whose status calls for an alarm and reports it as a TargetInfo, a
 * small pair of id and status. AccessCache scans the Targets rows in table order and stops at the
 * first match. When no row matches, it returns the default TargetInfo, whose IsZero is true, so
 * the result is never null.
 */
using System;
using System.Data;
using System.Transactions;
using Torrimex.Navsuite.DataCaching;

namespace Torrimex.Navsuite.RadarServer
{
    #region CLASS TargetInfo
    public class TargetInfo
    {
        private int _ServerTargetId;
        private TargetEnum _State;

        /// <summary>
        /// True only for the state None, which the default constructor sets together with id 0.
        /// </summary>
        public bool IsZero
        {
            get { return (_State == TargetEnum.None);}
        }

        public int ServerTargetId
        {
            get { return _ServerTargetId; }
        }

        public TargetEnum State
        {
            get { return _State;}
        }

        /// <summary>
        /// The integer state is cast straight to TargetEnum, with no range check.
        /// </summary>
        public TargetInfo(int id, int state)
        {
            _ServerTargetId = id;
            _State = (TargetEnum)state;
        }

        public TargetInfo()
            : this(0, (int)TargetEnum.None)
        {
        }
    }
    #endregion
    [Serializable]
	public class TargetGetTargetInfoToRaiseTheAlarmCacheAccessor :  BaseCacheAccessor
	{
		public TargetGetTargetInfoToRaiseTheAlarmCacheAccessor()
		{
            _RequiredDataSetName = typeof(Data.GlobalData.RadarTargets).FullName;
		}

        public override object AccessCache(DataSet dataSet)
        {
            TargetInfo info = new TargetInfo();
            // add transaction scope
            using (TransactionScope scope = new TransactionScope())
            {
                Data.GlobalData.RadarTargets data = dataSet as Data.GlobalData.RadarTargets;
                foreach (Data.GlobalData.RadarTargets.TargetsRow row in data.Targets)
                {
                    TargetEnum status = (TargetEnum)row.StatusType;
                    // Danger, Failed, Lost, OffScreen and OffScreenLost end the search: the inner
                    // break leaves the switch and the break after it leaves the loop. Every other
                    // status reaches continue, and the next row is checked.
                    switch (status)
                    {
                        case TargetEnum.Danger:
                        case TargetEnum.Failed:
                        case TargetEnum.Lost:
                        case TargetEnum.OffScreen:
                        case TargetEnum.OffScreenLost:
                            info = new TargetInfo(row.ServerTargetId, row.StatusType);
                            break;
                        default:
                            continue;
                    }
                    break;
                }
                scope.Complete();
            }
            return info;
        }
	}
}
