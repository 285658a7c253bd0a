using System;

namespace Torrimex.Toolkit.SettingsLoader
{
    /// <summary>
    /// Marks a property that <see cref="SettingsLoader.LoadSettings"/> sets from a named setting.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false, Inherited = true)]
    public sealed class SettingsLoaderAttribute : Attribute
    {
        private string _SettingName;
        private ConfigValueEnum _ValueToLoad;

        /// <summary>
        /// Creates the attribute for the named setting and the value to load.
        /// </summary>
        public SettingsLoaderAttribute(string settingName, ConfigValueEnum valueToLoad)
        {
            _SettingName = settingName;
            _ValueToLoad = valueToLoad;
        }

        /// <summary>
        /// The name of the setting.
        /// </summary>
        public string SettingName
        {
            get { return _SettingName; }
        }

        /// <summary>
        /// Which value of the setting is loaded.
        /// </summary>
        public ConfigValueEnum ValueToLoad
        {
            get { return _ValueToLoad; }
        }
    }
}
