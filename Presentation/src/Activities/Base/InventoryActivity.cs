/*
 * Base activity for inventory screens: it picks the phone or tablet layout and orientation, moves
 * the action bar shadow onto the layout, and passes app-wide broadcasts on to registered
 * observers. Broadcasts arrive only between OnResume and OnPause, where the activity registers its
 * receiver and adds itself as an observer. BroadcastReceived then reacts to scanner data,
 * auto-logoff and replication progress. Replication shows an overlay that keeps the screen awake,
 * and ShowLoadingMessage draws a short-lived banner over the action bar through the window
 * manager. Touches and LoggedIn drive the auto-logoff timer held by InventoryApplication.
 */
using Presentation.Utils;
using System.Collections.Generic;
using System;
using Android.Content;
using Android.OS;
using AndroidX.AppCompat.App;
using MelriVik.Omni.GUIExtensions.Android.Dialog;
using Android.Views;
using Android.Graphics;
using Android.Widget;
using Android.Content.PM;
using Infrastructure.BS;
using MelriVik.Omni.Domain.DataModel.Base.Log;
using MelriVik.Omni.Domain.DataModel.Base.Setup;
using MelriVik.Omni.Domain.DataModel.Inventory;
using Presentation.Activities.Login;
using Presentation.Activities.Menu;
using Presentation.Models;
using System.Threading.Tasks;
using Presentation.Utils.Utils;
using AndroidX.Core.View;
using AndroidX.Fragment.App;
using AndroidX.CardView.Widget;

namespace Presentation.Activities.Base
{
    public class InventoryActivity : AppCompatActivity, IBroadcastObserver
    {
        /// <summary>
        /// AlertObservers forwards each received intent to these observers in insertion order. An
        /// observer added twice is notified twice, and Remove drops only one occurrence.
        /// </summary>
        private readonly List<IBroadcastObserver> observers = new List<IBroadcastObserver>();
        /// <summary>
        /// Created once in OnCreate around AlertObservers, but registered only while the activity
        /// is resumed.
        /// </summary>
        private BroadcastReceiver receiver;
        /// <summary>
        /// When false, the logoff broadcast is ignored, so a subclass can keep its screen open past
        /// the auto-logoff timeout.
        /// </summary>
        protected bool AllowAutoLogoff { get; set; } = true;
        protected int ContentId { get { return Resource.Id.mainContentRoot; } }
        private TextView actionBarMessage;
        private View replicationView;
        private TextView  replicationTextView;

        /// <summary>
        /// Read from a boolean resource, so the value follows the resource qualifiers of the
        /// current device configuration.
        /// </summary>
        public virtual bool IsTablet { get { return Resources.GetBoolean(Resource.Boolean.isTablet); } }

        protected override void OnCreate(Bundle bundle)
        {
            // Logger is initialised before the first log call.
            Logger.Init(this);
            Logger.Log(LogLevel.Debug, this.GetType().Name + ":OnCreate");
            SetStartingOrientaion();

            // Set before base.OnCreate and layout inflation so the compat library can load vector
            // drawables referenced from resources.
            AppCompatDelegate.CompatVectorFromResourcesEnabled = true;

            base.OnCreate(bundle);
            LocaleUtils.OnCreate(this);

            // The receiver only calls AlertObservers, and the observer list decides who handles
            // each intent.
            receiver = new InventoryReceiver(AlertObservers);
            SetContentView();
            
            // OnResume and BroadcastReceived use these views to show replication progress, so both
            // layouts chosen by SetContentView need them.
            replicationView = FindViewById(Resource.Id.replication_overlay);
            replicationTextView = FindViewById<TextView>(Resource.Id.replication_status);

            View layout = FindViewById(Resource.Id.layout);
            View navBarLayout = FindViewById(Resource.Id.navigation_bottom);

            // Copies the action bar's elevation onto the header layout, the bottom navigation and
            // the content root, then sets the action bar's own elevation to 0, so those views draw
            // the shadow instead. This is skipped when either view is absent or there is no
            // support action bar.
            if (layout != null && navBarLayout != null && SupportActionBar != null)
            {
                ViewCompat.SetElevation(layout, SupportActionBar.Elevation);
                ViewCompat.SetElevation(navBarLayout, SupportActionBar.Elevation);
                ViewCompat.SetElevation(FindViewById(ContentId), SupportActionBar.Elevation);
                SupportActionBar.Elevation = 0f;
            }
        }

        /// <summary>
        /// Virtual so a subclass can supply its own layout; the default picks the tablet variant
        /// from IsTablet.
        /// </summary>
        protected virtual void SetContentView()
        {
            if (IsTablet)
                SetContentView(Resource.Layout.InventoryFragmentActivityTablet);
            else
                SetContentView(Resource.Layout.InventoryFragmentActivity);
        }

        /// <summary>
        /// On tablets the content root is looked up as a CardView and tinted with the attached
        /// fragment's TabletBackgroundColor. Phones and other fragment types leave it unchanged.
        /// </summary>
        public override void OnAttachFragment(Fragment fragment)
        {
            base.OnAttachFragment(fragment);
            if (IsTablet && fragment is InventoryFragment)
            {
                CardView container = FindViewById<CardView>(ContentId);
                // The null-conditional call leaves the colour as it is when no view with the
                // content id is found.
                container?.SetCardBackgroundColor((int)(fragment as InventoryFragment).TabletBackgroundColor);
            }
        }

        /// <summary>
        /// Tablets are locked to landscape and phones to portrait; subclasses can override this for
        /// screens that need otherwise.
        /// </summary>
        protected virtual void SetStartingOrientaion()
        {
            if (IsTablet)
                RequestedOrientation = ScreenOrientation.Landscape;
            else
                RequestedOrientation = ScreenOrientation.Portrait;
        }

        protected override void OnResume()
        {
            Logger.Log(LogLevel.Debug, this.GetType().Name + ":OnResume");
            base.OnResume();
            // Listens for every action in BroadcastUtils.BroadcastActions; an action missing from
            // that list never reaches BroadcastReceived.
            IntentFilter filter = new IntentFilter();
            foreach (string item in BroadcastUtils.BroadcastActions)
            {
                filter.AddAction(item);
            }

            RegisterReceiver(receiver, filter);
            // Paired with RemoveObserver in OnPause, so the activity is in the list once per
            // resume.
            AddObserver(this);

            // A replication that started while this activity was not resumed sent its start
            // broadcast unseen. The overlay, the screen-on flag and the last status text are
            // therefore restored from AppData here.
            if (AppData.IsReplicating)
            {
                replicationView.Visibility = ViewStates.Visible;
                Window.AddFlags(WindowManagerFlags.KeepScreenOn);
                replicationTextView.Text = AppData.LastReplicationMessage;
            }
        }

        protected override void OnPause()
        {
            Logger.Log(LogLevel.Debug, this.GetType().Name + ":OnPause");
            // Undoes OnResume so no broadcast reaches a paused activity.
            RemoveObserver(this);
            UnregisterReceiver(receiver);
            // The banner is attached to the window manager rather than to the layout, so it is
            // taken down here instead of staying attached while paused.
            RemoveLoadingMessage();

            // Releases the screen-on flag while paused; OnResume sets it again if replication is
            // still running.
            if (AppData.IsReplicating)
            {
                Window.ClearFlags(WindowManagerFlags.KeepScreenOn);
            }

            base.OnPause();
        }

        public void AddObserver(IBroadcastObserver observer)
        {
            observers.Add(observer);
        }

        public void RemoveObserver(IBroadcastObserver observer)
        {
            observers.Remove(observer);
        }

        /// <summary>
        /// Called by the receiver for each broadcast; observers are notified synchronously in list
        /// order.
        /// </summary>
        private void AlertObservers(Intent intent)
        {
            observers.ForEach(x =>
            {
                x.BroadcastReceived(intent);
            });
        }
        /// <summary>
        /// Async void because the replication error dialog is awaited; the other cases run
        /// synchronously. Actions not listed here are ignored.
        /// </summary>
        public virtual async void BroadcastReceived(Intent intent)
        {
            string action = intent.Action;
            switch (action)
            {
                //TC55 scanner
                case "MelriVik.Moto.TC55":
                    // The scanner puts the decoded text in a string extra. A missing or empty
                    // value is dropped, and any value read is reported as CODE128 whatever
                    // symbology was scanned.
                    if (intent.Extras != null)
                    {
                        string barcode = intent.Extras.GetString("com.motorolasolutions.emdk.datawedge.data_string", string.Empty);
                        if (!string.IsNullOrEmpty(barcode))
                        {
                            AppData.ReportBarcodeScanned(barcode, BarcodeType.CODE128);
                        }
                    }
                    break;

                case "Com.Melrivik.Omni.Pos.Logoff":
                    // InventoryApplication sends this action when its auto-logoff timer elapses.
                    if (AllowAutoLogoff)
                        Logoff();
                    break;

                case "Com.Melrivik.Omni.Pos.ReplicationStarted":
                    {
                        // Shows the overlay and keeps the screen on while replication runs;
                        // ReplicationEnded reverses both.
                        Window.AddFlags(WindowManagerFlags.KeepScreenOn);
                        replicationView.Visibility = ViewStates.Visible;
                    }
                    break;

                case "Com.Melrivik.Omni.Pos.ReplicationStatusUpdated":
                    {
                        // The status text comes from the message extra that
                        // InventoryApplication.CheckDBStatus broadcasts while polling progress.
                        replicationTextView.Text = intent.GetStringExtra("MessageExtra");
                    }
                    break;

                case "Com.Melrivik.Omni.Pos.ReplicationEnded":
                    {
                        replicationView.Visibility = ViewStates.Gone;
                        Window.ClearFlags(WindowManagerFlags.KeepScreenOn);
                    }
                    break;
                
                case "ReplicationError":
                    {
                        // The error text arrives in the message extra. Because the dialog is
                        // awaited, this case finishes only after the dialog is dismissed.
                        AsyncDialog dlg = new AsyncDialog(this);
                        dlg.SetMessage(intent.GetStringExtra("MessageExtra"));
                        dlg.SetPositiveButton(Resource.String.Dialog_Ok);
                        await dlg.Show();
                    }
                    break;
            }
        }
        
        /// <summary>
        /// Stops the application's logoff timer, then returns to MenuActivity with the Logoff extra
        /// set to true. ClearTop with SingleTop reuses an existing MenuActivity instance and closes
        /// the activities above it. Finish then closes this activity.
        /// </summary>
        protected virtual void Logoff()
        {
            var app = this.Application as InventoryApplication;
            app?.Logoff();

            Intent intent = new Intent();
            intent.SetClass(this, typeof(MenuActivity));
            intent.AddFlags(ActivityFlags.ClearTop);
            intent.AddFlags(ActivityFlags.SingleTop);
            intent.PutExtra("Logoff", true);
            StartActivity(intent);
            Finish();
        }
        
        /// <summary>
        /// Builds parameters for a non-focusable panel placed just below the status bar and as tall
        /// as the theme's action bar, so the banner covers the action bar. The top of the visible
        /// display frame serves as the status bar height, and a theme without actionBarSize gives a
        /// height of 0. Example: a 24 px status bar and a 56 px action bar give Y = 24 and height
        /// 56.
        /// </summary>
        private WindowManagerLayoutParams ActionBarLayoutParams
        {
            get
            {
                Rect r = new Rect();
                Window.DecorView.GetWindowVisibleDisplayFrame(r);
                int statusBarHeight = r.Top;
                var styledAttributes = ObtainStyledAttributes(new[] { Resource.Attribute.actionBarSize });
                int actionBarHeight = styledAttributes.GetDimensionPixelSize(0, 0);
                WindowManagerLayoutParams layoutParams = new WindowManagerLayoutParams(ViewGroup.LayoutParams.MatchParent,
                                                                                        actionBarHeight,
                                                                                       WindowManagerTypes.ApplicationPanel,
                                                                                       WindowManagerFlags.NotFocusable,
                                                                                       Format.Translucent)
                {
                    Gravity = GravityFlags.Top,
                    X = 0,
                    Y = statusBarHeight,
                    WindowAnimations = Android.Resource.Style.AnimationToast,
                };
                return layoutParams;
            }
        }

        /// <summary>
        /// Removes any attached banner first, then shows one for 2000 ms before
        /// RemoveLoadingMessage takes it down. Async void, so callers do not wait for the banner to
        /// disappear.
        /// </summary>
        public async void ShowLoadingMessage(string message)
        {
            RemoveLoadingMessage();
            // The view and its text are set only when the field is null; RemoveLoadingMessage
            // clears the field when it detaches a banner.
            if (actionBarMessage == null)
            {
                actionBarMessage = new TextView(this, null, Resource.Style.TextAppearance_Compat_Notification_Title);
                actionBarMessage.LayoutParameters = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);
                actionBarMessage.Gravity = GravityFlags.Center;
                actionBarMessage.SetTextColor(new Color(AndroidX.Core.Content.ContextCompat.GetColor(this, Resource.Color.hintTextColor)));
                actionBarMessage.SetBackgroundResource(Resource.Color.Primary);
                actionBarMessage.Text = message;
            }

            WindowManager.AddView(actionBarMessage, ActionBarLayoutParams);

            //Will stop after 2 seconds, enough time for the user to read it.
            await Task.Delay(2000);
            RemoveLoadingMessage();
        }

        /// <summary>
        /// Acts only when the banner is attached, meaning it has a WindowToken. RemoveViewImmediate
        /// detaches it synchronously, and clearing the field makes the next ShowLoadingMessage
        /// build a new view.
        /// </summary>
        public void RemoveLoadingMessage()
        {
            if (actionBarMessage != null && actionBarMessage.WindowToken != null)
            {
                WindowManager.RemoveViewImmediate(actionBarMessage);
                actionBarMessage = null;
            }
        }

        /// <summary>
        /// Each finger-down anywhere in the activity restarts the auto-logoff countdown, and the
        /// event is still dispatched normally.
        /// </summary>
        public override bool DispatchTouchEvent(MotionEvent ev)
        {
            if (ev.Action == MotionEventActions.Down)
            {
                var app = this.Application as InventoryApplication;
                app?.ScreenTouched();
            }

            return base.DispatchTouchEvent(ev);
        }

        /// <summary>
        /// Starts auto-logoff with the terminal's AutoLogOffAfterMin flag in minutes, passing 10 as
        /// the fallback to GetFlagInt. Nothing happens until a terminal is loaded, and Login treats
        /// 0 as disabled.
        /// </summary>
        public void LoggedIn()
        {
            if (AppData.Terminal != null)
            {
                var app = this.Application as InventoryApplication;
                app?.Login(AppData.Terminal.Features.GetFlagInt(FeatureFlagName.AutoLogOffAfterMin, 10));
            }
        }
    }
}
