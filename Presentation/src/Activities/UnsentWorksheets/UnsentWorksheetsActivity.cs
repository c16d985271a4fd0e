/*
 * Hosts the unsent-worksheets screen. On first creation it builds an UnsentWorksheetsFragment,
 * gives it the intent's extras as its arguments, and places it in the content container. The
 * action bar's up arrow goes back to MenuActivity.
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
    [Activity(Label = "UnsentWorksheets", ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize)]
    public class UnsentWorksheetsActivity : InventoryActivity
    {
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            SupportActionBar.SetDisplayHomeAsUpEnabled(true);
            SupportActionBar.SetHomeAsUpIndicator(Resource.Drawable.abc_ic_ab_back_mtrl_am_alpha);

            // When there is saved state, the fragment manager has already restored the fragment,
            // so this step is skipped to avoid a duplicate.
            if (bundle == null)
            {
                var fragment = UnsentWorksheetsFragment.NewInstance();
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
                // ClearTop with SingleTop returns to the MenuActivity already in the task and
                // removes the screens above it.
                intent.AddFlags(ActivityFlags.ClearTop);
                intent.AddFlags(ActivityFlags.SingleTop);
                StartActivity(intent);
                return true;
            }
            return base.OnOptionsItemSelected(item);
        }
    }
}
