/*
 * Hosts the order detail fragment and hands it the launching intent's extras, which carry the
 * order number under "Barcode" and a title under "Caption". The action bar arrow goes to the menu
 * screen, not back to the search screen that opened this one.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using AndroidX.Fragment.App;
using Presentation.Activities.Base;
using Presentation.Activities.Menu;

namespace Presentation.Activities.SpgCheck
{
    [Activity(Label = "SpgCheckDetail", ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize)]
    public class SpgCheckDetailActivity : InventoryActivity
    {
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            this.SupportActionBar.SetDisplayHomeAsUpEnabled(true);
            this.SupportActionBar.SetHomeAsUpIndicator(Resource.Drawable.ic_arrow_back_white_24dp);

            // Only on first creation; on recreation the restored fragment is kept, so no second
            // copy is added.
            if (bundle == null)
            {
                var fragment = SpgCheckDetailFragment.NewInstance();
                fragment.Arguments = Intent.Extras;

                var transaction = this.SupportFragmentManager.BeginTransaction();
                transaction.Replace(ContentId, fragment);
                transaction.Commit();
            }
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            // This id opens the menu activity. ClearTop and SingleTop reuse a menu instance
            // already in the stack and close this screen and the search screen above it. Other
            // items fall through to the base class.
            if (item.ItemId == 16908332)
            {
                var intent = new Intent();
                intent.SetClass(this, typeof(MenuActivity));
                intent.AddFlags(ActivityFlags.ClearTop);
                intent.AddFlags(ActivityFlags.SingleTop);
                StartActivity(intent);

                return true;
            }

            return base.OnOptionsItemSelected(item);
        }
    }
}
