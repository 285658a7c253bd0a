namespace Torrimex.Toolkit.SettingsLoader
{
    /// <summary>
    /// Which value of a setting a [SettingsLoader] property receives.
    /// </summary>
    public enum ConfigValueEnum
    {
        /// <summary>
        /// The value the setting's SettingToDownload selects.
        /// </summary>
        ToDownload,

        /// <summary>
        /// The default value.
        /// </summary>
        Default,

        /// <summary>
        /// The last set value.
        /// </summary>
        LastSet
    }
}
