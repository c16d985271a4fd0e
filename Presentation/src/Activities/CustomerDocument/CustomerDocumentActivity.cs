/*
 * Puts the customer document fragment on screen with the launch intent's extras as its arguments
 * and returns to the menu when Up is pressed. Because orientation and screen-size changes are
 * declared, the activity handles rotation itself instead of being destroyed and recreated.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Presentation.Activities.Base;
using Presentation.Activities.Menu;

namespace Presentation.Activities.CustomerDocument
{
    [Activity(Label = "CustomerDocument", ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize)]
    public class CustomerDocumentActivity : InventoryActivity
    {
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            SupportActionBar.SetDisplayHomeAsUpEnabled(true);
            SupportActionBar.SetHomeAsUpIndicator(Resource.Drawable.ic_arrow_back);
            // The fragment is added only when there is no saved state, since a restored fragment
            // would otherwise be duplicated.
            if (bundle == null)
            {
                var f = CustomerDocumentFragment.NewInstance();
                f.Arguments = Intent.Extras;
                var trans = SupportFragmentManager.BeginTransaction();
                trans.Replace(ContentId, f);
                trans.Commit();
            }
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            if (item.ItemId == Android.Resource.Id.Home)
            {
                Intent intent = new Intent();
                intent.SetClass(this, typeof(MenuActivity));
                // These flags reuse the existing menu activity and clear the activities above it.
                intent.AddFlags(ActivityFlags.ClearTop);
                intent.AddFlags(ActivityFlags.SingleTop);
                StartActivity(intent);
                return true;
            }
            return base.OnOptionsItemSelected(item);
        }
    }
}
