// Stand-in for Plugin.Settings.CrossSettings (the Xam.Plugins.Settings package): Current keeps the
// values in a JSON file. The device host points FilePath at the device's data folder; by default
// the file lies under the user's local application data, or the current directory without one.
using System;
using System.IO;
using Plugin.Settings.Abstractions;

namespace Plugin.Settings
{
    public static class CrossSettings
    {
        private static readonly FileSettings current = new FileSettings();

        public static string FilePath { get; set; } = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Plugin.Settings", "settings.json");

        public static ISettings Current
        {
            get { return current; }
        }
    }
}
