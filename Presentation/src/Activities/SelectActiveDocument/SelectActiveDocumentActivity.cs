/*
 * Hosts the active-document list screen. On first creation it places a
 * SelectActiveDocumentFragment in the content area and passes the launching intent's extras
 * through as that fragment's arguments. The toolbar's up arrow goes back to the menu screen rather
 * than to whatever screen came before.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Microsoft.AppCenter.Analytics;
using Presentation.Activities.Base;

namespace Presentation.Activities.SelectActiveDocument
{
    [Activity(Label = "SelectActiveDocument", ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation)]
    public class SelectActiveDocumentActivity : InventoryActivity
    {
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            
            SupportActionBar.SetDisplayHomeAsUpEnabled(true);
            SupportActionBar.SetHomeAsUpIndicator(Resource.Drawable.ic_action_navigation_arrow_back);

            // A null bundle means this is the first creation. After a recreation the fragment
            // manager restores the fragment itself, so adding it again would stack a duplicate.
            if (bundle == null)
            {
                SelectActiveDocumentFragment fragment = SelectActiveDocumentFragment.NewInstance();
                // The fragment reads all its filters (value type, value, location, document type
                // and so on) from these extras.
                fragment.Arguments = Intent.Extras;

                var ft = SupportFragmentManager.BeginTransaction();
                ft.Replace(ContentId, fragment);
                ft.Commit();
            }
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            var id = item.ItemId;

            if (id == Android.Resource.Id.Home)
            {
                // ClearTop combined with SingleTop brings an existing MenuActivity back to the
                // front and removes every activity above it from the stack, instead of just
                // finishing this screen.
                var intent = new Intent();
                intent.SetClass(this, typeof(Presentation.Activities.Menu.MenuActivity));
                intent.AddFlags(ActivityFlags.ClearTop);
                intent.AddFlags(ActivityFlags.SingleTop);
                StartActivity(intent);
                return true;
            }

            return base.OnOptionsItemSelected(item);
        }
    }
}
