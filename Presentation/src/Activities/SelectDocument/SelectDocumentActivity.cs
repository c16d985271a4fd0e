/*
 * Hosts the document selection screen. On first creation it builds a SelectDocumentFragment, gives
 * it the launching intent's extras as its arguments, and places it in the ContentId container. The
 * action bar's up arrow returns to MenuActivity.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Presentation.Activities.Base;
using Presentation.Activities.Menu;

namespace Presentation.Activities.SelectDocument
{
    [Activity(Label = "SelectDocument", ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize)]
    public class SelectDocumentActivity : InventoryActivity
    {
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            SupportActionBar.SetDisplayHomeAsUpEnabled(true);
            SupportActionBar.SetHomeAsUpIndicator(Resource.Drawable.abc_ic_ab_back_mtrl_am_alpha);

            // Only on first creation: after a recreation the fragment manager restores the
            // fragment it already holds, so replacing again would build a second fresh instance.
            if (bundle == null)
            {
                var fragment = SelectDocumentFragment.NewInstance();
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
                // ClearTop with SingleTop reuses a MenuActivity already in the task and closes the
                // screens above it, instead of stacking a new menu on top.
                intent.AddFlags(ActivityFlags.ClearTop);
                intent.AddFlags(ActivityFlags.SingleTop);
                StartActivity(intent);
                return true;
            }

            return base.OnOptionsItemSelected(item);
        }
    }
}
