using System.Data;

namespace Torrimex.Navsuite.DataCaching
{
    /// <summary>
    /// Reads or changes one cached data set under its lock.
    /// </summary>
    public interface IDataSetCacheAccessor
    {
        /// <summary>
        /// The full type name of the data set to access.
        /// </summary>
        string RequiredDataSetName { get; }

        /// <summary>
        /// Accesses the data set and returns a result.
        /// </summary>
        object AccessCache(DataSet dataSet);
    }
}
