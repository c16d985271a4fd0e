/*
 * Hosts the screen that lists documents kept on the device. On first creation it builds an
 * UnsentDocumentsFragment, gives it the intent's extras as its arguments, and places it in the
 * content container. The action bar's up arrow goes back to MenuActivity.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Presentation.Activities.Base;
using Presentation.Activities.Menu;

namespace Presentation.Activities.UnsentWorksheets
{
    [Activity(Label = "UnsentDocuments", ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize)]
    public class UnsentDocumentsActivity : InventoryActivity
    {
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            SupportActionBar.SetDisplayHomeAsUpEnabled(true);
            SupportActionBar.SetHomeAsUpIndicator(Resource.Drawable.abc_ic_ab_back_mtrl_am_alpha);

            // On recreation the fragment manager restores the existing fragment, so the fragment
            // is added only when there is no saved state.
            if (bundle == null)
            {
                var fragment = UnsentDocumentsFragment.NewInstance();
                fragment.Arguments = Intent.Extras;
                var fm = SupportFragmentManager.BeginTransaction();
                fm.Replace(ContentId, fragment);
                fm.Commit();
            }
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            if (item.ItemId == Android.Resource.Id.Home)
            {
                var intent = new Intent();
                intent.SetClass(this, typeof(MenuActivity));
                // ClearTop and SingleTop bring back the existing MenuActivity and close the
                // screens above it, rather than adding another menu.
                intent.AddFlags(ActivityFlags.ClearTop);
                intent.AddFlags(ActivityFlags.SingleTop);
                StartActivity(intent);
                return true;
            }
            return base.OnOptionsItemSelected(item);
        }
    }
}
