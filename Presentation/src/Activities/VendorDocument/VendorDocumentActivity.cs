/*
 * Hosts the vendor document screen. On first creation it puts a VendorDocumentFragment into the
 * content area and gives it the launching intent's extras as arguments. The up button shows an
 * exit icon and goes back to the menu activity.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;

using Presentation.Activities.Base;
using Presentation.Activities.Menu;

namespace Presentation.Activities.VendorDocument
{
    [Activity(Label = "VendorDocument", ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize)]
    public class VendorDocumentActivity : InventoryActivity
    {
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            SupportActionBar.SetDisplayHomeAsUpEnabled(true);
            SupportActionBar.SetHomeAsUpIndicator(Resource.Mipmap.exit);

            // Skipped when state is being restored, because the fragment manager already brings
            // back the earlier fragment.
            if (bundle == null)
            {
                var fragment = VendorDocumentFragment.NewInstance();
                fragment.Arguments = Intent.Extras;
                SupportFragmentManager.BeginTransaction()
                    .Replace(ContentId, fragment)
                    .Commit();
            }
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            if (item.ItemId == Android.Resource.Id.Home)
            {
                var intent = new Intent();
                intent.SetClass(this, typeof(MenuActivity));
                // ClearTop and SingleTop make an existing MenuActivity receive the intent and
                // finish the screens above it, so the back stack does not grow.
                intent.AddFlags(ActivityFlags.ClearTop);
                intent.AddFlags(ActivityFlags.SingleTop);
                StartActivity(intent);

                return true;
            }
            return base.OnOptionsItemSelected(item);
        }
    }
}
