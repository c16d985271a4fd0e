/*
 * Hosts the search screen for the order check, with a back arrow on the action bar that leads to
 * the menu screen. On first creation it builds the search fragment, gives it the launching
 * intent's extras as arguments, and puts it in the content container.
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
    [Activity(Label = "SpgCheck", ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize)]
    internal class SpgCheckActivity : InventoryActivity
    {
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            this.SupportActionBar.SetDisplayHomeAsUpEnabled(true);
            this.SupportActionBar.SetHomeAsUpIndicator(Resource.Drawable.ic_arrow_back_white_24dp);

            // A non-null bundle means the activity is being recreated and the fragment manager
            // restores the fragment it already holds, so adding another here would stack a
            // duplicate.
            if (bundle == null)
            {
                var fragment = SpgCheckFragment.NewInstance();
                fragment.Arguments = Intent.Extras;

                var transaction = this.SupportFragmentManager.BeginTransaction();
                transaction.Replace(ContentId, fragment);
                transaction.Commit();
            }
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            // An item with this id opens the menu activity. ClearTop with SingleTop reuses a
            // running menu instance and closes the screens above it instead of pushing a new one.
            // Any other item goes to the base handler.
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
