/*
 * Hosts the "who am I" information screen. On first creation it builds a WhoAmIFragment, gives it
 * the intent's extras as its arguments, and places it in the content container. The action bar's
 * up arrow goes back to MenuActivity.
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
    [Activity(Label = "WhoAmI", ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize)]
    public class WhoAmIActivity : InventoryActivity
    {

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            SupportActionBar.SetDisplayHomeAsUpEnabled(true);
            SupportActionBar.SetHomeAsUpIndicator(Resource.Drawable.abc_ic_ab_back_mtrl_am_alpha);

            // The fragment is added only without saved state, because on recreation the fragment
            // manager restores the existing one.
            if (bundle == null)
            {
                var fragment = WhoAmIFragment.NewInstance();
                fragment.Arguments = Intent.Extras;
                var ft = SupportFragmentManager.BeginTransaction();
                ft.Replace(ContentId, fragment);
                ft.Commit();
            }
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            if (item.ItemId == Android.Resource.Id.Home)
            {
                var intent = new Intent();
                intent.SetClass(this, typeof(MenuActivity));
                // ClearTop and SingleTop return to the existing MenuActivity and close this screen
                // instead of pushing a new menu.
                intent.AddFlags(ActivityFlags.ClearTop);
                intent.AddFlags(ActivityFlags.SingleTop);
                StartActivity(intent);
                return true;
            }

            return base.OnOptionsItemSelected(item);
        }
    }
}
