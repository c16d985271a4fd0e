/*
 * Hosts the menu fragment and passes Back presses, the toolbar home button and re-delivered
 * intents to it, ending the session when the menu has nowhere left to go. Every lookup finds the
 * fragment by the tag it was added under in OnCreate, so the two must stay in step. Logging out
 * signs off the application object, clears AppData and finishes the activity.
 */
using Android.App;
using Android.Content;
using Android.OS;
using AndroidX.Fragment.App;
using AndroidX.AppCompat.App;
using Presentation.Activities.Base;
using Android.Views;

namespace Presentation.Activities.Menu
{
    /// <summary>
    /// Rotation and screen-size changes do not recreate the activity, so the menu fragment and its
    /// position in the tree survive turning the device.
    /// </summary>
    [Activity(ConfigurationChanges = Android.Content.PM.ConfigChanges.Orientation | Android.Content.PM.ConfigChanges.ScreenSize)]
    public class MenuActivity : InventoryActivity
    {
        private const string MenuFragmentTag = "MenuFragmentTag";
      
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            // On recreation the fragment manager restores the menu fragment itself, and adding it
            // again would stack a second copy.
            if (bundle == null)
            {
                var trans = SupportFragmentManager.BeginTransaction();
                trans.Replace(ContentId, MenuFragment.NewInstance(), MenuFragmentTag);
                trans.Commit();
            }
        }

        public override void OnBackPressed()
        {
            var fragment = SupportFragmentManager.FindFragmentByTag(MenuFragmentTag) as MenuFragment;
            // A missing fragment, or one that reports it cannot step back, turns Back into a
            // confirmed logout.
            if (fragment == null || !fragment.GoBack())
                Logout(true);
        }

        protected override void OnNewIntent(Intent intent)
        {
            base.OnNewIntent(intent);

            // An intent with a Logoff extra ends the session at once without asking, and GoHome
            // still runs afterwards.
            if (intent.Extras != null && 
                intent.Extras.ContainsKey("Logoff"))
                Logout(false);

            GoHome();
        }

        /// <summary>
        /// With confirmation, sign-off happens only from the OK button, while Cancel just closes
        /// the dialog and keeps the session.
        /// </summary>
        private void Logout(bool showConfirmation = true)
        {
            if (showConfirmation)
            {
                AndroidX.AppCompat.App.AlertDialog.Builder alert = new AndroidX.AppCompat.App.AlertDialog.Builder(this);
                alert.SetMessage(Resource.String.Question_Logout);
                alert.SetPositiveButton(Resource.String.OK, (sender, args) =>
                {
                    var inventoryApplication = this.Application as InventoryApplication;
                    if (inventoryApplication != null)
                        inventoryApplication.Logoff();

                    Utils.AppData.Clear();

                    Finish();
                });
                alert.SetNegativeButton(Resource.String.Cancel, (sender, args) =>
                {
                });
                alert.Show();
            }
            else
            {
                var inventoryApplication = this.Application as InventoryApplication;
                if (inventoryApplication != null)
                    inventoryApplication.Logoff();

                Utils.AppData.Clear();

                Finish();
            }
        }

        private void GoHome()
        {
            var fragment = SupportFragmentManager.FindFragmentByTag(MenuFragmentTag) as MenuFragment;
            fragment?.GoHome();
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            // Home is always consumed: at the menu root it asks to log out, deeper in the tree it
            // returns to the menu home, and with no fragment it does nothing.
            if (item.ItemId == Android.Resource.Id.Home)
            {
                var fragment = SupportFragmentManager.FindFragmentByTag(MenuFragmentTag) as MenuFragment;
                if (fragment != null)
                    if (fragment.IsTreeRoot())
                        Logout();
                    else
                        fragment.GoHome();

                return true;
            }
            else
                return base.OnOptionsItemSelected(item);
        }
    }
}
