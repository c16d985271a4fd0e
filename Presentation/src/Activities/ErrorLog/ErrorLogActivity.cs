/*
 * Hosts the error log screen and places a new ErrorLogFragment into the content container that
 * InventoryActivity provides.
 */
using Android.App;
using Android.Content.PM;
using Presentation.Activities.Base;

namespace Presentation.Activities.ErrorLog
{
    [Activity(ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize, Label = "Error Log")]
    public class ErrorLogActivity : InventoryActivity
    {
        protected override void OnCreate(Android.OS.Bundle bundle)
        {
            base.OnCreate(bundle);

            // A non-null bundle means the fragment manager is restoring the earlier fragment, so
            // adding another would stack a duplicate.
            if (bundle == null)
            {
                var ft = SupportFragmentManager.BeginTransaction();
                ft.Replace(ContentId, ErrorLogFragment.NewInstance());
                ft.Commit();
            }
        }
    }
}
