/*
 * Hosts the mask list screen. On first creation it places a MaskListFragment in the content
 * container with the launching intent's extras as its arguments, and it sends the action bar's
 * home button back to the menu screen.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using AndroidX.Fragment.App;
using Presentation.Activities.Base;
using Presentation.Activities.Menu;

namespace Presentation.Activities.MaskList
{
    [Activity(Label = "MaskList", ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation)]
    public class MaskListActivity : InventoryActivity
    {
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            SupportActionBar.SetDisplayHomeAsUpEnabled(true);
            SupportActionBar.SetHomeAsUpIndicator(Resource.Drawable.abc_ic_clear_material);
            // The fragment is added only when there is no saved state; after a recreation the
            // fragment manager restores the earlier fragment itself.
            if (bundle == null)
            {
                var maskListFragment = MaskListFragment.NewInstance();
                maskListFragment.Arguments = Intent.Extras;
                FragmentTransaction transaction = SupportFragmentManager.BeginTransaction();
                transaction.Replace(ContentId, maskListFragment);
                transaction.Commit();
            }
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            if (item.ItemId == Android.Resource.Id.Home)
            {
                var intent = new Intent();
                intent.SetClass(this, typeof(MenuActivity));
                // ClearTop with SingleTop returns to an existing MenuActivity, closing the screens
                // above it, rather than stacking a new one.
                intent.AddFlags(ActivityFlags.ClearTop | ActivityFlags.SingleTop);
                StartActivity(intent);

                return true;
            }

            return base.OnOptionsItemSelected(item);
        }
    }
}
