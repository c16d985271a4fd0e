/*
 * Hosts the customer-order screen. On first creation it places a CustomerOrderFragment into the
 * content container and gives it the launching intent's extras as arguments. It also turns the
 * action bar's home button into a menu icon that returns to MenuActivity.
 */
using Android.App;
using Android.Content;
using Android.OS;
using AndroidX.Fragment.App;
using Presentation.Activities.Base;
using Presentation.Activities.Menu;
using Android.Views;

namespace Presentation.Activities.CustomerOrders
{
    [Activity(Label = "CustomerOrderPickingActivity")]
    public class CustomerOrderActivity : InventoryActivity
    {
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            SupportActionBar.SetDisplayHomeAsUpEnabled(true);
            SupportActionBar.SetHomeAsUpIndicator(Resource.Drawable.menu);

            // A non-null bundle means the activity is being recreated, and the fragment manager
            // restores the earlier fragment itself, so adding another here would stack a
            // duplicate.
            if (bundle == null)
            {
                var fragment = new CustomerOrderFragment();
                fragment.Arguments = Intent.Extras;
                var transaction = SupportFragmentManager.BeginTransaction();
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
                // ClearTop with SingleTop brings back an existing MenuActivity in the task and
                // closes the activities above it, rather than pushing a new menu on top.
                intent.AddFlags(ActivityFlags.ClearTop);
                intent.AddFlags(ActivityFlags.SingleTop);
                StartActivity(intent);

                return true;
            }

            return base.OnOptionsItemSelected(item);
        }
    }
}
