/*
 * Shows a read-only summary of this terminal's setup: the store, the terminal, the staff member,
 * the saved server "Url" preference, the device's first resolved IP address and the app version
 * name. All values are read once in OnCreateView, so the screen shows them as they were when the
 * view was created. Each label fills a string resource format with its value, and GetIPAddress
 * supplies the address or an empty string.
 */
using System;
using System.Net;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using Presentation.Activities.Base;
using Presentation.Utils;

namespace Presentation.Activities.Utility
{
    public class WhoAmIFragment : InventoryFragment
    {
        public static WhoAmIFragment NewInstance()
        {
            return new WhoAmIFragment();
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {

            if (!AppData.UseDebugSettings(Activity))
            {
                Activity.Title = Arguments.GetString("Caption", string.Empty);
            }

            View view = Utils.Utils.ViewUtils.Inflate(inflater, Resource.Layout.WhoAmI, null);

            // Flags 0 request only the basic package info, which is enough to get VersionName.
            PackageInfo info = Activity.PackageManager.GetPackageInfo(Activity.PackageName, 0);
            string version = info.VersionName;

            var storeTextView = view.FindViewById<TextView>(Resource.Id.storeIdLabel);
            var storeNameTextView = view.FindViewById<TextView>(Resource.Id.storeNameLabel);
            var terminalTextView = view.FindViewById<TextView>(Resource.Id.terminalIdLabel);
            var terminalNameTextView = view.FindViewById<TextView>(Resource.Id.terminalNameLabel);
            var staffTextView = view.FindViewById<TextView>(Resource.Id.staffNameLabel);
            var urlTextView = view.FindViewById<TextView>(Resource.Id.urlTextView);
            var ipAddressTextView = view.FindViewById<TextView>(Resource.Id.ipAddressTextView);
            var appVersionTextView = view.FindViewById<TextView>(Resource.Id.appVersionTextview);

            storeTextView.Text = string.Format(GetString(Resource.String.WhoAmI_StoreId), AppData.Terminal.Store.Id);
            storeNameTextView.Text = string.Format(GetString(Resource.String.WhoAmI_StoreName), AppData.Terminal.Store.Description);
            terminalTextView.Text = string.Format(GetString(Resource.String.WhoAmI_TerminalId), AppData.Terminal.Id);
            terminalNameTextView.Text = string.Format(GetString(Resource.String.WhoAmI_TerminalName), AppData.Terminal.Description);
            // First and last name are joined with a single space.
            staffTextView.Text = string.Format(GetString(Resource.String.WhoAmI_Staff_Name), AppData.Terminal.Staff.FirstName + " " + AppData.Terminal.Staff.LastName);
            // Shows an empty value when no "Url" preference has been saved.
            urlTextView.Text = string.Format(GetString(Resource.String.WhoAmI_Connected), Utils.Utils.PreferenceUtils.GetString(Activity, "Url", ""));
            ipAddressTextView.Text = string.Format(GetString(Resource.String.WhoAmI_IP), GetIPAddress());
            appVersionTextView.Text = string.Format(GetString(Resource.String.WhoAmI_AppVersion), version);

            return view;
        }

        /// <summary>
        /// Resolves the device's own host name and returns the text of the first address in the
        /// order Dns returns. This may be IPv4 or IPv6. Any exception, including host[0] on an
        /// empty array, is swallowed, and an empty string is returned.
        /// </summary>
        public string GetIPAddress()
        {
            string ipaddress = string.Empty;
            try
            {
                IPAddress[] host = Dns.GetHostAddresses(Dns.GetHostName());
                if (host != null && host[0] != null)
                {
                    ipaddress = host[0].ToString();
                }
                else
                {
                    ipaddress = string.Empty;
                }
            }
            catch (Exception)
            {
            }
            return ipaddress;
        }
    }
}
