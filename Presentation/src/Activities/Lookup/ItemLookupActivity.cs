/*
 * Hosts the item lookup fragment in the base activity's content container with the launching
 * intent's extras as its arguments; the up arrow leads back to the menu screen.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Presentation.Activities.Base;

namespace Presentation.Activities.Lookup
{
    [Activity(Label = "ItemLookup", ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation)]
    public class ItemLookupActivity : InventoryActivity
    {
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            SupportActionBar.SetDisplayHomeAsUpEnabled(true);
            SupportActionBar.SetHomeAsUpIndicator(Resource.Drawable.ic_arrow_back_white_24px);

            // Added only on first creation; after a restore the fragment manager already holds the
            // fragment and its state.
            if (bundle == null)
            {
                var fragment = ItemLookupFragment.NewInstance();
                fragment.Arguments = Intent.Extras;

                var transaction = SupportFragmentManager.BeginTransaction();
                transaction.Replace(ContentId, fragment);

                transaction.Commit();
            }
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            if (item.ItemId == global::Android.Resource.Id.Home)
            {
                var intent = new Android.Content.Intent();
                intent.SetClass(this, typeof(Presentation.Activities.Menu.MenuActivity));
                intent.AddFlags(Android.Content.ActivityFlags.ClearTop);
                // With ClearTop and SingleTop an existing menu screen is reused and the screens
                // above it are closed instead of a new menu being opened.
                intent.AddFlags(Android.Content.ActivityFlags.SingleTop);
                StartActivity(intent);
                return true;
            }
            return base.OnOptionsItemSelected(item);
        }
    }
}
