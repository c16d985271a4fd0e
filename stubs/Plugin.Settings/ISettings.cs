// Stand-in for Plugin.Settings.Abstractions.ISettings (the Xam.Plugins.Settings package): the
// members the app calls, on values kept as text.
namespace Plugin.Settings.Abstractions
{
    public interface ISettings
    {
        string GetValueOrDefault(string key, string defaultValue);

        bool AddOrUpdateValue(string key, string value);

        void Remove(string key);
    }
}
