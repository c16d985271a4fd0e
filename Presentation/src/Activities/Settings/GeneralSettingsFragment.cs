/*
 * Shows the settings as two swipeable tabs: general settings first and the FendaTix credentials
 * second, under a tab strip styled in the app's colours. The private pager adapter creates each
 * page fragment on demand and keeps it in a property. GoBack uses the stored general page to
 * decide whether back navigation is handed to that page or ends the activity.
 */
using System;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Views;
using AndroidX.RecyclerView.Widget;
using AndroidX.Core.Content;
using AndroidX.Fragment.App;
using AndroidX.ViewPager.Widget;
using Google.Android.Material.Tabs;
using Java.Lang;
using Presentation.Activities.Base;
using Presentation.Utils;

namespace Presentation.Activities.Settings
{
    public class GeneralSettingsFragment : InventoryFragment
    {
        private ViewPager viewpager;
        private TabLayout tabLayout;
        private SettingsPagerAdapter adapter;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            View view = Utils.Utils.ViewUtils.Inflate(inflater, Resource.Layout.settings_viewpager, null);

            viewpager = view.FindViewById<ViewPager>(Resource.Id.settingsViewPager);

            // Passing ChildFragmentManager nests the page fragments inside this fragment, so they
            // live and are restored along with it.
            adapter = new SettingsPagerAdapter(ChildFragmentManager, Context);

            viewpager.Adapter = adapter;

            tabLayout = view.FindViewById<TabLayout>(Resource.Id.tabLayout);
            tabLayout.SetBackgroundResource(Resource.Color.colorPrimary);
            tabLayout.SetTabTextColors(new Color(ContextCompat.GetColor(Activity, Resource.Color.secondaryColor)), new Color(ContextCompat.GetColor(Activity, Resource.Color.tertiaryColor)));
            tabLayout.TabMode = TabLayout.ModeScrollable;
            tabLayout.TabGravity = TabLayout.GravityCenter;


            // Elevation is only available from Lollipop onward. The tab strip takes over the
            // action bar's shadow and the bar is set flat, so the two read as one raised surface
            // instead of casting two shadows.
            if (Build.VERSION.SdkInt >= BuildVersionCodes.Lollipop)
            {
                tabLayout.Elevation = ((InventoryActivity)Activity).SupportActionBar.Elevation;
                ((InventoryActivity)Activity).SupportActionBar.Elevation = 0;
            }

            return view;
        }

        /// <summary>
        /// If the general page has ever been created, back is handed to it even while the FendaTix
        /// tab is showing. Only when that page was never built does the activity finish.
        /// </summary>
        public void GoBack()
        {
            if (adapter.SettingsFragment != null)
            {
                adapter.SettingsFragment.GoBack();
            }
            else
            {
                Activity.Finish();
            }
        }

        /// <summary>
        /// The adapter has a fixed count of two pages: position 0 is the general page, and any
        /// other position gives the FendaTix page.
        /// </summary>
        private class SettingsPagerAdapter : FragmentStatePagerAdapter
        {
            readonly Context context;

            /// <summary>
            /// This property is set the first time GetItem builds the page and is never cleared, so
            /// it keeps the first instance for the adapter's lifetime.
            /// </summary>
            public SettingsFragment SettingsFragment { get; private set; }

            public FendaTixSettingFragment FendaTixSettingFragment { get; private set; }

            /// <summary>
            /// This runtime constructor wraps an existing Java object and leaves context unset.
            /// </summary>
            public SettingsPagerAdapter(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
            {
            }

            public SettingsPagerAdapter(FragmentManager fm, Context context) : base(fm)
            {
                this.context = context;
            }

            public SettingsPagerAdapter(FragmentManager fm, int behavior) : base(fm, behavior)
            {
            }

            public override int Count => 2;

            /// <summary>
            /// Creating each page only once keeps the property pointing at the same page object the
            /// pager was given, which GoBack relies on.
            /// </summary>
            public override Fragment GetItem(int position)
            {
                if (position == 0)
                {
                    if (SettingsFragment == null)
                    {
                        SettingsFragment = new SettingsFragment();
                    }
                    return SettingsFragment;
                }

                if (FendaTixSettingFragment == null)
                {
                    FendaTixSettingFragment = new FendaTixSettingFragment();
                }
                return FendaTixSettingFragment;
            }

            /// <summary>
            /// Titles come from string resources through the context given at construction. They
            /// are wrapped in Java.Lang.String because this method returns an ICharSequence.
            /// </summary>
            public override ICharSequence GetPageTitleFormatted(int position)
            {
                if (position == 0)
                {
                    return new Java.Lang.String(context.GetString(Resource.String.settings_titleGeneral));
                }
                return new Java.Lang.String(context.GetString(Resource.String.settings_titleFendaTix));
            }
        }
    }
}
