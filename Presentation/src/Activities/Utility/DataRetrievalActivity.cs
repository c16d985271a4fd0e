/*
 * Hosts the data retrieval screen. On first creation it puts a DataRetrievalFragment into the base
 * activity's content area and hands it the launching intent's extras as arguments. The action
 * bar's up button shows an exit icon and returns to the menu activity instead of doing normal up
 * navigation.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;

using Presentation.Activities.Base;
using Presentation.Activities.Menu;

namespace Presentation.Activities.Utility
{
    [Activity(Label = "DataRetrievalActivity", ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize)]
    public class DataRetrievalActivity : InventoryActivity
    {
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            SupportActionBar.SetDisplayHomeAsUpEnabled(true);
            SupportActionBar.SetHomeAsUpIndicator(Resource.Mipmap.exit);

            // A null bundle means a fresh start. On recreation the fragment manager restores the
            // existing fragment, and replacing it again would discard that restored state.
            if (bundle == null)
            {
                var fragment = DataRetrievalFragment.NewInstance();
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
                // With ClearTop and SingleTop, an existing MenuActivity in the task gets the
                // intent and everything above it is finished, so no new menu instance is stacked.
                intent.AddFlags(ActivityFlags.ClearTop);
                intent.AddFlags(ActivityFlags.SingleTop);
                StartActivity(intent);

                return true;
            }

            return base.OnOptionsItemSelected(item);
        }
    }
}
