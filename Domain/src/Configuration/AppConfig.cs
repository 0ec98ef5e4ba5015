using Common.Constants;
using Common.Logging;
using Domain.Models;
using Newtonsoft.Json;
using System.IO;

namespace Domain.Configuration
{
    /// <summary>
    /// The product's settings, loaded from settings.json in the folder the product runs from.
    /// </summary>
    public static class AppConfig
    {
        private static readonly string settingsFilePath = Path.Combine(Application.BaseDirectoryPath, "settings.json");
        private static readonly SettingsFile settingsFile = Load();

        public static UserSettings Settings
        {
            get { return settingsFile.Settings; }
        }

        public static ProxySettings Proxy
        {
            get { return settingsFile.Proxy; }
        }

        public static Cloud Cloud
        {
            get { return settingsFile.Cloud; }
        }

        public static GlobalSettings Global
        {
            get { return settingsFile.Global; }
        }

        public static void Save()
        {
            Logger.Debug("Saving settings file. Path: {0}", settingsFilePath);
            File.WriteAllText(settingsFilePath, JsonConvert.SerializeObject(settingsFile, Formatting.Indented));
        }

        private static SettingsFile Load()
        {
            if (!File.Exists(settingsFilePath))
            {
                Logger.Warn("Settings file does not exist. Default settings are used. Path: {0}", settingsFilePath);
                return new SettingsFile();
            }

            Logger.Debug("Loading settings file. Path: {0}", settingsFilePath);
            return JsonConvert.DeserializeObject<SettingsFile>(File.ReadAllText(settingsFilePath)) ?? new SettingsFile();
        }

        private class SettingsFile
        {
            public UserSettings Settings { get; set; } = new UserSettings();
            public ProxySettings Proxy { get; set; } = new ProxySettings();
            public Cloud Cloud { get; set; } = new Cloud();
            public GlobalSettings Global { get; set; } = new GlobalSettings();
        }

        public class UserSettings
        {
            public string ActiveLanguage { get; set; }

            /// <summary>
            /// TRUE for the dark theme.
            /// </summary>
            public bool Theme { get; set; }
        }

        public class ProxySettings
        {
            public string UserName { get; set; }
            public string Password { get; set; }
        }

        public class GlobalSettings
        {
            public int PartnerId { get; set; }
        }
    }
}
