/*
 * Registers a terminal and keeps the returned licence key in the app's cross-platform settings.
 * Registration turns the app type into a code, passes the ids to the inherited PostData, then
 * stores or clears the "LicenceKey" setting based on the reply.
 */
using Plugin.Settings;
using Plugin.Settings.Abstractions;
using System;
using System.Collections.Generic;
using System.Net.Http;

namespace MelriVik.Omni.Infrastructure.Data.Omniservice.Terminals
{
    public class TerminalRepository : Base.BaseRepository
    {

        public  enum AppType : int
        {
            Inventory = 0,
            Pos = 1
        }
        public string Registration(string terminalId , string uniqueDeviceId , AppType appType )
        {
            // Stays empty for any AppType value outside the two named members, such as (AppType)5.
            string appId = string.Empty;
            if (appType == AppType.Inventory)
            {
                appId = "INV";
            }
            else if (appType == AppType.Pos)
            {
                appId = "POS";
            }

            string url = "Registration";
            var dataToPass = new { TerminalID = terminalId, AppID = appId , uniqueDeviceID = uniqueDeviceId };
            string data = PostData<string>(dataToPass, url);

            // A blank or whitespace reply removes any earlier key, so no stale licence remains.
            if (!String.IsNullOrWhiteSpace(data))
            {
                CrossSettings.Current.AddOrUpdateValue("LicenceKey", data);
            }
            else
            {
                CrossSettings.Current.Remove("LicenceKey");
            }
            return data;
        }

    }
}
