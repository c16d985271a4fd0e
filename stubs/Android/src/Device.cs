// Stand-in for the Android device itself (the system under Mono.Android): storage folder, the app's resources, activity stack, windows, broadcasts and UI thread; a device host sets it up (Setup, Boot) and drives the app through it.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Content.Res;
using Android.OS;
using Android.Views;

namespace Android.Stub
{
    public static class Device
    {
        static readonly object gate = new object();
        static readonly List<Activity> stack = new List<Activity>();
        static readonly List<Window> windows = new List<Window>();
        static readonly List<string> toasts = new List<string>();
        static readonly List<Tuple<Context, BroadcastReceiver, IntentFilter>> receivers = new List<Tuple<Context, BroadcastReceiver, IntentFilter>>();
        static readonly List<Tuple<Activity, Action>> pendingResults = new List<Tuple<Activity, Action>>();
        static string dataFolder;

        public static Assembly App { get; private set; }
        internal static string PackageName { get; private set; }
        internal static string VersionName { get; private set; }
        internal static int VersionCode { get; private set; }
        internal static string ApplicationTheme { get; private set; }
        internal static string[] ProviderAuthorities { get; private set; } = new string[0];
        static string applicationLabel;

        // dataFolder: the device's storage (a new folder is a new install); resourcesFolder: the app's Resources as its
        // build copies them (lower-cased file names), with AndroidManifest.xml beside it when there is one; app: the app's assembly.
        // Starts the UI thread.
        public static void Setup(string dataFolder, string resourcesFolder, Assembly app)
        {
            Device.dataFolder = Path.GetFullPath(dataFolder);
            Directory.CreateDirectory(Device.dataFolder);
            App = app;
            PackageName = app.GetName().Name.ToLowerInvariant();
            string manifest = new[] { Path.Combine(resourcesFolder, "..", "AndroidManifest.xml"), Path.Combine(resourcesFolder, "AndroidManifest.xml") }.FirstOrDefault(File.Exists);
            if (manifest != null)
            {
                XElement root = XDocument.Load(manifest).Root;
                XNamespace android = View.AndroidNamespace;
                PackageName = (string)root.Attribute("package") ?? PackageName;
                VersionName = (string)root.Attribute(android + "versionName");
                VersionCode = (int?)root.Attribute(android + "versionCode") ?? 0;
                XElement application = root.Element("application");
                ApplicationTheme = (string)application?.Attribute(android + "theme");
                applicationLabel = (string)application?.Attribute(android + "label");
                ProviderAuthorities = application?.Elements("provider").Select(p => (string)p.Attribute(android + "authorities")).ToArray() ?? new string[0];
            }
            ResourceTable.Load(app.GetTypes().FirstOrDefault(t => t.Name == "Resource" && t.GetNestedTypes().Any(n => n.Name == "Id")), resourcesFolder);
            Looper.StartMain();
        }

        // Creates the app's [Application] class and starts its [Activity(MainLauncher = true)] activity, as a launch from the home screen does.
        public static void Boot()
        {
            Run(() =>
            {
                Type type = App.GetTypes().FirstOrDefault(t => typeof(Application).IsAssignableFrom(t) && t.GetCustomAttribute<ApplicationAttribute>() != null) ?? typeof(Application);
                var application = (Application)Activator.CreateInstance(type);
                Application.Context = application;
                ApplicationTheme = ApplicationTheme ?? type.GetCustomAttribute<ApplicationAttribute>()?.Theme;
                application.OnCreate();
                Type launcher = App.GetTypes().First(t => t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true);
                var intent = new Intent(application, launcher) { Action = Intent.ActionMain, Flags = ActivityFlags.NewTask };
                application.StartActivity(intent);
            });
        }

        // Runs the action on the UI thread and waits for it. Views, activities and dialogs are read and driven in here.
        public static void Run(Action action)
        {
            Looper.MainLooper.Invoke<object>(() =>
            {
                action();
                return null;
            });
        }

        public static T Run<T>(Func<T> func)
        {
            return Looper.MainLooper.Invoke(func);
        }

        // Reads views on the UI thread without counting as the app's work, so WaitForIdle's quiet time is not reset.
        public static T Look<T>(Func<T> func)
        {
            return Looper.MainLooper.Invoke(func, false);
        }

        // Waits until the UI thread and background work are idle (an await left waiting, for a dialog's answer say,
        // counts as idle after 2.5 s without work). False when still busy after timeoutMillis.
        public static bool WaitForIdle(int timeoutMillis)
        {
            return Looper.MainLooper.WaitForIdle(timeoutMillis, 2500);
        }

        // The activity stack, bottom first.
        public static IReadOnlyList<Activity> Activities
        {
            get
            {
                lock (gate)
                    return stack.ToList();
            }
        }

        public static Activity TopActivity
        {
            get
            {
                lock (gate)
                    return stack.LastOrDefault(a => !a.IsFinishing) ?? stack.LastOrDefault();
            }
        }

        // The root views of the windows shown over the activities (dialogs, popup menus, spinner lists, views added to the window manager), bottom first.
        public static IReadOnlyList<View> Windows
        {
            get
            {
                lock (gate)
                    return windows.Select(w => w.DecorView).ToList();
            }
        }

        // The root view of the top activity's top dialog or popup (or of one of no activity): it takes the keys and touches
        // while open. Null when none is.
        public static View Dialog
        {
            get
            {
                Activity top = TopActivity;
                lock (gate)
                    return windows.LastOrDefault(w => w.Back != null && (w.Context == top || !(w.Context is Activity)))?.DecorView;
            }
        }

        // The texts of the toasts shown since the last call.
        public static IReadOnlyList<string> TakeToasts()
        {
            lock (gate)
            {
                List<string> shown = toasts.ToList();
                toasts.Clear();
                return shown;
            }
        }

        // The options menu of an activity, as built after it resumed or last invalidated.
        public static IMenu OptionsMenu(Activity activity)
        {
            return activity.OptionsMenu;
        }

        // Selects an options-menu item by id, or the action bar's home (up) button with Android.Resource.Id.Home.
        public static bool SelectMenuItem(Activity activity, int itemId)
        {
            IMenuItem item = itemId == global::Android.Resource.Id.Home
                ? new Views.Menu().Add(itemId, "Home")
                : activity.OptionsMenu?.FindItem(itemId);
            return item != null && item.IsVisible && activity.SelectOptionsItem(item);
        }

        // A tap: the activity sees the touch, then the view (or its nearest clickable parent) is clicked if enabled.
        public static bool Tap(View view)
        {
            Activity top = TopActivity;
            if (top != null && view.RootView == top.Window.DecorView)
            {
                top.DispatchTouchEvent(MotionEvent.Obtain(0, 0, MotionEventActions.Down, 0, 0, 0));
                top.DispatchTouchEvent(MotionEvent.Obtain(0, 0, MotionEventActions.Up, 0, 0, 0));
            }
            for (View v = view; v != null; v = v.Parent as View)
            {
                if (v.Clickable)
                    return v.Enabled && v.PerformClick();
            }
            return false;
        }

        // The back key: the top activity's top dialog or popup takes it, else the activity.
        public static void Back()
        {
            View dialog = Dialog;
            if (dialog != null)
                dialog.window.Back();
            else
                TopActivity?.OnBackPressed();
        }

        // A broadcast from outside the app (the hardware scanner's, say).
        public static void SendBroadcast(Intent intent)
        {
            Broadcast(intent);
        }

        internal static void ReportCrash(Exception exception)
        {
            Console.Error.WriteLine("FATAL EXCEPTION: main" + System.Environment.NewLine + exception);
        }

        // A folder under the device's storage, created when missing.
        internal static string Folder(string relative)
        {
            string path = Path.Combine(dataFolder, relative);
            Directory.CreateDirectory(path);
            return path;
        }

        internal static string Label(Type activity)
        {
            string label = activity.GetCustomAttribute<ActivityAttribute>()?.Label ?? applicationLabel;
            return label != null && label.StartsWith("@string/") ? Resources.System.GetString(ResourceTable.Id(label)) : label;
        }

        internal static string AndroidId
        {
            get
            {
                string file = Path.Combine(Folder("system"), "android_id");
                if (!File.Exists(file))
                    File.WriteAllText(file, ((ulong)new Random().NextInt64()).ToString("x16"));
                return File.ReadAllText(file).Trim();
            }
        }

        internal static bool IsGranted(string permission)
        {
            string file = Path.Combine(Folder("system"), "permissions");
            return File.Exists(file) && File.ReadAllLines(file).Contains(permission);
        }

        internal static void Grant(string[] permissions)
        {
            File.AppendAllLines(Path.Combine(Folder("system"), "permissions"), permissions.Where(p => !IsGranted(p)));
        }

        internal static void Show(Window window)
        {
            lock (gate)
                windows.Add(window);
        }

        internal static void Hide(Window window)
        {
            lock (gate)
                windows.Remove(window);
        }

        internal static void ShowToast(string text)
        {
            lock (gate)
                toasts.Add(text);
        }

        internal static void Register(Context context, BroadcastReceiver receiver, IntentFilter filter)
        {
            lock (gate)
                receivers.Add(Tuple.Create(context, receiver, filter));
        }

        internal static void Unregister(BroadcastReceiver receiver)
        {
            lock (gate)
            {
                if (receivers.RemoveAll(r => r.Item2 == receiver) == 0)
                    throw new ArgumentException("Receiver not registered: " + receiver);
            }
        }

        // Receivers registered when the broadcast is sent get it on the UI thread, unless unregistered by then.
        internal static void Broadcast(Intent intent)
        {
            List<Tuple<Context, BroadcastReceiver, IntentFilter>> matching;
            lock (gate)
                matching = receivers.Where(r => r.Item3.HasAction(intent.Action)).ToList();
            foreach (var r in matching)
            {
                Intent delivered = intent.Deliver();
                Looper.MainLooper.Post(() =>
                {
                    bool registered;
                    lock (gate)
                        registered = receivers.Contains(r);
                    if (registered)
                        r.Item2.OnReceive(r.Item1, delivered);
                });
            }
        }

        // StartActivity and StartActivityForResult: the activity manager starts the named activity on the UI thread.
        internal static void Launch(Intent intent, Activity caller, int requestCode, AndroidX.Fragment.App.Fragment fragment)
        {
            Intent delivered = intent.Deliver();
            if (intent.Component != null)
            {
                Looper.MainLooper.Post(() => Start(intent.Component, delivered, caller, requestCode, fragment));
                return;
            }
            if (intent.Action == Provider.MediaStore.ActionImageCapture && caller != null)
            {
                Looper.MainLooper.Post(() => Camera.Capture(delivered, caller, requestCode, fragment));
                return;
            }
            // No app on the device answers this intent: nothing opens and a result, if asked for, is Canceled.
            Console.Error.WriteLine("No activity found to handle " + intent.Action);
            if (caller != null && requestCode >= 0)
                Looper.MainLooper.Post(() => Deliver(caller, requestCode, fragment, Result.Canceled, null));
        }

        static Activity Top
        {
            get { return stack.LastOrDefault(); }
        }

        static void Start(Type type, Intent intent, Activity caller, int requestCode, AndroidX.Fragment.App.Fragment fragment)
        {
            Activity previous = Top;
            if (previous != null && previous.LifecycleState == Activity.State.Resumed)
                previous.PerformPause();
            var gone = new List<Activity>();
            Activity target = null;
            if (intent.Flags.HasFlag(ActivityFlags.ClearTop))
                target = stack.LastOrDefault(a => a.GetType() == type && !a.IsFinishing);
            else if (intent.Flags.HasFlag(ActivityFlags.SingleTop) && previous != null && previous.GetType() == type && !previous.IsFinishing)
                target = previous;
            if (intent.Flags.HasFlag(ActivityFlags.ClearTask))
                gone.AddRange(stack);
            if (target != null)
            {
                gone.AddRange(stack.Skip(stack.IndexOf(target) + 1));
                if (!intent.Flags.HasFlag(ActivityFlags.SingleTop))
                {
                    gone.Add(target);
                    target = null;
                }
            }
            if (previous != null && previous.IsFinishing)
                gone.Add(previous);
            lock (gate)
                stack.RemoveAll(gone.Contains);
            if (target != null)
            {
                target.PerformNewIntent(intent);
                if (target.LifecycleState == Activity.State.Stopped)
                    target.PerformStart();
                Resume(target);
            }
            else
            {
                var activity = (Activity)Activator.CreateInstance(type);
                activity.Intent = intent;
                activity.Application = (Application)Application.Context;
                activity.Title = Label(type);
                activity.ThemeStyle = type.GetCustomAttribute<ActivityAttribute>()?.Theme;
                if (caller != null && requestCode >= 0)
                {
                    activity.ResultTo = caller;
                    activity.RequestCode = requestCode;
                    activity.ResultFragment = fragment;
                }
                lock (gate)
                    stack.Add(activity);
                activity.PerformCreate(null);
                // An activity that finishes in OnCreate is not started; the one below comes back when it goes.
                if (activity.IsFinishing)
                    return;
                activity.PerformStart();
                activity.PerformResume();
            }
            if (previous != null && !gone.Contains(previous) && previous != target && previous.LifecycleState == Activity.State.Paused)
                previous.PerformStop();
            foreach (Activity a in gone.Distinct())
                Destroy(a);
        }

        // Finish: the activity leaves the stack; the one below comes back, with the result if it asked for one.
        internal static void Finish(Activity activity)
        {
            Looper.MainLooper.Post(() =>
            {
                if (!stack.Contains(activity))
                    return;
                bool wasTop = activity == Top;
                if (activity.LifecycleState == Activity.State.Resumed)
                    activity.PerformPause();
                lock (gate)
                    stack.Remove(activity);
                if (activity.ResultTo != null)
                {
                    Activity to = activity.ResultTo;
                    int code = activity.RequestCode;
                    AndroidX.Fragment.App.Fragment fragment = activity.ResultFragment;
                    Result result = activity.ResultCode;
                    Intent data = activity.ResultData?.Deliver();
                    if (to.LifecycleState == Activity.State.Resumed)
                        Deliver(to, code, fragment, result, data);
                    else
                        pendingResults.Add(Tuple.Create(to, (Action)(() => Deliver(to, code, fragment, result, data))));
                }
                Activity next = Top;
                if (wasTop && next != null && next.LifecycleState != Activity.State.Resumed)
                {
                    if (next.LifecycleState == Activity.State.Stopped)
                        next.PerformStart();
                    Resume(next);
                }
                Destroy(activity);
            });
        }

        internal static void Resume(Activity activity)
        {
            foreach (var result in pendingResults.Where(r => r.Item1 == activity).ToList())
            {
                pendingResults.Remove(result);
                result.Item2();
            }
            activity.PerformResume();
        }

        internal static void Deliver(Activity activity, int requestCode, AndroidX.Fragment.App.Fragment fragment, Result resultCode, Intent data)
        {
            if (fragment != null && fragment.IsAdded)
                fragment.OnActivityResult(requestCode, (int)resultCode, data);
        }

        static void Destroy(Activity activity)
        {
            activity.IsFinishing = true;
            if (activity.LifecycleState == Activity.State.Resumed)
                activity.PerformPause();
            if (activity.LifecycleState == Activity.State.Paused || activity.LifecycleState == Activity.State.Started)
                activity.PerformStop();
            if (activity.LifecycleState != Activity.State.Destroyed)
                activity.PerformDestroy();
            lock (gate)
            {
                windows.RemoveAll(w => w.Context == activity);
                receivers.RemoveAll(r => r.Item1 == activity);
            }
        }
    }
}
