/*
 * Hosts the journal screen. On first creation it places a JournalFragment in the content container
 * with the launching intent's extras as its arguments, and it routes the action bar's home button
 * to the menu screen.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using AndroidX.AppCompat.App;
using AndroidX.Fragment.App;
using Presentation.Activities.Base;
using Presentation.Activities.Menu;

namespace Presentation.Activities.Journal
{
    [Activity(Label = "Journal", ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation)]
    public class JournalActivity : InventoryActivity
    {
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            SupportActionBar.SetDisplayHomeAsUpEnabled(true);
            // Enables vector drawables loaded from resources through the compat layer. It is a
            // process-wide flag set here ahead of adding the fragment.
            AppCompatDelegate.CompatVectorFromResourcesEnabled = true;
            SupportActionBar.SetHomeAsUpIndicator(Resource.Drawable.abc_ic_clear_material);
            // The fragment is added only when there is no saved state; after a recreation the
            // fragment manager restores the earlier fragment itself.
            if (bundle == null)
            {
                var journalFragment = JournalFragment.NewInstance();
                journalFragment.Arguments = Intent.Extras;
                FragmentTransaction transaction = SupportFragmentManager.BeginTransaction();
                transaction.Replace(ContentId, journalFragment);
                transaction.Commit();
            }
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            if (item.ItemId == Android.Resource.Id.Home)
            {
                var intent = new Intent();
                intent.SetClass(this, typeof(MenuActivity));
                // ClearTop with SingleTop returns to an existing MenuActivity in the task, closing
                // the screens above it, instead of opening a new menu on top.
                intent.AddFlags(ActivityFlags.ClearTop | ActivityFlags.SingleTop);
                StartActivity(intent);

                return true;
            }

            return base.OnOptionsItemSelected(item);
        }
    }
}
