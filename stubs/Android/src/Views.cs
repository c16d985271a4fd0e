// Stand-in for Android.Views and Android.Views.InputMethods (Mono.Android): views that hold their state and call their listeners, view groups, windows, LayoutInflater (from the app's layout XML), menus and MenuInflater (from its menu XML), key and touch events.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Stub;

namespace Android.Views
{
    public enum ViewStates
    {
        Visible = 0,
        Invisible = 4,
        Gone = 8
    }

    [Flags]
    public enum GravityFlags
    {
        Right = 5,
        Center = 17,
        Top = 48,
        End = 8388613
    }

    public interface IViewParent
    {
    }

    public class View : Java.Lang.Object
    {
        internal const string AndroidNamespace = "http://schemas.android.com/apk/res/android";

        IOnClickListener onClick;
        bool clickable;
        internal ViewGroup parent;
        internal Window window;
        View focused;

        public View(Context context)
        {
            Context = context;
        }

        // A view from layout XML: its constructor reads the attributes the view knows.
        public View(Context context, IAttributeSet attrs) : this(context)
        {
            if (attrs != null)
                ApplyAttributes(attrs);
        }

        public View(Context context, IAttributeSet attrs, int defStyleAttr) : this(context, attrs)
        {
        }

        protected View(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        // The attributes every view reads from its layout element: id, visibility, enabled, tag.
        internal void ApplyAttributes(IAttributeSet attrs)
        {
            Id = ResourceTable.Id(attrs.GetAttributeValue(AndroidNamespace, "id"));
            switch (attrs.GetAttributeValue(AndroidNamespace, "visibility"))
            {
                case "gone":
                    Visibility = ViewStates.Gone;
                    break;
                case "invisible":
                    Visibility = ViewStates.Invisible;
                    break;
            }
            Enabled = attrs.GetAttributeValue(AndroidNamespace, "enabled") != "false";
            string tag = attrs.GetAttributeValue(AndroidNamespace, "tag");
            if (tag != null)
                Tag = new Java.Lang.String(Attributes.Text(Context, tag));
        }

        public Context Context { get; internal set; }
        public virtual int Id { get; set; }

        public Resources Resources
        {
            get { return Context.Resources; }
        }
        public ViewStates Visibility { get; set; }
        public virtual bool Enabled { get; set; } = true;
        public Java.Lang.Object Tag { get; set; }
        public bool Selected { get; set; }
        public float Alpha { get; set; } = 1;
        public float Elevation { get; set; }
        public float TranslationX { get; set; }
        public float ScaleX { get; set; } = 1;
        public float ScaleY { get; set; } = 1;
        public int Width { get; set; }
        public int Height { get; set; }
        public ViewGroup.LayoutParams LayoutParameters { get; set; }
        public Drawable Background { get; set; }

        public bool Clickable
        {
            get { return clickable || onClick != null; }
            set { clickable = value; }
        }

        public IViewParent Parent
        {
            get { return parent; }
        }

        public View RootView
        {
            get { return parent == null ? this : parent.RootView; }
        }

        // Set while the view is in a window that is showing (an activity's, a dialog's, a view added to the window manager).
        public IBinder WindowToken
        {
            get { return RootView.window?.Token; }
        }

        public bool IsFocused
        {
            get { return RootView.focused == this; }
        }

        /// <summary>
        /// Gives the focused view of the whole tree, even when called on a view that neither has
        /// focus nor contains it; Android returns null unless the focused view is this view or one
        /// of its descendants.
        /// </summary>
        public View FindFocus()
        {
            return RootView.focused;
        }

        /// <summary>
        /// Focus moves to this view every time and the call always returns true; Android refuses,
        /// and returns false, when the view cannot take focus, as when it is not focusable or not
        /// visible.
        /// </summary>
        public bool RequestFocus()
        {
            RootView.focused = this;
            return true;
        }

        public void ClearFocus()
        {
            if (IsFocused)
                RootView.focused = null;
        }

        public View FindViewById(int id)
        {
            return FindViewTraversal(id);
        }

        public T FindViewById<T>(int id) where T : View
        {
            return (T)FindViewTraversal(id);
        }

        internal virtual View FindViewTraversal(int id)
        {
            return id == Id ? this : null;
        }

        public void SetOnClickListener(IOnClickListener listener)
        {
            onClick = listener;
        }

        /// <summary>
        /// The listener is dropped in this stub, so a long click never reaches it; Android keeps
        /// the listener and makes the view long-clickable.
        /// </summary>
        public void SetOnLongClickListener(IOnLongClickListener listener)
        {
        }

        /// <summary>
        /// The listener is dropped here and gets no key events, unlike Android, which calls it for
        /// the key events sent to the view.
        /// </summary>
        public void SetOnKeyListener(IOnKeyListener listener)
        {
        }

        public virtual bool PerformClick()
        {
            if (onClick == null)
                return false;
            onClick.OnClick(this);
            return true;
        }

        public void SetBackgroundResource(int resid)
        {
            Background = ResourceTable.Entry(resid).Type == "color" ? new ColorDrawable(new Color(Context.Resources.GetColor(resid))) : new Drawable { ResourceId = resid };
        }

        public virtual void SetBackgroundColor(Color color)
        {
            Background = new ColorDrawable(color);
        }

        /// <summary>
        /// The frame is the whole display here; on Android it leaves out the parts covered by the
        /// system bars and by a visible soft keyboard.
        /// </summary>
        public void GetWindowVisibleDisplayFrame(Rect outRect)
        {
            DisplayMetrics metrics = Context.Resources.DisplayMetrics;
            outRect.Set(0, 0, metrics.WidthPixels, metrics.HeightPixels);
        }

        /// <summary>
        /// Nothing is drawn in this stub, so there is nothing to redraw; Android schedules the view
        /// to be drawn again.
        /// </summary>
        public void Invalidate()
        {
        }

        public void InvalidateDrawable(Drawable drawable)
        {
        }

        public override string ToString()
        {
            return GetType().Name + (Id != 0 && Id != -1 ? "#" + Attributes.IdName(Id) : "");
        }

        public interface IOnClickListener
        {
            void OnClick(View v);
        }

        public interface IOnLongClickListener
        {
            bool OnLongClick(View v);
        }

        public interface IOnKeyListener
        {
            bool OnKey(View v, Keycode keyCode, KeyEvent e);
        }
    }

    public class ViewGroup : View, IViewParent
    {
        readonly List<View> children = new List<View>();

        public ViewGroup(Context context) : base(context)
        {
        }

        public ViewGroup(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public ViewGroup(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs)
        {
        }

        protected ViewGroup(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public int ChildCount
        {
            get { return children.Count; }
        }

        public View GetChildAt(int index)
        {
            return index >= 0 && index < children.Count ? children[index] : null;
        }

        public virtual void AddView(View child)
        {
            AddView(child, -1);
        }

        public virtual void AddView(View child, int index)
        {
            if (child.parent != null)
                throw new InvalidOperationException("The specified child already has a parent. You must call removeView() on the child's parent first.");
            child.parent = this;
            children.Insert(index < 0 ? children.Count : index, child);
        }

        public void AddView(View child, LayoutParams layoutParams)
        {
            child.LayoutParameters = layoutParams;
            AddView(child);
        }

        public virtual void RemoveView(View child)
        {
            if (children.Remove(child))
            {
                child.ClearFocus();
                child.parent = null;
            }
        }

        public virtual void RemoveAllViews()
        {
            foreach (View child in children.ToList())
                RemoveView(child);
        }

        internal override View FindViewTraversal(int id)
        {
            if (id == Id)
                return this;
            foreach (View child in children)
            {
                View found = child.FindViewTraversal(id);
                if (found != null)
                    return found;
            }
            return null;
        }

        public class LayoutParams : Java.Lang.Object
        {
            public const int MatchParent = -1;
            public const int WrapContent = -2;

            public LayoutParams(int width, int height)
            {
                Width = width;
                Height = height;
            }

            public int Width { get; set; }
            public int Height { get; set; }
        }

        public class MarginLayoutParams : LayoutParams
        {
            public MarginLayoutParams(int width, int height) : base(width, height)
            {
            }

            /// <summary>
            /// The margins are dropped and cannot be read back; Android stores them in the params'
            /// margin fields.
            /// </summary>
            public void SetMargins(int left, int top, int right, int bottom)
            {
            }
        }
    }

    // Builds views from the app's layout XML: each element by its class name (the framework's short names,
    // AndroidX and Material names, the app's own views by their full name).
    public class LayoutInflater : Java.Lang.Object
    {
        static readonly string[] shortNamespaces = { "Android.Widget", "Android.Views", "Android.Webkit" };
        static readonly Dictionary<string, Type> viewTypes = new Dictionary<string, Type>();

        LayoutInflater(Context context)
        {
            Context = context;
        }

        public Context Context { get; }

        public static LayoutInflater From(Context context)
        {
            return new LayoutInflater(context);
        }

        public View Inflate(int resource, ViewGroup root)
        {
            return Inflate(resource, root, root != null);
        }

        /// <summary>
        /// When nothing is attached, root is ignored here; Android still uses a given root to build
        /// layout params for the new view from the layout element's size attributes.
        /// </summary>
        public View Inflate(int resource, ViewGroup root, bool attachToRoot)
        {
            View view = Framework(resource) ?? Create(ResourceTable.Xml(resource));
            if (root == null || !attachToRoot)
                return view;
            root.AddView(view);
            return root;
        }

        // The framework layouts the app names: android.R.layout.simple_spinner_item and simple_spinner_dropdown_item.
        View Framework(int resource)
        {
            if (resource != global::Android.Resource.Layout.SimpleSpinnerItem && resource != global::Android.Resource.Layout.SimpleSpinnerDropDownItem)
                return null;
            return new Android.Widget.TextView(Context) { Id = global::Android.Resource.Id.Text1 };
        }

        // An element and its children, each by its class name, built with the element's attributes.
        View Create(XElement element)
        {
            Type type = ViewType(element.Name.LocalName);
            ConstructorInfo withAttrs = type.GetConstructor(new[] { typeof(Context), typeof(IAttributeSet) });
            var attrs = new Attributes(element);
            View view = withAttrs != null
                ? (View)withAttrs.Invoke(new object[] { Context, attrs })
                : (View)Activator.CreateInstance(type, Context);
            // A binding's view (Com.Solnerex.Viewpagerdotsindicator's) is built through its JNI constructor, which sets nothing: the inflater gives it its context and attributes.
            if (view.Context == null)
            {
                view.Context = Context;
                view.ApplyAttributes(attrs);
            }
            if (view is ViewGroup group)
            {
                foreach (XElement child in element.Elements())
                    group.AddView(Create(child));
            }
            return view;
        }

        static Type ViewType(string name)
        {
            lock (viewTypes)
            {
                Type type;
                if (viewTypes.TryGetValue(name, out type))
                    return type;
                foreach (AssemblyName reference in Device.App.GetReferencedAssemblies())
                    Assembly.Load(reference);
                string simple = name.Substring(name.LastIndexOf('.') + 1);
                var candidates = AppDomain.CurrentDomain.GetAssemblies()
                    .SelectMany(a =>
                    {
                        try
                        {
                            return a.GetTypes();
                        }
                        catch (ReflectionTypeLoadException e)
                        {
                            return e.Types.Where(t => t != null).ToArray();
                        }
                    })
                    .Where(t => t.Name == simple && typeof(View).IsAssignableFrom(t) && !t.IsAbstract)
                    .ToList();
                if (name.IndexOf('.') < 0)
                    type = candidates.FirstOrDefault(t => shortNamespaces.Contains(t.Namespace));
                else
                {
                    string package = name.Substring(0, name.Length - simple.Length - 1).ToLowerInvariant();
                    type = candidates.FirstOrDefault(t => (t.Namespace ?? "").ToLowerInvariant() == package)
                        ?? candidates.FirstOrDefault(t => package.EndsWith((t.Namespace ?? "").ToLowerInvariant().Substring((t.Namespace ?? "").LastIndexOf('.') + 1)))
                        ?? candidates.FirstOrDefault();
                }
                if (type == null)
                    throw new InflateException("Binary XML file: Error inflating class " + name);
                viewTypes[name] = type;
                return type;
            }
        }
    }

    public class InflateException : Exception
    {
        public InflateException(string message) : base(message)
        {
        }
    }

    // The attributes of one layout element, as a view's constructor reads them.
    internal sealed class Attributes : Java.Lang.Object, IAttributeSet
    {
        readonly XElement element;

        public Attributes(XElement element)
        {
            this.element = element;
        }

        public string GetAttributeValue(string namespaceUri, string name)
        {
            return (string)element.Attribute(XName.Get(name, namespaceUri ?? ""));
        }

        // "@string/name" to its text; any other value as it stands.
        internal static string Text(Context context, string value)
        {
            if (value == null || !value.StartsWith("@string/") && !value.StartsWith("@android:string/"))
                return value;
            return context.Resources.GetString(ResourceTable.Id(value));
        }

        internal static string IdName(int id)
        {
            try
            {
                return ResourceTable.Entry(id).Entry;
            }
            catch (Resources.NotFoundException)
            {
                return id.ToString();
            }
        }
    }

    public class Window : Java.Lang.Object
    {
        internal Window(Context context)
        {
            Context = context;
            DecorView = new Android.Widget.FrameLayout(context) { window = this };
        }

        public Context Context { get; }
        public View DecorView { get; }
        internal IBinder Token { get; } = new Android.OS.Binder();

        // What the back key does while this window is on top (close a dialog or popup); null when it does not take the key.
        internal Action Back { get; set; }

        /// <summary>
        /// The flags are not kept, here or by ClearFlags, so flags such as KeepScreenOn have no
        /// effect; Android applies them to the window.
        /// </summary>
        public void AddFlags(WindowManagerFlags flags)
        {
        }

        public void ClearFlags(WindowManagerFlags flags)
        {
        }

        /// <summary>
        /// The mode is ignored; on Android it decides whether the soft keyboard shows when the
        /// window takes focus.
        /// </summary>
        public void SetSoftInputMode(SoftInput mode)
        {
        }

        // A view added to the window manager is a window of its own, shown over the activity.
        internal static Window Of(View view)
        {
            var window = new Window(view.Context);
            ((Android.Widget.FrameLayout)window.DecorView).AddView(view);
            return window;
        }
    }

    public interface IWindowManager
    {
        void AddView(View view, ViewGroup.LayoutParams layoutParams);
        void RemoveViewImmediate(View view);
    }

    sealed class WindowManager : Java.Lang.Object, IWindowManager
    {
        public void AddView(View view, ViewGroup.LayoutParams layoutParams)
        {
            if (view.parent != null)
                throw new InvalidOperationException("View " + view + " has already been added to the window manager.");
            view.LayoutParameters = layoutParams;
            Device.Show(Window.Of(view));
        }

        public void RemoveViewImmediate(View view)
        {
            Window window = view.RootView.window;
            if (window == null)
                throw new ArgumentException("View=" + view + " not attached to window manager");
            Device.Hide(window);
            ((ViewGroup)window.DecorView).RemoveView(view);
        }
    }

    [Flags]
    public enum WindowManagerFlags
    {
        NotFocusable = 0x8,
        KeepScreenOn = 0x80,
        AltFocusableIm = 0x20000
    }

    public enum WindowManagerTypes
    {
        ApplicationPanel = 1000
    }

    [Flags]
    public enum SoftInput
    {
        StateVisible = 4,
        StateAlwaysVisible = 5
    }

    public class WindowManagerLayoutParams : ViewGroup.LayoutParams
    {
        public WindowManagerLayoutParams(int width, int height, WindowManagerTypes type, WindowManagerFlags flags, Format format) : base(width, height)
        {
            Type = type;
            Flags = flags;
        }

        public WindowManagerTypes Type { get; }
        public WindowManagerFlags Flags { get; }
        public GravityFlags Gravity { get; set; }
        public int X { get; set; }
        public int Y { get; set; }
        public int WindowAnimations { get; set; }
    }

    public enum KeyEventActions
    {
        Up = 1
    }

    public enum Keycode
    {
        Enter = 66,
        NumpadEnter = 160
    }

    public class KeyEvent : Java.Lang.Object
    {
        public KeyEventActions Action { get; }
    }

    public enum MotionEventActions
    {
        Down = 0,
        Up = 1
    }

    public class MotionEvent : Java.Lang.Object
    {
        MotionEvent(MotionEventActions action)
        {
            Action = action;
        }

        public MotionEventActions Action { get; }

        /// <summary>
        /// Only the action is kept; Android's event also carries the times, the coordinates and the
        /// meta state, which are dropped here.
        /// </summary>
        public static MotionEvent Obtain(long downTime, long eventTime, MotionEventActions action, float x, float y, int metaState)
        {
            return new MotionEvent(action);
        }
    }

    public interface IMenu
    {
        IMenuItem Add(string title);
        IMenuItem Add(int titleRes);
        IMenuItem FindItem(int id);
        IMenuItem GetItem(int index);
        int Size();
        void RemoveItem(int id);
    }

    public interface IMenuItem
    {
        int ItemId { get; }
        Java.Lang.ICharSequence TitleFormatted { get; }
        bool IsVisible { get; }
        IMenuItem SetTitle(string title);
        IMenuItem SetVisible(bool visible);
    }

    // The items of an options menu or a popup menu, in order, each holding its title and visibility.
    internal sealed class Menu : Java.Lang.Object, IMenu
    {
        internal readonly List<MenuItem> Items = new List<MenuItem>();

        public IMenuItem Add(string title)
        {
            return Add(0, title);
        }

        public IMenuItem Add(int titleRes)
        {
            return Add(Resources.System.GetString(titleRes));
        }

        internal IMenuItem Add(int itemId, string title)
        {
            var item = new MenuItem(itemId, title);
            Items.Add(item);
            return item;
        }

        public IMenuItem FindItem(int id)
        {
            return Items.FirstOrDefault(i => i.ItemId == id);
        }

        public IMenuItem GetItem(int index)
        {
            return Items[index];
        }

        public int Size()
        {
            return Items.Count;
        }

        public void RemoveItem(int id)
        {
            Items.RemoveAll(i => i.ItemId == id);
        }
    }

    internal sealed class MenuItem : Java.Lang.Object, IMenuItem
    {
        internal MenuItem(int itemId, string title)
        {
            ItemId = itemId;
            Title = title;
        }

        public int ItemId { get; }
        public string Title { get; private set; }
        public bool IsVisible { get; private set; } = true;

        public Java.Lang.ICharSequence TitleFormatted
        {
            get { return new Java.Lang.String(Title); }
        }

        public IMenuItem SetTitle(string title)
        {
            Title = title;
            return this;
        }

        public IMenuItem SetVisible(bool visible)
        {
            IsVisible = visible;
            return this;
        }

        public override string ToString()
        {
            return Title;
        }
    }

    // Fills a menu from the app's menu XML: its items, each with its id and title.
    public class MenuInflater : Java.Lang.Object
    {
        readonly Context context;

        public MenuInflater(Context context)
        {
            this.context = context;
        }

        /// <summary>
        /// Only the root's item elements are read, and only their id and title, so items inside
        /// groups or submenus are left out and every item stays visible; Android also reads
        /// attributes such as visible and checkable, groups and submenus.
        /// </summary>
        public void Inflate(int menuRes, IMenu menu)
        {
            XNamespace android = View.AndroidNamespace;
            foreach (XElement item in ResourceTable.Xml(menuRes).Elements("item"))
                ((Menu)menu).Add(ResourceTable.Id((string)item.Attribute(android + "id")), Attributes.Text(context, (string)item.Attribute(android + "title")) ?? "");
        }
    }
}

namespace Android.Views.InputMethods
{
    public enum ImeAction
    {
        ImeNull = 0,
        Go = 2,
        Search = 3,
        Send = 4,
        Next = 5,
        Done = 6
    }

    public enum HideSoftInputFlags
    {
        None = 0
    }

    // The soft keyboard: the device shows none, so there is nothing to hide.
    public class InputMethodManager : Java.Lang.Object
    {
        public bool HideSoftInputFromWindow(IBinder windowToken, HideSoftInputFlags flags)
        {
            return windowToken != null;
        }
    }
}
