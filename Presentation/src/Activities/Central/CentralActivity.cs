/*
 * Shows a web page in an embedded view: the activity puts a fragment on screen, handing it the
 * launch intent's extras, and the fragment reads the "Url" extra from them. Before loading, the
 * fragment clears cookies, attaches a log service whose level comes from preferences, and passes
 * in the stored login credentials. The toolbar's Up arrow returns to the menu screen.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Presentation.Activities.Base;
using Presentation.Activities.Menu;
using Presentation.Utils.Utils;
using MelriVik.Omni.Domain.DataModel.Base.Log;
using Log = MelriVik.Omni.Domain.Services.Base.Logs.LogService;
using LogRepository = MelriVik.Omni.Infrastructure.Data.SQLite.Logs.LogRepository;
using MelriVik.Omni.GUIExtensions.Android.Widget.Central;

namespace Presentation.Activities.Central
{
    [Activity(Label = "CentralActivity")]
    public class CentralActivity : InventoryActivity
    {
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            SupportActionBar.SetDisplayHomeAsUpEnabled(true);
            SupportActionBar.SetHomeAsUpIndicator(Resource.Drawable.ic_arrow_back);
            // The fragment is added only on first creation, because after recreation the fragment
            // manager restores the existing fragment and adding another would stack a duplicate.
            if (bundle == null)
            {
                var f = new CentralFragment();
                // The intent extras become the fragment's Arguments, which is where OnCreateView
                // looks up "Url".
                f.Arguments = Intent.Extras;
                var trans = SupportFragmentManager.BeginTransaction();
                trans.Replace(ContentId, f);
                trans.Commit();
            }
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            if (item.ItemId == Android.Resource.Id.Home)
            {
                Intent intent = new Intent();
                intent.SetClass(this, typeof(MenuActivity));
                // ClearTop together with SingleTop brings an existing menu activity to the front
                // and finishes the activities above it, instead of starting another menu instance.
                intent.AddFlags(ActivityFlags.ClearTop);
                intent.AddFlags(ActivityFlags.SingleTop);
                StartActivity(intent);
                return true;
            }
            return base.OnOptionsItemSelected(item);
        }
    }

    public class CentralFragment : AndroidX.Fragment.App.Fragment
    {
        private CentralView centralView;
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            View root = ViewUtils.Inflate(inflater, Resource.Layout.CentralLayout, null);
            string url = Arguments.GetString("Url");
            centralView = root.FindViewById<CentralView>(Resource.Id.centralview);
            // Cookies are cleared before the credentials are set and the page loads, so cookies
            // from an earlier load do not carry over.
            centralView.ClearCookies();
            // The stored integer is cast straight to LogLevel, and 1 is used when no value is
            // saved.
            centralView.SetLogService(new Log(new LogRepository()), (LogLevel)PreferenceUtils.GetInt(Activity, "LogLevelLog", 1));
            // Each credential falls back to an empty string when nothing is stored.
            centralView.SetLoginCredentials(PreferenceUtils.GetString(Activity, "FendaTixUsername", ""), PreferenceUtils.GetString(Activity, "FendaTixPassword", ""));
            centralView.LoadUrl(url);
            return root;
        }

        public override void OnResume()
        {
            base.OnResume();
        }
    }
}
