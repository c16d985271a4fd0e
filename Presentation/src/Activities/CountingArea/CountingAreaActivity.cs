/*
 * Hosts the counting-area list screen. On first creation it places a CountingAreaFragment in the
 * content container and gives it the launching intent's extras as its arguments. It also sends the
 * action bar's home button back to the menu screen.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using AndroidX.Fragment.App;
using Presentation.Activities.Base;
using Presentation.Activities.Menu;

namespace Presentation.Activities.CountingArea
{
    [Activity(Label = "CountingArea", ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation)]
    public class CountingAreaActivity : InventoryActivity
    {
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            // The up button shows a clear (cross) icon but, as handled below, opens the menu
            // screen rather than the previous one.
            SupportActionBar.SetDisplayHomeAsUpEnabled(true);
            SupportActionBar.SetHomeAsUpIndicator(Resource.Drawable.abc_ic_clear_material);
            // The fragment is added only when there is no saved state; after a recreation the
            // fragment manager restores the earlier fragment itself.
            if (bundle == null)
            {
                var countingAreaFragment = CountingAreaFragment.NewInstance();
                countingAreaFragment.Arguments = Intent.Extras;
                FragmentTransaction transaction = SupportFragmentManager.BeginTransaction();
                transaction.Replace(ContentId, countingAreaFragment);
                transaction.Commit();
            }
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            if (item.ItemId == Android.Resource.Id.Home)
            {
                var intent = new Intent();
                intent.SetClass(this, typeof(MenuActivity));
                // ClearTop with SingleTop returns to an existing MenuActivity in the task, closing
                // the screens above it, instead of stacking a new menu on top.
                intent.AddFlags(ActivityFlags.ClearTop | ActivityFlags.SingleTop);
                StartActivity(intent);

                return true;
            }

            return base.OnOptionsItemSelected(item);
        }
    }
}
