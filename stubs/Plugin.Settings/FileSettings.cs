// Stand-in for the settings store behind Plugin.Settings.CrossSettings.Current (the
// Xam.Plugins.Settings package): every call reads and writes the JSON file at CrossSettings.FilePath.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using Plugin.Settings.Abstractions;

namespace Plugin.Settings
{
    internal class FileSettings : ISettings
    {
        private readonly object gate = new object();

        public string GetValueOrDefault(string key, string defaultValue)
        {
            lock (gate)
            {
                string value;
                return Load().TryGetValue(key, out value) ? value : defaultValue;
            }
        }

        public bool AddOrUpdateValue(string key, string value)
        {
            lock (gate)
            {
                Dictionary<string, string> values = Load();
                values[key] = value;
                Save(values);
                return true;
            }
        }

        public void Remove(string key)
        {
            lock (gate)
            {
                Dictionary<string, string> values = Load();
                if (values.Remove(key))
                {
                    Save(values);
                }
            }
        }

        private static Dictionary<string, string> Load()
        {
            string path = CrossSettings.FilePath;
            if (!File.Exists(path))
            {
                return new Dictionary<string, string>();
            }
            return JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(path));
        }

        private static void Save(Dictionary<string, string> values)
        {
            string path = CrossSettings.FilePath;
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(path)));
            File.WriteAllText(path, JsonSerializer.Serialize(values));
        }
    }
}
