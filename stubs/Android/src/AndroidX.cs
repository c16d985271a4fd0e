// Stand-in for the AndroidX and Material widgets and helpers the app calls (Xamarin.AndroidX, Xamarin.Google.Android.Material): RecyclerView (a view holder bound for every adapter item), ViewPager with its adapters, CardView, DrawerLayout, SearchView, PopupMenu, TextInputLayout, TabLayout, ContextCompat and the other compat helpers.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Content.Res;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Runtime;
using Android.Stub;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace AndroidX.RecyclerView.Widget
{
    // Lays out a child for every adapter item (the screen is taken to be tall enough for all of them), after
    // the adapter is set or reports a change; scroll listeners hear of each layout as Android tells them.
    public class RecyclerView : ViewGroup
    {
        public const int NoPosition = -1;

        readonly List<ItemDecoration> decorations = new List<ItemDecoration>();
        readonly List<OnScrollListener> scrollListeners = new List<OnScrollListener>();
        readonly Observer observer;
        List<ViewHolder> holders = new List<ViewHolder>();
        Adapter adapter;
        LayoutManager layout;
        bool layoutPending;

        public RecyclerView(Context context) : this(context, null)
        {
        }

        public RecyclerView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            observer = new Observer(this);
        }

        public RecyclerView(Context context, IAttributeSet attrs, int defStyle) : this(context, attrs)
        {
        }

        protected RecyclerView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
            observer = new Observer(this);
        }

        public bool HasFixedSize { get; set; }

        public virtual void SetAdapter(Adapter adapter)
        {
            this.adapter?.UnregisterAdapterDataObserver(observer);
            this.adapter = adapter;
            adapter?.RegisterAdapterDataObserver(observer);
            holders = new List<ViewHolder>();
            RemoveAllViews();
            RequestItemLayout();
        }

        public Adapter GetAdapter()
        {
            return adapter;
        }

        public void SetLayoutManager(LayoutManager layout)
        {
            this.layout = layout;
            if (layout != null)
                layout.RecyclerView = this;
            RequestItemLayout();
        }

        public LayoutManager GetLayoutManager()
        {
            return layout;
        }

        public void AddItemDecoration(ItemDecoration decoration)
        {
            decorations.Add(decoration);
        }

        public void AddOnScrollListener(OnScrollListener listener)
        {
            scrollListeners.Add(listener);
        }

        public void RemoveOnScrollListener(OnScrollListener listener)
        {
            scrollListeners.Remove(listener);
        }

        public int GetChildAdapterPosition(View child)
        {
            return holders.FirstOrDefault(h => h.ItemView == child)?.AdapterPosition ?? -1;
        }

        internal int LaidOut
        {
            get { return holders.Count; }
        }

        void RequestItemLayout()
        {
            if (layoutPending)
                return;
            layoutPending = true;
            Looper.MainLooper.Post(() =>
            {
                layoutPending = false;
                LayoutItems();
            });
        }

        void LayoutItems()
        {
            if (adapter == null || layout == null)
                return;
            List<ViewHolder> old = holders;
            holders = new List<ViewHolder>();
            RemoveAllViews();
            for (int position = 0; position < adapter.ItemCount; position++)
            {
                int type = adapter.GetItemViewType(position);
                ViewHolder holder = position < old.Count && old[position].ItemViewType == type ? old[position] : adapter.CreateHolder(this, type);
                holder.AdapterPosition = position;
                adapter.OnBindViewHolder(holder, position);
                holders.Add(holder);
                if (holder.ItemView.Parent is ViewGroup other)
                    other.RemoveView(holder.ItemView);
                AddView(holder.ItemView);
            }
            foreach (ViewHolder gone in old.Except(holders))
                gone.AdapterPosition = -1;
            var state = new State(adapter.ItemCount);
            foreach (ViewHolder holder in holders)
                foreach (ItemDecoration decoration in decorations)
                    decoration.GetItemOffsets(new Rect(), holder.ItemView, this, state);
            foreach (OnScrollListener listener in scrollListeners.ToList())
                listener.OnScrolled(this, 0, 0);
        }

        sealed class Observer : AdapterDataObserver
        {
            readonly RecyclerView view;

            public Observer(RecyclerView view)
            {
                this.view = view;
            }

            public override void OnChanged()
            {
                view.RequestItemLayout();
            }

            public override void OnItemRangeInserted(int positionStart, int itemCount)
            {
                view.RequestItemLayout();
            }

            public override void OnItemRangeRemoved(int positionStart, int itemCount)
            {
                view.RequestItemLayout();
            }
        }

        public abstract class Adapter : Java.Lang.Object
        {
            readonly List<AdapterDataObserver> observers = new List<AdapterDataObserver>();

            protected Adapter()
            {
            }

            protected Adapter(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
            {
            }

            public abstract int ItemCount { get; }

            public abstract void OnBindViewHolder(ViewHolder holder, int position);
            public abstract ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType);

            public virtual int GetItemViewType(int position)
            {
                return 0;
            }

            public virtual long GetItemId(int position)
            {
                return -1;
            }

            internal ViewHolder CreateHolder(ViewGroup parent, int viewType)
            {
                ViewHolder holder = OnCreateViewHolder(parent, viewType);
                holder.ItemViewType = viewType;
                return holder;
            }

            public void RegisterAdapterDataObserver(AdapterDataObserver observer)
            {
                observers.Add(observer);
            }

            public void UnregisterAdapterDataObserver(AdapterDataObserver observer)
            {
                observers.Remove(observer);
            }

            public void NotifyDataSetChanged()
            {
                foreach (AdapterDataObserver observer in observers.ToList())
                    observer.OnChanged();
            }
        }

        public abstract class AdapterDataObserver : Java.Lang.Object
        {
            protected AdapterDataObserver()
            {
            }

            protected AdapterDataObserver(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
            {
            }

            public virtual void OnChanged()
            {
            }

            public virtual void OnItemRangeInserted(int positionStart, int itemCount)
            {
            }

            public virtual void OnItemRangeRemoved(int positionStart, int itemCount)
            {
            }
        }

        public abstract class ViewHolder : Java.Lang.Object
        {
            protected ViewHolder(View itemView)
            {
                if (itemView == null)
                    throw new ArgumentException("itemView may not be null");
                ItemView = itemView;
            }

            protected ViewHolder(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
            {
            }

            public View ItemView { get; }
            public int AdapterPosition { get; internal set; } = NoPosition;
            public int ItemViewType { get; internal set; }
        }

        public abstract class LayoutManager : Java.Lang.Object
        {
            internal RecyclerView RecyclerView;
        }

        public abstract class ItemDecoration : Java.Lang.Object
        {
            public virtual void GetItemOffsets(Rect outRect, View view, RecyclerView parent, State state)
            {
                outRect.Set(0, 0, 0, 0);
            }
        }

        public abstract class OnScrollListener : Java.Lang.Object
        {
            public virtual void OnScrolled(RecyclerView recyclerView, int dx, int dy)
            {
            }
        }

        public class State : Java.Lang.Object
        {
            internal State(int itemCount)
            {
                ItemCount = itemCount;
            }

            public int ItemCount { get; }
        }
    }

    public class LinearLayoutManager : RecyclerView.LayoutManager
    {
        public LinearLayoutManager(Context context)
        {
        }

        public int FindLastCompletelyVisibleItemPosition()
        {
            // Every laid-out item counts as fully visible here, so this is the last adapter
            // position, or -1 with none; Android returns the last item wholly on screen.
            return RecyclerView == null ? -1 : RecyclerView.LaidOut - 1;
        }
    }
}

namespace AndroidX.ViewPager.Widget
{
    // Pages for every adapter position, made when the adapter is set or reports a change; one of them is current.
    public class ViewPager : ViewGroup
    {
        readonly Dictionary<int, Java.Lang.Object> items = new Dictionary<int, Java.Lang.Object>();
        readonly List<IOnPageChangeListener> listeners = new List<IOnPageChangeListener>();
        PagerAdapter adapter;
        bool populatePending;

        public ViewPager(Context context) : base(context)
        {
        }

        public ViewPager(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public int CurrentItem { get; private set; }

        public PagerAdapter Adapter
        {
            get { return adapter; }
            set
            {
                if (adapter != null)
                {
                    adapter.Pager = null;
                    foreach (var item in items)
                        adapter.DestroyItem(this, item.Key, item.Value);
                    adapter.FinishUpdate(this);
                    items.Clear();
                }
                adapter = value;
                CurrentItem = 0;
                if (adapter != null)
                {
                    adapter.Pager = this;
                    DataSetChanged();
                }
            }
        }

        /// <summary>
        /// smoothScroll is ignored and only OnPageSelected is called; Android also reports
        /// OnPageScrolled and scroll-state changes.
        /// </summary>
        public void SetCurrentItem(int item, bool smoothScroll)
        {
            int count = adapter?.Count ?? 0;
            item = Math.Max(0, Math.Min(item, count - 1));
            if (item == CurrentItem)
                return;
            CurrentItem = item;
            foreach (IOnPageChangeListener listener in listeners.ToList())
                listener.OnPageSelected(item);
        }

        public void AddOnPageChangeListener(IOnPageChangeListener listener)
        {
            listeners.Add(listener);
        }

        public void RemoveOnPageChangeListener(IOnPageChangeListener listener)
        {
            listeners.Remove(listener);
        }

        internal void DataSetChanged()
        {
            if (populatePending)
                return;
            populatePending = true;
            Looper.MainLooper.Post(() =>
            {
                populatePending = false;
                Populate();
            });
        }

        /// <summary>
        /// Existing pages are kept as they are; Android asks the adapter through getItemPosition
        /// whether each still belongs.
        /// </summary>
        void Populate()
        {
            if (adapter == null)
                return;
            int count = adapter.Count;
            foreach (var item in items.ToList())
            {
                if (item.Key >= count)
                {
                    items.Remove(item.Key);
                    adapter.DestroyItem(this, item.Key, item.Value);
                }
            }
            for (int position = 0; position < count; position++)
            {
                if (!items.ContainsKey(position))
                    items[position] = adapter.InstantiateItem(this, position);
            }
            adapter.FinishUpdate(this);
            CurrentItem = Math.Max(0, Math.Min(CurrentItem, count - 1));
        }

        public interface IPageTransformer
        {
            void TransformPage(View page, float position);
        }

        public interface IOnPageChangeListener
        {
            void OnPageScrollStateChanged(int state);
            void OnPageScrolled(int position, float positionOffset, int positionOffsetPixels);
            void OnPageSelected(int position);
        }
    }

    public abstract class PagerAdapter : Java.Lang.Object
    {
        internal ViewPager Pager;

        protected PagerAdapter()
        {
        }

        protected PagerAdapter(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public abstract int Count { get; }

        public virtual Java.Lang.Object InstantiateItem(ViewGroup container, int position)
        {
            throw new NotSupportedException("Required method instantiateItem was not overridden");
        }

        public virtual void DestroyItem(ViewGroup container, int position, Java.Lang.Object item)
        {
            throw new NotSupportedException("Required method destroyItem was not overridden");
        }

        public virtual void FinishUpdate(ViewGroup container)
        {
        }

        public virtual Java.Lang.ICharSequence GetPageTitleFormatted(int position)
        {
            return null;
        }

        public void NotifyDataSetChanged()
        {
            Pager?.DataSetChanged();
        }
    }
}

namespace AndroidX.CardView.Widget
{
    public class CardView : FrameLayout
    {
        public CardView(Context context) : base(context)
        {
        }

        public CardView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        /// <summary>
        /// The color is ignored in this stub; Android sets it as the card's background.
        /// </summary>
        public void SetCardBackgroundColor(int color)
        {
        }
    }
}

namespace AndroidX.DrawerLayout.Widget
{
    // Drawers by their edge: each locked or not, open or closed.
    public class DrawerLayout : ViewGroup
    {
        public const int LockModeUnlocked = 0;
        public const int LockModeLockedClosed = 1;

        readonly Dictionary<int, int> lockModes = new Dictionary<int, int>();
        readonly HashSet<int> open = new HashSet<int>();

        public DrawerLayout(Context context) : base(context)
        {
        }

        public DrawerLayout(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public void SetDrawerLockMode(int lockMode, int edgeGravity)
        {
            lockModes[edgeGravity] = lockMode;
            if (lockMode == LockModeLockedClosed)
                open.Remove(edgeGravity);
        }

        public int GetDrawerLockMode(int edgeGravity)
        {
            int mode;
            return lockModes.TryGetValue(edgeGravity, out mode) ? mode : LockModeUnlocked;
        }

        public bool IsDrawerOpen(int drawerGravity)
        {
            return open.Contains(drawerGravity);
        }

        public void OpenDrawer(int gravity)
        {
            open.Add(gravity);
        }

        public void CloseDrawer(int gravity)
        {
            open.Remove(gravity);
        }
    }
}

namespace AndroidX.AppCompat.Widget
{
    // The query text: a change is reported to the listener; a submit too, when asked for.
    public class SearchView : LinearLayout
    {
        IOnQueryTextListener listener;

        public SearchView(Context context) : base(context)
        {
        }

        public SearchView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public string Query { get; private set; } = "";
        public string QueryHint { get; set; }
        /// <summary>
        /// Ignored in this stub; Android changes whether the view starts collapsed to an icon.
        /// </summary>
        public void SetIconifiedByDefault(bool iconified)
        {
        }

        public void SetOnQueryTextListener(IOnQueryTextListener listener)
        {
            this.listener = listener;
        }

        public void SetQuery(string query, bool submit)
        {
            query = query ?? "";
            if (query != Query)
            {
                Query = query;
                listener?.OnQueryTextChange(query);
            }
            if (submit && query.Length > 0)
                listener?.OnQueryTextSubmit(query);
        }

        public void SetQuery(Java.Lang.ICharSequence query, bool submit)
        {
            SetQuery(query?.ToString(), submit);
        }

        public interface IOnQueryTextListener
        {
            bool OnQueryTextChange(string newText);
            bool OnQueryTextSubmit(string query);
        }
    }

    // A menu shown over the screen beside its anchor: an item's click goes to the listener and closes it.
    public class PopupMenu : Java.Lang.Object
    {
        readonly Context context;
        readonly Android.Views.Menu menu = new Android.Views.Menu();
        IOnMenuItemClickListener listener;
        Window window;

        /// <summary>
        /// The anchor is not kept, so this stub does not place the menu by it, unlike Android,
        /// which shows the popup next to the anchor.
        /// </summary>
        public PopupMenu(Context context, View anchor)
        {
            this.context = context;
        }

        public PopupMenu(Context context, View anchor, int gravity) : this(context, anchor)
        {
        }

        public IMenu Menu
        {
            get { return menu; }
        }

        public MenuInflater MenuInflater
        {
            get { return new MenuInflater(context); }
        }

        public void Inflate(int menuRes)
        {
            MenuInflater.Inflate(menuRes, menu);
        }

        public void SetOnMenuItemClickListener(IOnMenuItemClickListener listener)
        {
            this.listener = listener;
        }

        public void Show()
        {
            if (window != null)
                return;
            var list = new LinearLayout(context) { Orientation = Orientation.Vertical };
            foreach (Android.Views.MenuItem item in menu.Items.Where(i => i.IsVisible))
            {
                var row = new TextView(context) { Id = item.ItemId, Text = item.Title };
                row.SetOnClickListener(new ClickListener(() =>
                {
                    Dismiss();
                    listener?.OnMenuItemClick(item);
                }));
                list.AddView(row);
            }
            window = Window.Of(list);
            window.Back = Dismiss;
            Device.Show(window);
        }

        public void Dismiss()
        {
            if (window == null)
                return;
            Device.Hide(window);
            window = null;
        }

        public interface IOnMenuItemClickListener
        {
            bool OnMenuItemClick(IMenuItem item);
        }
    }
}

namespace AndroidX.Core.Content
{
    public static class ContextCompat
    {
        public static int GetColor(Context context, int id)
        {
            return context.Resources.GetColor(id);
        }

        public static Permission CheckSelfPermission(Context context, string permission)
        {
            return Device.IsGranted(permission) ? Permission.Granted : Permission.Denied;
        }
    }

    public class FileProvider : Java.Lang.Object
    {
        public static Android.Net.Uri GetUriForFile(Context context, string authority, Java.IO.File file)
        {
            // As on Android: only a provider the manifest declares can hand out content URIs.
            if (!Android.Stub.Device.ProviderAuthorities.Contains(authority))
                throw new ArgumentException("Couldn't find meta-data for provider with authority " + authority);
            // Only the authority is checked here; Android also throws when the file lies outside
            // the paths the provider's XML configures.
            return Android.Net.Uri.Content(authority, file);
        }
    }
}

namespace AndroidX.Core.Content.Resources
{
    public static class ResourcesCompat
    {
        public static int GetColor(Android.Content.Res.Resources res, int id, Android.Content.Res.Resources.Theme theme)
        {
            // The theme is ignored in this stub; Android resolves themed colors with it.
            return res.GetColor(id);
        }
    }
}

namespace AndroidX.Core.Graphics.Drawable
{
    public static class DrawableCompat
    {
        public static Android.Graphics.Drawables.Drawable Wrap(Android.Graphics.Drawables.Drawable drawable)
        {
            return drawable;
        }

        public static Android.Graphics.Drawables.Drawable Unwrap(Android.Graphics.Drawables.Drawable drawable)
        {
            return drawable;
        }

        public static void SetTint(Android.Graphics.Drawables.Drawable drawable, int tint)
        {
            drawable.Tint = tint;
        }
    }
}

namespace AndroidX.Core.View
{
    public static class ViewCompat
    {
        public static void SetElevation(Android.Views.View view, float elevation)
        {
            view.Elevation = elevation;
        }
    }
}

namespace Google.Android.Material.TextField
{
    public class TextInputLayout : LinearLayout
    {
        public TextInputLayout(Context context) : base(context)
        {
        }

        public TextInputLayout(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Hint = Attributes.Text(context, attrs?.GetAttributeValue(AndroidNamespace, "hint"));
        }

        public string Hint { get; set; }
    }
}

namespace Google.Android.Material.Tabs
{
    public class TabLayout : FrameLayout
    {
        public const int ModeScrollable = 0;
        public const int GravityCenter = 1;

        public TabLayout(Context context) : base(context)
        {
        }

        public TabLayout(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public int TabMode { get; set; }
        public int TabGravity { get; set; }
        /// <summary>
        /// Both colors are ignored in this stub; Android applies them to the tab labels.
        /// </summary>
        public void SetTabTextColors(int normalColor, int selectedColor)
        {
        }
    }
}
