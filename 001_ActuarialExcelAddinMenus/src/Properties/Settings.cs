/*
 * The add-in's user settings, written by hand in the shape of Visual Studio's generated
 * Settings.Designer.cs. A userSettings section of the host's .exe.config overrides the defaults;
 * Save() writes the user's values to the user.config of the current user.
 */
using System.Configuration;

namespace ActuarialExcelAddin.Properties
{
    internal sealed partial class Settings : ApplicationSettingsBase
    {
        private static readonly Settings defaultInstance = (Settings)Synchronized(new Settings());

        public static Settings Default
        {
            get { return defaultInstance; }
        }

        /// <summary>Host pinged by MenuFunctions.CheckForInternetConnection.</summary>
        [UserScopedSetting]
        [DefaultSettingValue("8.8.8.8")]
        public string PingHost
        {
            get { return (string)this["PingHost"]; }
            set { this["PingHost"] = value; }
        }

        /// <summary>Folder from which Update data copies the data workbooks.</summary>
        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string DataFolder
        {
            get { return (string)this["DataFolder"]; }
            set { this["DataFolder"] = value; }
        }
    }
}
