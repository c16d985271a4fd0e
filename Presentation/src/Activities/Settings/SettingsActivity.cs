/*
 * Hosts a single SettingsFragment, added on first creation under a fixed tag with the launching
 * intent's extras as its arguments. The up arrow and the back key both pass through OnBackPressed.
 * That method hands the back action to the fragment's GoBack, and the activity finishes only when
 * the tag lookup finds no SettingsFragment.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Microsoft.AppCenter.Analytics;
using Presentation.Activities.Base;
using AndroidX.Fragment.App;
using Fragment = AndroidX.Fragment.App.Fragment;

namespace Presentation.Activities.Settings
{
    [Activity(ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation)]
    public class SettingsActivity : InventoryActivity
    {
        private const string SettingsFragmentTag = "SettingsFragmentTag";

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            SupportActionBar.SetDisplayHomeAsUpEnabled(true);

            // The fragment is added only on first creation; after a recreation the manager
            // restores the tagged fragment.
            if (bundle == null)
            {
                FragmentTransaction ft = SupportFragmentManager.BeginTransaction();
                
                SettingsFragment settingsFragment = new SettingsFragment();
                settingsFragment.Arguments = Intent.Extras;

                ft.Replace(ContentId, settingsFragment, SettingsFragmentTag);
                
                ft.Commit();
            }
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            if (item.ItemId == Android.Resource.Id.Home)
            {
                OnBackPressed();
                return true;
            }
            return base.OnOptionsItemSelected(item);
        }

        /// <summary>
        /// base.OnBackPressed is never called here, so while the fragment is present the back key
        /// does not close the activity directly; the fragment's GoBack decides what happens.
        /// </summary>
        public override void OnBackPressed()
        {
            Fragment fragment = SupportFragmentManager.FindFragmentByTag(SettingsFragmentTag);
            if (fragment is SettingsFragment)
            {
                (fragment as SettingsFragment).GoBack();
            }
            else
            {
                Finish();
            }
        }
    }
}
