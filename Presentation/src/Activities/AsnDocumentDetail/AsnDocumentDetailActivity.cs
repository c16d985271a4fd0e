/*
 * Hosts the ASN document detail fragment and routes the toolbar's up button through it. On first
 * creation the fragment is added under a fixed tag. GoBack later finds it by that tag and hands it
 * a callback that returns to the menu activity.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using AndroidX.Core.Content;
using Presentation.Activities.Base;
using Presentation.Activities.Menu;
using System;

namespace Presentation.Activities.AsnDocumentDetail
{
    [Activity(Label = "AsnDocumentDetailActivity")]
    public class AsnDocumentDetailActivity : InventoryActivity
    {
        private const string AsnDocumentFragmengTag = "AsnDocumentFragmengTag";

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            SupportActionBar.SetDisplayHomeAsUpEnabled(true);
            SupportActionBar.SetHomeAsUpIndicator(Resource.Drawable.menu_back_button);

            // This runs only on first creation. After recreation the fragment manager restores the
            // existing fragment, so skipping this keeps that instance.
            if (bundle == null)
            {
                AsnDocumentDetailFragment asnDocumentFragment = new AsnDocumentDetailFragment();
                // The activity's extras, such as DocumentId and Document from the list screen,
                // become the fragment's arguments.
                asnDocumentFragment.Arguments = Intent.Extras;

                var documentFragmentTransaction = SupportFragmentManager.BeginTransaction();
                // The tag must match the one GoBack looks up, or the up button bypasses the
                // fragment.
                documentFragmentTransaction.Replace(ContentId, asnDocumentFragment, AsnDocumentFragmengTag);
                documentFragmentTransaction.Commit();
            }
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            if (item.ItemId == Android.Resource.Id.Home)
            {
                GoBack(() => 
                {
                    Intent intent = new Intent();

                    intent.SetClass(this, typeof(MenuActivity));
                    // ClearTop with SingleTop returns to an existing menu instance and removes the
                    // activities above it.
                    intent.AddFlags(ActivityFlags.ClearTop);
                    intent.AddFlags(ActivityFlags.SingleTop);
                    StartActivity(intent);
                });

                // Returns true so the base class does not also handle the up press.
                return true;
            }
            else
            {
                return base.OnOptionsItemSelected(item);
            }
        }


        /// <summary>
        /// Lets the detail fragment handle navigating away first when it can be found. Otherwise
        /// the action runs directly.
        /// </summary>
        private void GoBack(Action goBack)
        {
            var fragment = SupportFragmentManager.FindFragmentByTag(AsnDocumentFragmengTag) as AsnDocumentDetailFragment;
            if (fragment != null)
            {
                fragment.GoBack(goBack);
            }
            else
            {
                goBack();
            }
        }
    }
}
