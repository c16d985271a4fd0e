/*
 * Hosts the picture-taking screen by placing a TakingImageFragment into the base activity's
 * ContentId container, passing the intent extras on as the fragment's arguments.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using Presentation.Activities.Base;

namespace Presentation.Activities.Picture
{
    [Activity(Label = "@string/TakePictures", ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize)]
    public class TakingImageActivity : InventoryActivity
    {
        private const string TakingImageFragmentTag = "TakingImageFragmentTag";

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            // A non-null bundle means the activity is being recreated, and the fragment manager
            // restores the existing fragment itself, so adding another here would duplicate it.
            if (bundle == null) //to cope with screen rotation
            {
                var fragment = TakingImageFragment.NewInstance();
                fragment.Arguments = Intent.Extras; //send all params to fragment

                var fragmentTransaction = FragmentManager.BeginTransaction();
                fragmentTransaction.Replace(ContentId, fragment, TakingImageFragmentTag);
                fragmentTransaction.Commit();
            }
        }
    }
}
