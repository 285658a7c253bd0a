using System;
using System.Collections.Generic;
using Torrimex.Navsuite.RadarNetwork.Target;
using Torrimex.Toolkit.DisposableBase;

namespace Torrimex.Navsuite.RadarServer
{
    public class TargetListManager : DisposableBase
    {
        /// <summary>
        /// Only HasMaxTargets consults this limit; UpdateTarget adds entries beyond it.
        /// </summary>
        private const int _MaxTargetNumber = 10;
        [Disposable]
        private Dictionary<string, TrackedTarget> _TargetList;
        private int _NextAvailableNumber;
        [Disposable]
        private Object _Lock = new Object();

        // constructor
        public TargetListManager()
            : base()
        {
            _NextAvailableNumber = 0;
            _TargetList = new Dictionary<string, TrackedTarget>();
        }

        /// <summary>
        /// Check if the total number of number has reached the max allowed.
        /// </summary>
        /// <returns></returns>
        public bool HasMaxTargets()
        {
            bool result;
            lock (_TargetList)
            {
                result = (_TargetList.Count >= _MaxTargetNumber);
            }
            return result;
        }

        /// <summary>
        /// The value the next NextAvailableNumber read returns, read without consuming it.
        /// </summary>
        public int Current
        {
            get
            {
                int current;
                lock (_TargetList)
                {
                    current = _NextAvailableNumber;
                }
                return current;
            }
        }

        /// <summary>
        /// Get the next available number avaiable. 
        /// If it had reached the maximum number, the number start again from 0.
        /// And every target of the current list will have its ID reset
        /// </summary>
        public int NextAvailableNumber
        {
            get
            {
                TrackedTarget target;
                int nextNumber;
                lock (_TargetList)
                {
                    try
                    {
                        // The post-increment returns the old value. checked throws only at
                        // int.MaxValue, before the store, and the numbering then restarts in the
                        // catch.
                        nextNumber = checked(_NextAvailableNumber++);
                    }
                    catch (System.OverflowException)
                    {
                        // On overflow every listed target is renumbered from 0 and the next id
                        // follows them. With 3 targets they get 0, 1 and 2, the call returns 3,
                        // and Current becomes 4.
                        _NextAvailableNumber = 0;
                        // Keys are copied first because writing through the indexer while
                        // enumerating Keys throws InvalidOperationException.
                        foreach (string key in new List<string>(_TargetList.Keys))
                        {
                            target = _TargetList[key];
                            target.TargetId = _NextAvailableNumber++;
                            // Stored back so the dictionary holds the renumbered value.
                            _TargetList[key] = target;
                        }
                        nextNumber = _NextAvailableNumber++;
                    }
                }
                return nextNumber;
            }
        }

        /// <summary>
        /// Remove a target from the dictionary, by providing the key of the target that needed to be removed
        /// </summary>
        /// <param name="key">string</param>
        /// <returns>A status indicating if the remove is succesfull or not</returns>
        public bool RemoveTarget(string key)
        {
            bool returnStatus;
            lock (_TargetList)
            {
                // Returns false for a missing key instead of throwing.
                if ((_TargetList.Count > 0) && (_TargetList.ContainsKey(key)))
                {
                    _TargetList.Remove(key);
                    returnStatus = true;
                }
                else
                {
                    returnStatus = false;
                }
            }
            return returnStatus;
        }

        /// <summary>
        /// Remove all target from the target list
        /// </summary>
        public void RemoveAll()
        {
            lock (_TargetList)
            {
                _TargetList.Clear();
            }
        }

        /// <summary>
        /// Returns the live dictionary, which is also the lock object. Callers enumerating it
        /// should lock on it, since other members modify it under that lock.
        /// </summary>
        public Dictionary<string, TrackedTarget> GetTargetList()
        {
            return _TargetList;
        }

        public bool UpdateTarget(TrackedTarget t)
        {
            string key;
            bool returnStatus;
            try
            {
                lock (_TargetList)
                {
                    // Keyed by ServerTargetId as text, so an update for a known id replaces the
                    // entry and a new id adds one. Any exception returns false.
                    key = t.ServerTargetId.ToString();
                    _TargetList[key] = t;
                    returnStatus = true;
                }
            }
            catch
            {
                returnStatus = false;
            }
            return returnStatus;
        }
    }
}
