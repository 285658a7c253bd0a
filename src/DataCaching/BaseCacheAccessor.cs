using System;
using System.Data;

namespace Torrimex.Navsuite.DataCaching
{
    /// <summary>
    /// Base of the cache accessors: names the data set to access.
    /// </summary>
    [Serializable]
    public abstract class BaseCacheAccessor : IDataSetCacheAccessor
    {
        /// <summary>
        /// The full type name of the data set to access.
        /// </summary>
        protected string _RequiredDataSetName;

        /// <summary>
        /// The full type name of the data set to access.
        /// </summary>
        public string RequiredDataSetName
        {
            get { return _RequiredDataSetName; }
        }

        /// <summary>
        /// Accesses the data set and returns a result.
        /// </summary>
        public abstract object AccessCache(DataSet dataSet);
    }
}
