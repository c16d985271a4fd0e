/*
 * Hosts the customer order location screen. On first creation it places a
 * CustomerOrderLocationFragment in the content area and passes the launching intent's extras to it
 * as arguments. The action bar's home button becomes a back arrow that returns to MenuActivity.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using AndroidX.Fragment.App;
using Presentation.Activities.Base;
using Presentation.Activities.Menu;
using Presentation.Utils;

namespace Presentation.Activities.CustomerOrderLocation
{
    [Activity(Label = "CustomerOrderLocationActivity")]
    public class CustomerOrderLocationActivity : InventoryActivity
    {
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            SupportActionBar.SetDisplayHomeAsUpEnabled(true);
            SupportActionBar.SetHomeAsUpIndicator(Resource.Drawable.ic_action_back);

            // A non-null bundle means the fragment manager is restoring the existing fragment, so
            // adding another here would stack a second copy.
            if (bundle == null)
            {
                var fragment = new CustomerOrderLocationFragment();
                fragment.Arguments = Intent.Extras;

                AndroidX.Fragment.App.FragmentTransaction transaction = SupportFragmentManager.BeginTransaction();
                transaction.Replace(ContentId, fragment);
                transaction.Commit();
            }
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            if (item.ItemId == Android.Resource.Id.Home)
            {
                var intent = new Intent();
                intent.SetClass(this, typeof(MenuActivity));
                // ClearTop with SingleTop reuses a MenuActivity already on the stack and removes
                // the activities above it, instead of opening a fresh menu on top.
                intent.AddFlags(ActivityFlags.ClearTop);
                intent.AddFlags(ActivityFlags.SingleTop);
                StartActivity(intent);
                return true;
            }
            return base.OnOptionsItemSelected(item);
        }
    }
}
