/*
 * Hosts the variant list fragment, passing the launching intent's extras, including the item id,
 * as its arguments; the fragment sets this activity's result and finishes it when a variant is
 * picked, while the up arrow goes to the menu screen instead.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Presentation.Activities.Base;

namespace Presentation.Activities.Lookup
{
    [Activity(Label = "Variant", ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation)]
    public class VariantActivity : InventoryActivity
    {
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            SupportActionBar.SetDisplayHomeAsUpEnabled(true);
            SupportActionBar.SetHomeAsUpIndicator(Resource.Drawable.ic_arrow_back_white_24px);

            // First creation only; on restore the fragment manager brings back the existing
            // fragment.
            if (bundle == null)
            {
                var fragment = VariantFragment.NewInstance();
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
                // ClearTop and SingleTop reuse an existing menu screen and close the screens above
                // it.
                intent.AddFlags(Android.Content.ActivityFlags.SingleTop);
                StartActivity(intent);
                return true;
            }
            return base.OnOptionsItemSelected(item);
        }
    }
}
