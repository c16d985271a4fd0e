/*
 * Hosts the login fragment and passes replication requests that arrive in new intents to it. On
 * first creation it places the fragment under a fixed tag, with the launching intent's extras as
 * its arguments. Later, OnNewIntent finds the fragment by that tag and reads boolean extras to
 * start an item or customer/vendor replication, either full or update.
 */
using System;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using static MelriVik.Omni.Infrastructure.Data.Replication.Inventory.Main;
using Presentation.Activities.Base;
using Presentation.Activities.Menu;
using AndroidX.Fragment.App;
using Presentation.Models;
using Presentation.Utils;

namespace Presentation.Activities.Login
{
    [Activity(ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize)]
    public class LoginActivity : InventoryActivity
    {
        /// <summary>
        /// OnCreate and OnNewIntent both use this tag, so it must stay the same or the fragment
        /// will not be found.
        /// </summary>
        private const string LoginFragmentTag = "LoginFragmentTag";

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            // The fragment is added only on first creation, because a recreated activity gets back
            // the fragment the fragment manager already held.
            if (bundle == null)
            {
                LoginFragment fragment = LoginFragment.NewInstance();
                fragment.Arguments = Intent.Extras;
                var transaction = SupportFragmentManager.BeginTransaction();
                transaction.Replace(ContentId, fragment, LoginFragmentTag);
                transaction.Commit();
            }
        }

        protected override void OnResume()
        {
            base.OnResume();
        }

        protected override void OnPause()
        {
            base.OnPause();
        }

        protected override async void OnNewIntent(Intent intent)
        {
            base.OnNewIntent(intent);

            // The intent is ignored if the fragment is missing or there are no extras. Only the
            // first flag found true, in the order below, is acted on. For example, extras with
            // both FullReplication and UpdateReplication true run only a full item replication.
            LoginFragment fragment = SupportFragmentManager.FindFragmentByTag(LoginFragmentTag) as LoginFragment;
            if (fragment != null && intent != null && intent.Extras != null)
            {
                if (intent.Extras.ContainsKey("FullReplication") && intent.Extras.GetBoolean("FullReplication"))
                {
                    await fragment.ReplicateAsync(ReplicationType.Items, true);
                }
                else if (intent.Extras.ContainsKey("UpdateReplication") && intent.Extras.GetBoolean("UpdateReplication"))
                {
                    await fragment.ReplicateAsync(ReplicationType.Items, false);
                }
                else if (intent.Extras.ContainsKey("CustomerVendorFullReplication") && intent.Extras.GetBoolean("CustomerVendorFullReplication"))
                {
                    await fragment.ReplicateAsync(ReplicationType.CustomerVendor, true);
                }
                else if (intent.Extras.ContainsKey("CustomerVendorUpdateReplication") && intent.Extras.GetBoolean("CustomerVendorUpdateReplication"))
                {
                    await fragment.ReplicateAsync(ReplicationType.CustomerVendor, false);
                }
            }
        }
    }

}
