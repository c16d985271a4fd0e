/*
 * Hosts the item document screen and hands the launching intent's extras to ItemDocumentFragment
 * as its arguments. It also turns the action bar's up arrow into a return to the menu screen.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Views;
using Presentation.Activities.Base;
using Presentation.Activities.Menu;

namespace Presentation.Activities.ItemDocument
{
    [Activity(ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize, Label = "ItemDocument")]
    public class ItemDocumentActivity : InventoryActivity
    {
        protected override void OnCreate(Android.OS.Bundle bundle)
        {
            base.OnCreate(bundle);

            SupportActionBar.SetDisplayHomeAsUpEnabled(true);
            SupportActionBar.SetHomeAsUpIndicator(Resource.Drawable.baseline_arrow_back_24);

            // Only on first creation; when the activity is restored, the fragment manager already
            // holds the fragment.
            if (bundle == null)
            {
                var fragment = ItemDocumentFragment.NewInstance();
                fragment.Arguments = Intent.Extras;
                var ft = SupportFragmentManager.BeginTransaction();
                ft.Replace(ContentId, fragment);
                ft.Commit();
            }

        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            // ClearTop together with SingleTop returns to an existing MenuActivity in the task,
            // closing the screens above it, rather than opening another copy.
            if (item.ItemId == Android.Resource.Id.Home)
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
