/*
 * Hosts the ASN document list screen. On a fresh start it puts an AsnDocumentFragment into the
 * base activity's content container and passes the launching intent's extras on as the fragment's
 * arguments. It also turns the action bar's up button into a return to MenuActivity.
 */
using Presentation.Activities.Base;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Presentation.Activities.Menu;
using AndroidX.Core.Content;

namespace Presentation.Activities.AsnDocuments
{
    [Activity(Label = "AsnDocumentActivity")]
    public class AsnDocumentActivity : InventoryActivity
    {
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            SupportActionBar.SetDisplayHomeAsUpEnabled(true);
            SupportActionBar.SetHomeAsUpIndicator(Resource.Drawable.menu_back_button);

            // A non-null bundle means the activity is being recreated, and the fragment manager
            // restores the fragment already there. So a new fragment is only created on a fresh
            // start.
            if (bundle == null)
            {
                AsnDocumentFragment asnDocumentFragment = new AsnDocumentFragment();
                asnDocumentFragment.Arguments = this.Intent.Extras;

                var documentFragmentTransaction = this.SupportFragmentManager.BeginTransaction();
                documentFragmentTransaction.Replace(ContentId, asnDocumentFragment);
                documentFragmentTransaction.Commit();
            }
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            if (item.ItemId == Android.Resource.Id.Home)
            {
                Intent intent = new Intent();

                intent.SetClass(this, typeof(MenuActivity));
                // ClearTop together with SingleTop brings an existing MenuActivity forward and
                // closes the activities above it, instead of stacking a new menu on top.
                intent.AddFlags(ActivityFlags.ClearTop);
                intent.AddFlags(ActivityFlags.SingleTop);

                StartActivity(intent);
                return true;
            }
            else
            {
                return base.OnOptionsItemSelected(item);
            }
        }
    }
}
