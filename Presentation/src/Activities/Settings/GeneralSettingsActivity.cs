/*
 * Hosts the tabbed settings screen, adding a GeneralSettingsFragment under a fixed tag on first
 * creation with the intent extras as its arguments. The toolbar's up arrow and the back key both
 * go through OnBackPressed. That method finds the fragment by its tag and lets it handle going
 * back, and the activity finishes itself only when no such fragment is found.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using AndroidX.Fragment.App;
using Microsoft.AppCenter.Analytics;
using Presentation.Activities.Base;
using Fragment = AndroidX.Fragment.App.Fragment;

namespace Presentation.Activities.Settings
{
    [Activity(ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation)]
    public class GeneralSettingsActivity : InventoryActivity
    {
        /// <summary>
        /// The same tag is used to add the fragment and to look it up again, so the two must stay
        /// identical.
        /// </summary>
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
                
                ft.Replace(ContentId, new GeneralSettingsFragment { Arguments = Intent.Extras }, SettingsFragmentTag);
                
                ft.Commit();
            }
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            if (item.ItemId == Android.Resource.Id.Home)
            {
                // Routing the up arrow through OnBackPressed gives up and back exactly the same
                // behaviour.
                OnBackPressed();
                return true;
            }
            return base.OnOptionsItemSelected(item);
        }

        public override void OnBackPressed()
        {
            Fragment fragment = SupportFragmentManager.FindFragmentByTag(SettingsFragmentTag);
            if (fragment is GeneralSettingsFragment)
            {
                (fragment as GeneralSettingsFragment).GoBack();
            }
            else
            {
                Finish();
            }
        }
    }
}
