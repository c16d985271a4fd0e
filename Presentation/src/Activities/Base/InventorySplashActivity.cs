/*
 * Launcher activity that shows the app logo centred on a plain background, checks that the camera,
 * storage and phone-state permissions are granted, and then moves on to LoginActivity. OnResume
 * starts the check once per initialization. If permissions are missing it requests them, and the
 * result callback either explains the refusal or runs the check again. GoToLogin creates a
 * persistent ReplicationGuid preference the first time, forwards the launch extras to the login
 * screen and finishes the splash.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Provider;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.App;
using AndroidX.Core.App;
using AndroidX.Core.Content;
using Microsoft.AppCenter;
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;
using Presentation.Activities.Login;
using Presentation.Utils.Utils;
using System;
using System.Threading.Tasks;

namespace Presentation.Activities.Base
{
    [Activity(MainLauncher = true,
        Theme = "@style/ApplicationThemeNoActionBar",
        ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize)]
    public class InventorySplashActivity : InventoryActivity
    {
        /// <summary>
        /// Keeps later resumes from repeating the permission check. It is reset to false when the
        /// user is sent to the app settings, so the check runs again on return.
        /// </summary>
        private bool initialized = false;

        protected override void OnCreate(Bundle bundle)
        {
            // App Center analytics and crash reporting start before any other setup in this
            // method.
            AppCenter.Start("APPCENTER_APP_SECRET",
                typeof(Analytics), typeof(Crashes));

            base.OnCreate(bundle);

            FrameLayout frameLayout = new FrameLayout(this)
            {
                LayoutParameters = new FrameLayout.LayoutParams(
                    ViewGroup.LayoutParams.MatchParent,
                    ViewGroup.LayoutParams.MatchParent)
            };
            frameLayout.SetBackgroundResource(Resource.Color.NAV_DRAWER_BG);

            ImageView imageView = new ImageView(this);
            int margin = this.Resources.GetDimensionPixelSize(Resource.Dimension.common_padding_small);
            FrameLayout.LayoutParams logoParams = new FrameLayout.LayoutParams(
                    FrameLayout.LayoutParams.WrapContent,
                    FrameLayout.LayoutParams.WrapContent)
            {
                Gravity = GravityFlags.Center
            };
            // The bottom margin is eight times the others, which lifts the centred logo upward.
            // For example, a 4 px padding gives 4 px on three sides and 32 px below.
            logoParams.SetMargins(margin, margin, margin, margin * 8);
            imageView.LayoutParameters = logoParams;
            imageView.SetImageResource(Resource.Drawable.ic_main);
            frameLayout.AddView(imageView);

            SetContentView(frameLayout);
        }

        protected override void OnResume()
        {
            base.OnResume();
            if (!initialized)
            {
                initialized = true;
                if (CheckPermissions())
                {
                    GoToLogin(delay: true);
                }
            }
        }

        private async void GoToLogin(bool delay)
        {
            if (delay)
            {
                // A two-second pause keeps the splash visible before the login screen opens.
                await Task.Delay(2000);
            }

            // A new id is only written when none is stored, so once created the value stays the
            // same on later launches.
            if (string.IsNullOrEmpty(PreferenceUtils.GetString(this, "ReplicationGuid", "")))
            {
                PreferenceUtils.SetString(this, "ReplicationGuid", Guid.NewGuid().ToString());
            }

            var intent = new Intent();
            intent.SetClass(this, typeof(LoginActivity));
            if (Intent.Extras != null)
            {
                intent.PutExtras(Intent.Extras);
            }
            StartActivity(intent);
            // Finishing takes the splash off the back stack, so Back from the login screen does
            // not return here.
            Finish();
        }

        private bool CheckPermissions()
        {
            // A single missing permission is enough to trigger one request for all four together.
            if (ContextCompat.CheckSelfPermission(this, Android.Manifest.Permission.Camera) != Permission.Granted ||
                ContextCompat.CheckSelfPermission(this, Android.Manifest.Permission.ReadExternalStorage) != Permission.Granted ||
                ContextCompat.CheckSelfPermission(this, Android.Manifest.Permission.ReadPhoneState) != Permission.Granted ||
                ContextCompat.CheckSelfPermission(this, Android.Manifest.Permission.WriteExternalStorage) != Permission.Granted)
            {
                ActivityCompat.RequestPermissions(this, new string[] {
                    Android.Manifest.Permission.Camera,
                    Android.Manifest.Permission.ReadExternalStorage,
                    Android.Manifest.Permission.ReadPhoneState,
                    Android.Manifest.Permission.WriteExternalStorage
                }, requestCode: 0);
                // False means a request is pending, and OnRequestPermissionsResult carries the
                // flow on from there.
                return false;
            }
            else
            {
                return true;
            }
        }

        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Permission[] grantResults)
        {
            base.OnRequestPermissionsResult(requestCode, permissions, grantResults);

            // The first denied permission decides the outcome; one dialog is shown and the method
            // returns.
            for (int i = 0; i < grantResults.Length; i++)
            {
                if (grantResults[i] == Permission.Denied)
                {
                    // A true rationale flag means the system may still prompt again. The dialog
                    // only explains, and OK closes the app.
                    if (ActivityCompat.ShouldShowRequestPermissionRationale(this, permissions[i]))
                    {
                        AndroidX.AppCompat.App.AlertDialog.Builder builder = new AndroidX.AppCompat.App.AlertDialog.Builder(this);
                        builder.SetMessage(Resource.String.permissions_request);
                        builder.SetPositiveButton(Resource.String.btn_ok, (object sender, DialogClickEventArgs args) =>
                        {
                            Finish();
                        });

                        builder.Show();
                    }
                    else
                    {
                        // Otherwise the system will not prompt again. OK opens this app's details
                        // page in Settings and clears initialized, so the next OnResume checks
                        // again.
                        AndroidX.AppCompat.App.AlertDialog.Builder builder = new AndroidX.AppCompat.App.AlertDialog.Builder(this);
                        builder.SetMessage(GetString(Resource.String.permissions_request) + System.Environment.NewLine + GetString(Resource.String.permission_settings));
                        builder.SetPositiveButton(Resource.String.btn_ok, (object sender, DialogClickEventArgs args) =>
                        {
                            Intent androidSettingsIntent = new Intent(Android.Provider.Settings.ActionApplicationDetailsSettings);
                            Android.Net.Uri uri = Android.Net.Uri.FromParts("package", PackageName, null);
                            androidSettingsIntent.SetData(uri);
                            StartActivityForResult(androidSettingsIntent, 1);
                            initialized = false;
                        });
                        builder.Show();
                    }

                    return;
                }
            }

            // Nothing was denied, which includes an empty result array. The check is run again
            // rather than trusting the results, and it leads to login only when all four
            // permissions are held.
            if (CheckPermissions())
            {
                GoToLogin(delay: true);
            }
        }
    }
}
