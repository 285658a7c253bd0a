/*
 * Serializable history entry pairing a timestamp with a copied TrackedTarget value.
 */
using System;

namespace Torrimex.Navsuite.RadarServer
{
    /// <summary>
    /// TargetHistoryItem
    /// </summary>
    [Serializable]
    public struct TargetHistoryItem
    {
        public DateTime TimeStamp;
        public TrackedTarget Target;
    } ;
}
