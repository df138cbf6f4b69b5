// Stand-in for Plugin.Settings: string settings kept across runs in a JSON file, at the path in
// TORDARIO_SETTINGS_FILE or else tordario-settings.json in the temp folder; each read loads the
// file and each write saves it.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using Plugin.Settings.Abstractions;

namespace Plugin.Settings.Abstractions
{
    public interface ISettings
    {
        /// <summary>
        /// Only strings are stored, while the real ISettings also has overloads for bool, int,
        /// double, DateTime and other value types.
        /// </summary>
        string GetValueOrDefault(string key, string defaultValue);

        bool AddOrUpdateValue(string key, string value);
    }
}

namespace Plugin.Settings
{
    public static class CrossSettings
    {
        public static ISettings Current { get; } = new FileSettings();
    }

    internal class FileSettings : ISettings
    {
        private readonly object gate = new object();
        private readonly string suffix;

        internal FileSettings(string suffix = "")
        {
            this.suffix = suffix;
        }

        private string FilePath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("TORDARIO_SETTINGS_FILE");
                return (string.IsNullOrEmpty(path) ? Path.Combine(Path.GetTempPath(), "tordario-settings.json") : path) + suffix;
            }
        }

        public string GetValueOrDefault(string key, string defaultValue)
        {
            lock (gate)
            {
                return Load().TryGetValue(key, out string value) ? value : defaultValue;
            }
        }

        public bool AddOrUpdateValue(string key, string value)
        {
            lock (gate)
            {
                var values = Load();
                if (values.TryGetValue(key, out string old) && old == value)
                {
                    return false;
                }
                values[key] = value;
                File.WriteAllText(FilePath, JsonSerializer.Serialize(values));
                return true;
            }
        }

        private Dictionary<string, string> Load()
        {
            string path = FilePath;
            if (!File.Exists(path))
            {
                return new Dictionary<string, string>();
            }
            return JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(path)) ?? new Dictionary<string, string>();
        }
    }
}
