/*
 * Hosts one document fragment and routes the toolbar's up button through it. On first creation the
 * fragment is added under a fixed tag, with the launching intent's extras as its arguments. When
 * up is pressed, GoBack looks the fragment up by that tag and passes it a callback that returns to
 * the menu activity. If no such fragment is found, the callback runs at once.
 */
using System;

using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using MelriVik.Omni.Domain.DataModel.Inventory;
using AndroidX.Fragment.App;

namespace Presentation.Activities.Document
{
    [Activity(Label = "Document", ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize)]
    public class DocumentActivity : Base.InventoryActivity
    {
        private const string DocumentFragmengTag = "DocumentFragmengTag";

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            SupportActionBar.SetDisplayHomeAsUpEnabled(true);
            SupportActionBar.SetHomeAsUpIndicator(Resource.Drawable.icon_action_back);

            // When bundle is non-null the fragment manager restores the fragment itself, and
            // replacing it again here would discard that restored instance and its state.
            if (bundle == null)
            {
                var fragment = DocumentFragment.NewInstance();
                fragment.Arguments = this.Intent.Extras;
                var transaction = this.SupportFragmentManager.BeginTransaction();
                transaction.Replace(ContentId, fragment, DocumentFragmengTag);
                transaction.Commit();
            }
        }

        public override bool OnOptionsItemSelected(Android.Views.IMenuItem item)
        {
            if (item.ItemId == Android.Resource.Id.Home)
            {
                // The navigation is wrapped in a callback so that GoBack can hand it to the
                // document fragment instead of running it here.
                GoBack(() =>
                    {
                        Intent intent = new Intent();
                        intent.SetClass(this, typeof(Menu.MenuActivity));
                        // ClearTop together with SingleTop returns to an existing menu activity in
                        // the task and finishes the activities above it, instead of stacking a new
                        // menu instance.
                        intent.AddFlags(ActivityFlags.ClearTop);
                        intent.AddFlags(ActivityFlags.SingleTop);
                        this.StartActivity(intent);
                    });

                return true;
            }
            
            return base.OnOptionsItemSelected(item);
        }

        private void GoBack(Action goBack)
        {
            var fragment = this.SupportFragmentManager.FindFragmentByTag(DocumentFragmengTag);

            // This check also covers a missing fragment: FindFragmentByTag returns null, null is
            // not a DocumentFragment, and the callback runs directly.
            if (fragment is DocumentFragment)
            {
                (fragment as DocumentFragment).GoBack(goBack);
            }
            else
            {
                goBack.Invoke();
            }
        }
    }
}
