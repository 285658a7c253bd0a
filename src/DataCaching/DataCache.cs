using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.IO;
using Torrimex.Navsuite.EventMediator;
using Torrimex.Navsuite.EventMediatorPublishableEvents;

namespace Torrimex.Navsuite.DataCaching
{
    /// <summary>
    /// Holds one instance of each typed data set, filled from its file in the DataCacheFolder of App.config.
    /// </summary>
    public class DataCache
    {
        private static readonly DataCache _Instance = new DataCache();

        private readonly Dictionary<string, DataSet> _DataSets = new Dictionary<string, DataSet>();

        private DataCache()
        {
        }

        /// <summary>
        /// The single instance.
        /// </summary>
        public static DataCache Instance
        {
            get { return _Instance; }
        }

        /// <summary>
        /// Returns the cached data set of the type; on first use it is created and filled from
        /// &lt;DataCacheFolder&gt;/&lt;ClassName&gt;.xml when that file exists.
        /// </summary>
        public DataSet GetDataSet(Type dataSetType)
        {
            DataSet dataSet;
            bool filled = false;
            lock (_DataSets)
            {
                if (_DataSets.TryGetValue(dataSetType.FullName, out dataSet))
                {
                    return dataSet;
                }
                dataSet = (DataSet)Activator.CreateInstance(dataSetType);
                string file = Path.Combine(Folder, dataSetType.Name + ".xml");
                if (File.Exists(file))
                {
                    dataSet.ReadXml(file, XmlReadMode.IgnoreSchema);
                    dataSet.AcceptChanges();
                    filled = true;
                }
                _DataSets.Add(dataSetType.FullName, dataSet);
            }
            if (filled)
            {
                EventMediatorFacade.Publish(new CachedDataSetRefreshedEventArgs(dataSetType.FullName));
            }
            return dataSet;
        }

        /// <summary>
        /// Runs the accessor on the data set it names under that set's lock, accepts the changes and
        /// returns the accessor's result.
        /// </summary>
        public object AccessDataCache(IDataSetCacheAccessor accessor)
        {
            Type dataSetType = Type.GetType(accessor.RequiredDataSetName, true);
            DataSet dataSet = GetDataSet(dataSetType);
            lock (dataSet)
            {
                object result = accessor.AccessCache(dataSet);
                dataSet.AcceptChanges();
                return result;
            }
        }

        private static string Folder
        {
            get
            {
                string folder = ConfigurationManager.AppSettings["DataCacheFolder"];
                return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, folder ?? string.Empty);
            }
        }
    }
}
