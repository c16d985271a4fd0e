/*
 * Registers a terminal and device with the service and keeps the returned licence key in the
 * device settings. The app type enum is turned into a short code, posted with the terminal and
 * device ids, and the response string decides the stored LicenceKey. A non-blank key is written or
 * overwritten, and a blank or null one removes any stored key. Every call therefore replaces or
 * clears the stored key.
 */
using MelriVik.Omni.Infrastructure.Data.Omniservice.Base;
using Plugin.Settings;

namespace MelriVik.Omni.Infrastructure.Data.Omniservice.Inventory.Terminals
{
    public class TerminalRepository : BaseRepository
    {
        public string Registration(string terminalId, string uniqueDeviceId, AppType appType)
        {
            // An AppType value other than Inventory or Pos leaves appTypeStr empty, and
            // registration is still posted with that empty code.
            string appTypeStr = string.Empty;
            if (appType == AppType.Inventory)
            {
                appTypeStr = "INV";
            }
            if (appType == AppType.Pos)
            {
                appTypeStr = "POS";
            }
            string apiName = "Registration";
            var requestPayload = new { terminalId = terminalId, appType = appTypeStr, uniqueDeviceId = uniqueDeviceId };
            string regLicenceKey = PostData<string>(requestPayload, apiName);
            // A whitespace-only reply counts as blank, so a previously stored key is removed
            // rather than overwritten.
            if (!string.IsNullOrWhiteSpace(regLicenceKey))
            {
                CrossSettings.Current.AddOrUpdateValue("LicenceKey", regLicenceKey);
            }
            else
            {
                CrossSettings.Current.Remove("LicenceKey");
            }
            return regLicenceKey;
        }
        /// <summary>
        /// Inventory (0) maps to INV and Pos (1) maps to POS in Registration.
        /// </summary>
        public enum AppType : int
        {
            Inventory = 0,
            Pos = 1
        }
    }
}
