// Stand-in for the Navsuite database server: it records which cached data sets are to be saved and
// how often, and saves nothing.
using System;
using System.Collections.Generic;

namespace Torrimex.Navsuite.DatabaseServer
{
    /// <summary>
    /// The database server's facade.
    /// </summary>
    public class DatabaseFacade
    {
        private static readonly DatabaseFacade _Instance = new DatabaseFacade();

        private readonly Dictionary<string, TimeSpan> _SaveSamplers = new Dictionary<string, TimeSpan>();

        private DatabaseFacade()
        {
        }

        /// <summary>
        /// The single instance.
        /// </summary>
        public static DatabaseFacade Instance
        {
            get { return _Instance; }
        }

        /// <summary>
        /// Records that the data set is saved at the interval.
        /// </summary>
        public void AddSaveSampler(string dataSetName, TimeSpan interval)
        {
            lock (_SaveSamplers)
            {
                _SaveSamplers[dataSetName] = interval;
            }
        }
    }
}
