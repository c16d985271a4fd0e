/*
 * Hosts one fragment inside the base activity's content container, handing it the launching
 * intent's extras as its arguments, and turns the action bar's up arrow into a return to the menu
 * screen.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Presentation.Activities.Base;

namespace Presentation.Activities.LocationDocument
{
    [Activity(Label = "LocationDocument", ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation)]
    public class LocationDocumentActivity : InventoryActivity
    {
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            SupportActionBar.SetDisplayHomeAsUpEnabled(true);
            SupportActionBar.SetHomeAsUpIndicator(Resource.Drawable.ic_arrow_back_white_24px);

            // The fragment is added only on first creation; when the activity is restored, the
            // fragment manager brings back the existing fragment with its saved state.
            if (bundle == null)
            {
                var fragment = LocationDocumentFragment.NewInstance();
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
                var intent = new Android.Content.Intent();
                intent.SetClass(this, typeof(Presentation.Activities.Menu.MenuActivity));
                // ClearTop with SingleTop closes every screen above an existing menu screen and
                // hands that screen this intent instead of starting a new one.
                intent.AddFlags(Android.Content.ActivityFlags.ClearTop);
                intent.AddFlags(Android.Content.ActivityFlags.SingleTop);
                StartActivity(intent);
                return true;
            }
            return base.OnOptionsItemSelected(item);
        }
    }
}
