using MelriVik.Omni.Infrastructure.Data.Omniservice.Base;

namespace MelriVik.Omni.Infrastructure.Data.Omniservice.Utils
{
    /// <summary>
    /// Sets the service URL, key and timeout (seconds) that every request uses, and pings the
    /// service.
    /// </summary>
    public class Utils : BaseRepository
    {
        public enum AppType
        {
            Inventory,
            IS
        }

        public static void InitWebService(string deviceId, AppType appType, string url, string key, int timeout, string language)
        {
            Url = url ?? string.Empty;
            Key = key ?? string.Empty;
            TimeoutSeconds = timeout;
        }

        /// <summary>
        /// Returns the service's answer to Ping; an empty one counts as offline.
        /// </summary>
        public string PingServer()
        {
            return PostData<string>(new { }, "Ping");
        }
    }
}
