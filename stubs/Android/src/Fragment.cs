// Stand-in for AndroidX.AppCompat.App, AndroidX.Fragment.App and AndroidX.Core.App (Xamarin.AndroidX): AppCompatActivity with its action bar, AppCompat's AlertDialog, FragmentActivity, fragments with their lifecycle, fragment transactions into container views, fragment pager adapters.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Stub;
using Android.Views;
using Android.Widget;

namespace AndroidX.Fragment.App
{
    public class FragmentActivity : Activity
    {
        FragmentManager fragments;

        public FragmentManager SupportFragmentManager
        {
            get { return fragments ?? (fragments = new FragmentManager(this, null)); }
        }

        // The one fragment manager of the activity, also under its platform name.
        public FragmentManager FragmentManager
        {
            get { return SupportFragmentManager; }
        }

        internal override FragmentManager Fragments
        {
            get { return SupportFragmentManager; }
        }

        public virtual void OnAttachFragment(Fragment fragment)
        {
        }
    }

    public class Fragment : Java.Lang.Object
    {
        internal const int Initializing = 0;
        internal const int Created = 1;
        internal const int ViewCreated = 2;
        internal const int Started = 3;
        internal const int Resumed = 4;

        FragmentManager children;
        bool hasOptionsMenu;
        internal int State;
        internal FragmentManager Manager;
        internal int ContainerId;

        public Fragment()
        {
        }

        protected Fragment(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public Bundle Arguments { get; set; }
        public bool RetainInstance { get; set; }
        public string Tag { get; internal set; }
        public View View { get; private set; }

        public FragmentActivity Activity
        {
            get { return Manager?.Activity; }
        }

        public Context Context
        {
            get { return Activity; }
        }

        public Android.Content.Res.Resources Resources
        {
            // Gives the system resources even when the fragment is not attached, while AndroidX
            // throws IllegalStateException without a context.
            get { return Android.Content.Res.Resources.System; }
        }

        public bool IsAdded
        {
            get { return Manager != null && State >= Created; }
        }

        public bool HasOptionsMenu
        {
            get { return hasOptionsMenu; }
            set
            {
                hasOptionsMenu = value;
                if (IsAdded)
                    Activity.InvalidateOptionsMenu();
            }
        }

        public FragmentManager FragmentManager
        {
            get { return Manager; }
        }

        public FragmentManager ChildFragmentManager
        {
            get { return children ?? (children = new FragmentManager(null, this)); }
        }

        public string GetString(int resId)
        {
            return Resources.GetString(resId);
        }

        public void StartActivity(Intent intent)
        {
            Activity.StartActivity(intent);
        }

        // The result comes back to this fragment's OnActivityResult.
        public void StartActivityForResult(Intent intent, int requestCode)
        {
            Device.Launch(intent, Activity, requestCode, this);
        }

        public virtual View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            return null;
        }

        public virtual void OnResume()
        {
        }

        public virtual void OnPause()
        {
        }

        public virtual void OnStop()
        {
        }

        public virtual void OnDestroy()
        {
        }

        public virtual void OnSaveInstanceState(Bundle outState)
        {
        }

        public virtual void OnActivityResult(int requestCode, int resultCode, Intent data)
        {
            OnActivityResult(requestCode, (Result)resultCode, data);
        }

        // The older form of the same callback, with the result as a Result.
        public virtual void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data)
        {
        }

        public virtual void OnCreateOptionsMenu(IMenu menu, MenuInflater inflater)
        {
        }

        public virtual bool OnOptionsItemSelected(IMenuItem item)
        {
            return false;
        }

        // Moves the fragment step by step to the given state, calling its lifecycle methods on the way.
        internal void MoveTo(int target)
        {
            while (State < target)
            {
                switch (State)
                {
                    case Initializing:
                        if (Manager.Parent == null)
                            Activity.OnAttachFragment(this);
                        break;
                    case Created:
                        ViewGroup container = ContainerId == 0 ? null : Manager.Container(ContainerId);
                        View = OnCreateView(LayoutInflater.From(Activity), container, null);
                        if (View != null)
                            container?.AddView(View);
                        break;
                    case Started:
                        OnResume();
                        break;
                }
                State++;
                children?.MoveTo(Math.Min(State, Manager.State));
            }
            while (State > target)
            {
                children?.MoveTo(State - 1);
                switch (State)
                {
                    case Resumed:
                        OnPause();
                        break;
                    case Started:
                        if (!Manager.Activity.IsFinishing)
                            OnSaveInstanceState(new Bundle());
                        OnStop();
                        break;
                    case ViewCreated:
                        if (View != null)
                            (View.Parent as ViewGroup)?.RemoveView(View);
                        View = null;
                        break;
                    case Created:
                        OnDestroy();
                        break;
                }
                State--;
            }
        }

        internal IEnumerable<Fragment> WithChildren()
        {
            yield return this;
            if (children != null)
                foreach (Fragment child in children.Added.SelectMany(c => c.WithChildren()))
                    yield return child;
        }
    }

    // Keeps the fragments of an activity (or of a parent fragment): transactions add them to container views
    // found in the host's views, and the fragments follow the host's lifecycle.
    public class FragmentManager : Java.Lang.Object
    {
        readonly FragmentActivity activity;
        readonly Fragment parent;
        readonly List<FragmentTransaction> pending = new List<FragmentTransaction>();
        internal readonly List<Fragment> Added = new List<Fragment>();
        internal int State;

        internal FragmentManager(FragmentActivity activity, Fragment parent)
        {
            this.activity = activity;
            this.parent = parent;
        }

        internal FragmentActivity Activity
        {
            get { return activity ?? parent.Activity; }
        }

        internal Fragment Parent
        {
            get { return parent; }
        }

        public FragmentTransaction BeginTransaction()
        {
            return new FragmentTransaction(this);
        }

        public Fragment FindFragmentByTag(string tag)
        {
            return Added.FirstOrDefault(f => f.Tag == tag);
        }

        internal void ExecutePendingTransactions()
        {
            while (pending.Count > 0)
            {
                FragmentTransaction transaction = pending[0];
                pending.RemoveAt(0);
                transaction.Run();
            }
        }

        internal void Schedule(FragmentTransaction transaction)
        {
            pending.Add(transaction);
            Looper.MainLooper.Post(() =>
            {
                if (pending.Remove(transaction))
                    transaction.Run();
            });
        }

        internal ViewGroup Container(int id)
        {
            View root = parent != null ? parent.View : activity.Window.DecorView;
            var container = root?.FindViewById(id) as ViewGroup;
            if (container == null)
                throw new ArgumentException("No view found for id 0x" + id.ToString("x") + " for fragment");
            return container;
        }

        internal void Attach(Fragment fragment, int containerId, string tag)
        {
            fragment.Manager = this;
            fragment.ContainerId = containerId;
            if (tag != null)
                fragment.Tag = tag;
            Added.Add(fragment);
            fragment.MoveTo(State);
            if (fragment.HasOptionsMenu)
                Activity.InvalidateOptionsMenu();
        }

        internal void Detach(Fragment fragment)
        {
            fragment.MoveTo(Fragment.Initializing);
            Added.Remove(fragment);
            if (fragment.HasOptionsMenu)
                Activity.InvalidateOptionsMenu();
            fragment.Manager = null;
        }

        internal void MoveTo(int state)
        {
            State = state;
            foreach (Fragment fragment in Added.ToList())
                fragment.MoveTo(state);
        }

        IEnumerable<Fragment> WithMenus()
        {
            return Added.ToList().SelectMany(f => f.WithChildren()).Where(f => f.HasOptionsMenu && f.State >= Fragment.Created);
        }

        internal bool DispatchCreateOptionsMenu(IMenu menu, MenuInflater inflater)
        {
            bool any = false;
            foreach (Fragment fragment in WithMenus())
            {
                fragment.OnCreateOptionsMenu(menu, inflater);
                any = true;
            }
            return any;
        }

        internal bool DispatchOptionsItemSelected(IMenuItem item)
        {
            return WithMenus().Any(f => f.OnOptionsItemSelected(item));
        }
    }

    public class FragmentTransaction : Java.Lang.Object
    {
        readonly FragmentManager manager;
        readonly List<Op> ops = new List<Op>();
        bool committed;

        internal FragmentTransaction(FragmentManager manager)
        {
            this.manager = manager;
        }

        public FragmentTransaction Add(int containerViewId, Fragment fragment)
        {
            return Add(containerViewId, fragment, null);
        }

        public FragmentTransaction Add(int containerViewId, Fragment fragment, string tag)
        {
            ops.Add(new Op { Kind = OpKind.Add, ContainerId = containerViewId, Fragment = fragment, Tag = tag });
            return this;
        }

        public FragmentTransaction Replace(int containerViewId, Fragment fragment)
        {
            return Replace(containerViewId, fragment, null);
        }

        public FragmentTransaction Replace(int containerViewId, Fragment fragment, string tag)
        {
            ops.Add(new Op { Kind = OpKind.Replace, ContainerId = containerViewId, Fragment = fragment, Tag = tag });
            return this;
        }

        public FragmentTransaction Remove(Fragment fragment)
        {
            ops.Add(new Op { Kind = OpKind.Remove, Fragment = fragment });
            return this;
        }

        public int Commit()
        {
            if (committed)
                throw new InvalidOperationException("commit already called");
            committed = true;
            manager.Schedule(this);
            // Always 0 here, while AndroidX returns a negative number when the transaction was not
            // added to the back stack.
            return 0;
        }

        internal void CommitNow()
        {
            committed = true;
            Run();
        }

        // Carries out the operations in order: Replace first removes the fragments in its container.
        internal void Run()
        {
            foreach (Op op in ops)
            {
                if (op.Kind == OpKind.Replace)
                {
                    foreach (Fragment old in manager.Added.Where(f => f.ContainerId == op.ContainerId).ToList())
                        manager.Detach(old);
                }
                if (op.Kind == OpKind.Remove)
                    manager.Detach(op.Fragment);
                else
                    manager.Attach(op.Fragment, op.ContainerId, op.Tag);
            }
        }

        enum OpKind
        {
            Add,
            Replace,
            Remove
        }

        class Op
        {
            public OpKind Kind;
            public int ContainerId;
            public Fragment Fragment;
            public string Tag;
        }
    }

    // Pages that are fragments: each page's fragment goes into the pager (its container) through the fragment manager.
    public abstract class FragmentStatePagerAdapter : AndroidX.ViewPager.Widget.PagerAdapter
    {
        readonly FragmentManager manager;
        FragmentTransaction transaction;

        protected FragmentStatePagerAdapter(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        protected FragmentStatePagerAdapter(FragmentManager fm) : this(fm, 0)
        {
        }

        /// <summary>
        /// The behavior is ignored, so every page's fragment is resumed, while AndroidX with the
        /// resume-only-current behavior resumes only the current page.
        /// </summary>
        protected FragmentStatePagerAdapter(FragmentManager fm, int behavior)
        {
            manager = fm;
        }

        public abstract Fragment GetItem(int position);

        public override Java.Lang.Object InstantiateItem(ViewGroup container, int position)
        {
            Fragment fragment = GetItem(position);
            if (transaction == null)
                transaction = manager.BeginTransaction();
            transaction.Add(container.Id, fragment);
            return fragment;
        }

        public override void DestroyItem(ViewGroup container, int position, Java.Lang.Object item)
        {
            if (transaction == null)
                transaction = manager.BeginTransaction();
            transaction.Remove((Fragment)item);
        }

        public override void FinishUpdate(ViewGroup container)
        {
            transaction?.CommitNow();
            transaction = null;
        }
    }

    /// <summary>
    /// Pages are added and removed as in the state adapter here, while AndroidX's
    /// FragmentPagerAdapter detaches pages and reuses their fragments by tag.
    /// </summary>
    public abstract class FragmentPagerAdapter : FragmentStatePagerAdapter
    {
        protected FragmentPagerAdapter(FragmentManager fm) : base(fm)
        {
        }
    }
}

namespace AndroidX.AppCompat.App
{
    public class AppCompatActivity : AndroidX.Fragment.App.FragmentActivity
    {
        ActionBar actionBar;

        // The action bar of the activity's theme; a theme without one (windowActionBar false) gives null.
        public ActionBar SupportActionBar
        {
            get
            {
                if (actionBar == null && Android.Content.Res.ResourceTable.StyleItem(ThemeStyle ?? Device.ApplicationTheme, "windowActionBar") != "false")
                    actionBar = new ActionBar(this);
                return actionBar;
            }
        }
    }

    public class ActionBar : Java.Lang.Object
    {
        readonly Activity activity;

        internal ActionBar(Activity activity)
        {
            this.activity = activity;
        }

        public float Elevation { get; set; } = 4 * Android.Content.Res.Resources.System.DisplayMetrics.Density;

        public string Title
        {
            get { return activity.Title; }
            set { activity.Title = value; }
        }

        /// <summary>
        /// Does nothing in this stub, while AppCompat shows or hides the up arrow.
        /// </summary>
        public void SetDisplayHomeAsUpEnabled(bool showHomeAsUp)
        {
        }

        public void SetHomeAsUpIndicator(int resId)
        {
        }
    }

    public static class AppCompatDelegate
    {
        public static bool CompatVectorFromResourcesEnabled { get; set; }
    }

    // AppCompat's alert dialog behaves as the platform one.
    public class AlertDialog : Android.App.AlertDialog
    {
        protected AlertDialog(Context context) : base(context)
        {
        }

        public new class Builder : AlertBuilderBase<Builder, AlertDialog>
        {
            public Builder(Context context) : base(context)
            {
            }

            private protected override AlertDialog NewDialog(Context context, out AlertController alert)
            {
                var dialog = new AlertDialog(context);
                alert = dialog.Alert;
                return dialog;
            }
        }
    }
}

namespace AndroidX.Core.App
{
    public static class ActivityCompat
    {
        // The device's user allows every permission asked for.
        public static void RequestPermissions(Activity activity, string[] permissions, int requestCode)
        {
            Device.Grant(permissions);
            Looper.MainLooper.Post(() => activity.OnRequestPermissionsResult(requestCode, permissions, permissions.Select(p => Permission.Granted).ToArray()));
        }

        public static bool ShouldShowRequestPermissionRationale(Activity activity, string permission)
        {
            return false;
        }
    }
}
