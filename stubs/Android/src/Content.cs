// Stand-in for Android.Content and Android.Content.PM (Mono.Android): Context, Intent, IntentFilter, BroadcastReceiver, SharedPreferences in a file, dialog interfaces, and the package manager's permissions.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Android.Content.PM;
using Android.Content.Res;
using Android.OS;
using Android.Stub;

namespace Android.Content
{
    public abstract class Context : Java.Lang.Object
    {
        public const string VibratorService = "vibrator";
        public const string InputMethodService = "input_method";

        public virtual Resources Resources
        {
            get { return Resources.System; }
        }

        public string PackageName
        {
            get { return Device.PackageName; }
        }

        public ContentResolver ContentResolver
        {
            get { return ContentResolver.Instance; }
        }

        public PackageManager PackageManager
        {
            get { return PackageManager.Instance; }
        }

        public Java.IO.File FilesDir
        {
            get { return new Java.IO.File(Device.Folder(Path.Combine("data", PackageName, "files"))); }
        }

        public Java.IO.File GetExternalFilesDir(string type)
        {
            return new Java.IO.File(Device.Folder(Path.Combine("sdcard", "Android", "data", PackageName, "files", type ?? "")));
        }

        public string GetString(int resId)
        {
            return Resources.GetString(resId);
        }

        /// <summary>
        /// Gives a drawable that only carries the id, with nothing loaded and no check; Android
        /// loads the resource and throws Resources.NotFoundException for an unknown id.
        /// </summary>
        public Android.Graphics.Drawables.Drawable GetDrawable(int id)
        {
            return new Android.Graphics.Drawables.Drawable { ResourceId = id };
        }

        public int GetColor(int id)
        {
            return Resources.GetColor(id);
        }

        public ISharedPreferences GetSharedPreferences(string name, FileCreationMode mode)
        {
            return SharedPreferences.Open(Device.Folder(Path.Combine("data", PackageName, "shared_prefs")), name);
        }

        public virtual void StartActivity(Intent intent)
        {
            Device.Launch(intent, null, -1, null);
        }

        public virtual void SendBroadcast(Intent intent)
        {
            Device.Broadcast(intent);
        }

        public Intent RegisterReceiver(BroadcastReceiver receiver, IntentFilter filter)
        {
            Device.Register(this, receiver, filter);
            // Always null here, because this stub keeps no sticky broadcasts; Android returns the
            // current sticky intent that matches the filter.
            return null;
        }

        public void UnregisterReceiver(BroadcastReceiver receiver)
        {
            Device.Unregister(receiver);
        }

        /// <summary>
        /// Only the vibrator and input-method names give a service here, and each call makes a new
        /// object; every other name gives null, whereas Android returns its system service for any
        /// name it knows.
        /// </summary>
        public virtual Java.Lang.Object GetSystemService(string name)
        {
            switch (name)
            {
                case VibratorService:
                    return new Vibrator();
                case InputMethodService:
                    return new Android.Views.InputMethods.InputMethodManager();
                default:
                    return null;
            }
        }

        // Theme attributes, read from the activity's (or the application's) style.
        public TypedArray ObtainStyledAttributes(int[] attrs)
        {
            string style = (this as Android.App.Activity)?.ThemeStyle ?? Device.ApplicationTheme;
            return new TypedArray(attrs.Select(a => ResourceTable.StyleItem(style, ResourceTable.Entry(a).Entry)).ToArray());
        }
    }

    public class ContextWrapper : Context
    {
    }

    public sealed class ContentResolver : Java.Lang.Object
    {
        internal static readonly ContentResolver Instance = new ContentResolver();

        // Opens the file a file or file-provider uri names.
        public ParcelFileDescriptor OpenFileDescriptor(Android.Net.Uri uri, string mode)
        {
            // The uri's path is opened as a host file path and the mode is ignored; Android
            // resolves content uris through their provider and opens them with the given mode.
            if (uri.Path == null || !System.IO.File.Exists(uri.Path))
                throw new Java.IO.FileNotFoundException(uri.ToString());
            return new ParcelFileDescriptor(uri.Path);
        }
    }

    [Flags]
    public enum ActivityFlags
    {
        GrantReadUriPermission = 0x1,
        SingleTop = 0x20000000,
        NewTask = 0x10000000,
        ClearTop = 0x4000000,
        ClearTask = 0x8000
    }

    public enum FileCreationMode
    {
        Private = 0
    }

    public class Intent : Java.Lang.Object
    {
        public const string ActionSend = "android.intent.action.SEND";
        public const string ActionMain = "android.intent.action.MAIN";
        public const string CategoryOpenable = "android.intent.category.OPENABLE";
        public const string ExtraSubject = "android.intent.extra.SUBJECT";
        public const string ExtraStream = "android.intent.extra.STREAM";

        Bundle extras;
        readonly List<string> categories = new List<string>();

        public Intent()
        {
        }

        public Intent(string action)
        {
            Action = action;
        }

        public Intent(Context context, Type type)
        {
            Component = type;
        }

        public Intent(Intent source)
        {
            Action = source.Action;
            Component = source.Component;
            Flags = source.Flags;
            Data = source.Data;
            Type = source.Type;
            // Categories are not copied here, unlike Android's copy constructor.
            if (source.extras != null)
                extras = new Bundle(source.extras);
        }

        public string Action { get; set; }
        public ActivityFlags Flags { get; set; }
        public Android.Net.Uri Data { get; set; }
        public string Type { get; set; }

        // The activity class the intent names (explicit intent).
        internal Type Component { get; set; }

        public Bundle Extras
        {
            get { return extras == null ? null : new Bundle(extras); }
        }

        Bundle Values
        {
            get { return extras ?? (extras = new Bundle()); }
        }

        public Intent SetClass(Context context, Type type)
        {
            Component = type;
            return this;
        }

        public Intent SetAction(string action)
        {
            Action = action;
            return this;
        }

        public Intent SetData(Android.Net.Uri data)
        {
            Data = data;
            return this;
        }

        public Intent SetType(string type)
        {
            Type = type;
            return this;
        }

        public Intent AddFlags(ActivityFlags flags)
        {
            Flags |= flags;
            return this;
        }

        public Intent SetFlags(ActivityFlags flags)
        {
            Flags = flags;
            return this;
        }

        public Intent AddCategory(string category)
        {
            categories.Add(category);
            return this;
        }

        public Intent PutExtra(string name, string value)
        {
            Values.Values[name] = value;
            return this;
        }

        public Intent PutExtra(string name, bool value)
        {
            Values.Values[name] = value;
            return this;
        }

        public Intent PutExtra(string name, int value)
        {
            Values.Values[name] = value;
            return this;
        }

        public Intent PutExtra(string name, string[] value)
        {
            Values.Values[name] = value;
            return this;
        }

        public Intent PutExtra(string name, IParcelable value)
        {
            Values.Values[name] = value;
            return this;
        }

        public Intent PutExtras(Bundle extras)
        {
            Values.PutAll(extras);
            return this;
        }

        public string GetStringExtra(string name)
        {
            return extras?.GetString(name);
        }

        public static Intent CreateChooser(Intent target, string title)
        {
            var chooser = new Intent("android.intent.action.CHOOSER");
            chooser.Values.Values["android.intent.extra.INTENT"] = target;
            chooser.Values.Values["android.intent.extra.TITLE"] = title;
            return chooser;
        }

        // The copy that reaches the started activity or the receiver: its extras cross as a parcel does.
        internal Intent Deliver()
        {
            var copy = new Intent(this);
            if (extras != null)
                copy.extras = extras.Deliver();
            return copy;
        }
    }

    public class IntentFilter : Java.Lang.Object
    {
        readonly List<string> actions = new List<string>();

        public IntentFilter()
        {
        }

        public IntentFilter(string action)
        {
            actions.Add(action);
        }

        public void AddAction(string action)
        {
            actions.Add(action);
        }

        public bool HasAction(string action)
        {
            return actions.Contains(action);
        }
    }

    public abstract class BroadcastReceiver : Java.Lang.Object
    {
        public abstract void OnReceive(Context context, Intent intent);
    }

    public interface ISharedPreferences
    {
        bool GetBoolean(string key, bool defValue);
        string GetString(string key, string defValue);
        int GetInt(string key, int defValue);
        long GetLong(string key, long defValue);
        ISharedPreferencesEditor Edit();
    }

    public interface ISharedPreferencesEditor
    {
        ISharedPreferencesEditor PutBoolean(string key, bool value);
        ISharedPreferencesEditor PutString(string key, string value);
        ISharedPreferencesEditor PutInt(string key, int value);
        ISharedPreferencesEditor PutLong(string key, long value);
        ISharedPreferencesEditor Remove(string key);
        bool Commit();
        void Apply();
    }

    // A preferences file as Android keeps it: shared_prefs/NAME.xml, a <map> of typed entries.
    sealed class SharedPreferences : Java.Lang.Object, ISharedPreferences
    {
        static readonly Dictionary<string, SharedPreferences> open = new Dictionary<string, SharedPreferences>();
        readonly string file;
        readonly Dictionary<string, object> values = new Dictionary<string, object>();

        SharedPreferences(string file)
        {
            this.file = file;
            if (!System.IO.File.Exists(file))
                return;
            // Only string, boolean, int and long entries are read; float and string-set entries,
            // which Android also stores, are skipped.
            foreach (XElement e in XDocument.Load(file).Root.Elements())
            {
                string key = (string)e.Attribute("name");
                switch (e.Name.LocalName)
                {
                    case "string":
                        values[key] = e.Value;
                        break;
                    case "boolean":
                        values[key] = (bool)e.Attribute("value");
                        break;
                    case "int":
                        values[key] = (int)e.Attribute("value");
                        break;
                    case "long":
                        values[key] = (long)e.Attribute("value");
                        break;
                }
            }
        }

        internal static SharedPreferences Open(string folder, string name)
        {
            string file = Path.Combine(folder, name + ".xml");
            lock (open)
            {
                SharedPreferences prefs;
                if (!open.TryGetValue(file, out prefs))
                    open[file] = prefs = new SharedPreferences(file);
                return prefs;
            }
        }

        T Get<T>(string key, T defValue)
        {
            lock (values)
            {
                object value;
                return values.TryGetValue(key, out value) ? (T)value : defValue;
            }
        }

        public bool GetBoolean(string key, bool defValue)
        {
            return Get(key, defValue);
        }

        public string GetString(string key, string defValue)
        {
            return Get(key, defValue);
        }

        public int GetInt(string key, int defValue)
        {
            return Get(key, defValue);
        }

        public long GetLong(string key, long defValue)
        {
            return Get(key, defValue);
        }

        public ISharedPreferencesEditor Edit()
        {
            return new Editor(this);
        }

        void Write(Dictionary<string, object> changes, List<string> removed)
        {
            lock (values)
            {
                foreach (string key in removed)
                    values.Remove(key);
                foreach (var change in changes)
                    values[change.Key] = change.Value;
                var map = new XElement("map", values.Select(v => v.Value is string
                    ? new XElement("string", new XAttribute("name", v.Key), v.Value)
                    : new XElement(v.Value is bool ? "boolean" : v.Value is int ? "int" : "long", new XAttribute("name", v.Key), new XAttribute("value", v.Value is bool b ? (b ? "true" : "false") : v.Value.ToString()))));
                new XDocument(map).Save(file);
            }
        }

        sealed class Editor : Java.Lang.Object, ISharedPreferencesEditor
        {
            readonly SharedPreferences prefs;
            readonly Dictionary<string, object> changes = new Dictionary<string, object>();
            readonly List<string> removed = new List<string>();

            public Editor(SharedPreferences prefs)
            {
                this.prefs = prefs;
            }

            ISharedPreferencesEditor Put(string key, object value)
            {
                if (value == null)
                    return Remove(key);
                changes[key] = value;
                return this;
            }

            public ISharedPreferencesEditor PutBoolean(string key, bool value)
            {
                return Put(key, value);
            }

            public ISharedPreferencesEditor PutString(string key, string value)
            {
                return Put(key, value);
            }

            public ISharedPreferencesEditor PutInt(string key, int value)
            {
                return Put(key, value);
            }

            public ISharedPreferencesEditor PutLong(string key, long value)
            {
                return Put(key, value);
            }

            public ISharedPreferencesEditor Remove(string key)
            {
                changes.Remove(key);
                removed.Add(key);
                return this;
            }

            /// <summary>
            /// The editor's changes are not cleared after a commit, so a later Commit on the same
            /// editor writes them again, while Android clears them; a failed save throws here
            /// instead of returning false.
            /// </summary>
            public bool Commit()
            {
                prefs.Write(changes, removed);
                return true;
            }

            /// <summary>
            /// Runs synchronously, writing the file before it returns; Android's Apply updates
            /// memory at once and writes to disk in the background.
            /// </summary>
            public void Apply()
            {
                Commit();
            }
        }
    }

    public interface IDialogInterface
    {
        void Cancel();
        void Dismiss();
    }

    public interface IDialogInterfaceOnShowListener
    {
        void OnShow(IDialogInterface dialog);
    }

    public interface IDialogInterfaceOnDismissListener
    {
        void OnDismiss(IDialogInterface dialog);
    }

    public class DialogClickEventArgs : EventArgs
    {
        public DialogClickEventArgs(int which)
        {
            Which = which;
        }

        public int Which { get; }
    }
}

namespace Android.Content.PM
{
    [Flags]
    public enum ConfigChanges
    {
        Orientation = 0x80,
        ScreenSize = 0x400
    }

    public enum ScreenOrientation
    {
        Unspecified = -1,
        Landscape = 0,
        Portrait = 1
    }

    public enum Permission
    {
        Denied = -1,
        Granted = 0
    }

    [Flags]
    public enum PackageInfoFlags
    {
        Activities = 1,
        MatchDefaultOnly = 0x10000
    }

    public class PackageInfo : Java.Lang.Object
    {
        public string PackageName { get; internal set; }
        public string VersionName { get; internal set; }
        public int VersionCode { get; internal set; }
    }

    public class ResolveInfo : Java.Lang.Object
    {
        public string PackageName { get; internal set; }
    }

    public class PackageManager : Java.Lang.Object
    {
        internal static readonly PackageManager Instance = new PackageManager();

        // Only the app itself is installed on the device.
        public PackageInfo GetPackageInfo(string packageName, PackageInfoFlags flags)
        {
            if (packageName != Device.PackageName)
                throw new NameNotFoundException(packageName);
            return new PackageInfo { PackageName = packageName, VersionName = Device.VersionName, VersionCode = Device.VersionCode };
        }

        // The launcher intent of an installed package; the app is the only one.
        public Intent GetLaunchIntentForPackage(string packageName)
        {
            if (packageName != Device.PackageName)
                return null;
            // First throws when no activity is marked MainLauncher, whereas Android returns null
            // when a package has no launcher activity.
            Type launcher = Device.App.GetTypes().First(t => System.Reflection.CustomAttributeExtensions.GetCustomAttribute<Android.App.ActivityAttribute>(t)?.MainLauncher == true);
            return new Intent(Android.App.Application.Context, launcher) { Action = Intent.ActionMain, Flags = ActivityFlags.NewTask };
        }

        // The activities that answer an intent: the device's camera app answers image capture.
        public IList<ResolveInfo> QueryIntentActivities(Intent intent, PackageInfoFlags flags)
        {
            var found = new List<ResolveInfo>();
            if (intent.Action == Android.Provider.MediaStore.ActionImageCapture)
                found.Add(new ResolveInfo { PackageName = "com.android.camera" });
            return found;
        }

        public class NameNotFoundException : Exception
        {
            public NameNotFoundException(string name) : base(name)
            {
            }
        }
    }
}
