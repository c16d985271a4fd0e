// Stand-in for Android.App (Mono.Android): Activity with its lifecycle, results and options menu; Application; Dialog, AlertDialog with its Builder and buttons, ProgressDialog; Toast is in Widget.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Stub;
using Android.Views;
using Android.Widget;

namespace Android.App
{
    public enum Result
    {
        Canceled = 0,
        Ok = -1
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActivityAttribute : Attribute
    {
        public string Label { get; set; }
        public bool MainLauncher { get; set; }
        public string Theme { get; set; }
        public ConfigChanges ConfigurationChanges { get; set; }
        public ScreenOrientation ScreenOrientation { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ApplicationAttribute : Attribute
    {
        public string Label { get; set; }
        public string Theme { get; set; }
    }

    public class Application : ContextWrapper
    {
        public Application()
        {
        }

        /// <summary>
        /// The Java reference and ownership arguments are ignored in this stub, while in
        /// Xamarin.Android this constructor binds the instance to an existing Java object.
        /// </summary>
        protected Application(IntPtr javaReference, JniHandleOwnership transfer)
        {
        }

        public static Context Context { get; internal set; }

        public virtual void OnCreate()
        {
        }

        public virtual void OnTerminate()
        {
        }
    }

    public class Activity : ContextWrapper
    {
        internal enum State
        {
            Initialized,
            Created,
            Started,
            Resumed,
            Paused,
            Stopped,
            Destroyed
        }

        string title;
        bool menuPending;

        internal State LifecycleState;
        internal Activity ResultTo;
        internal AndroidX.Fragment.App.Fragment ResultFragment;
        internal int RequestCode = -1;
        internal Result ResultCode = Result.Canceled;
        internal Intent ResultData;
        internal Android.Views.Menu OptionsMenu;
        internal string ThemeStyle;

        public Activity()
        {
            Window = new Window(this);
        }

        public Intent Intent { get; set; }
        public Application Application { get; internal set; }
        public Window Window { get; }
        public IWindowManager WindowManager { get; } = new Android.Views.WindowManager();
        public ScreenOrientation RequestedOrientation { get; set; } = ScreenOrientation.Unspecified;
        public bool IsFinishing { get; internal set; }

        public bool IsDestroyed
        {
            get { return LifecycleState == State.Destroyed; }
        }

        public string Title
        {
            get { return title; }
            set { title = value; }
        }

        public LayoutInflater LayoutInflater
        {
            get { return LayoutInflater.From(this); }
        }

        public virtual MenuInflater MenuInflater
        {
            get { return new MenuInflater(this); }
        }

        public View CurrentFocus
        {
            get { return Window.DecorView.FindFocus(); }
        }

        // The fragments this activity hosts, moved with its lifecycle (FragmentActivity has them).
        internal virtual AndroidX.Fragment.App.FragmentManager Fragments
        {
            get { return null; }
        }

        public View FindViewById(int id)
        {
            return Window.DecorView.FindViewById(id);
        }

        public T FindViewById<T>(int id) where T : View
        {
            return Window.DecorView.FindViewById<T>(id);
        }

        public virtual void SetContentView(int layoutResID)
        {
            // The decor view is cleared and the layout is inflated straight into it, unlike
            // Android, which places the content inside the content frame (android.R.id.content)
            // and leaves the decor's own children in place.
            var decor = (ViewGroup)Window.DecorView;
            decor.RemoveAllViews();
            LayoutInflater.Inflate(layoutResID, decor, true);
        }

        public virtual void SetContentView(View view)
        {
            // As with the layout overload, the view replaces every child of the decor view rather
            // than going into the content frame.
            var decor = (ViewGroup)Window.DecorView;
            decor.RemoveAllViews();
            decor.AddView(view);
        }

        public override void StartActivity(Intent intent)
        {
            Device.Launch(intent, this, -1, null);
        }

        public void StartActivityForResult(Intent intent, int requestCode)
        {
            Device.Launch(intent, this, requestCode, null);
        }

        public void StartActivityForResult(Type activityType, int requestCode)
        {
            StartActivityForResult(new Intent(this, activityType), requestCode);
        }

        public void SetResult(Result resultCode)
        {
            SetResult(resultCode, null);
        }

        public void SetResult(Result resultCode, Intent data)
        {
            ResultCode = resultCode;
            ResultData = data;
        }

        public virtual void Finish()
        {
            if (IsFinishing)
                return;
            IsFinishing = true;
            Device.Finish(this);
        }

        // On the UI thread the action runs at once; from another thread it is posted to the UI thread.
        public void RunOnUiThread(Action action)
        {
            if (Looper.MainLooper.IsCurrentThread)
                action();
            else
                Looper.MainLooper.Post(action);
        }

        protected virtual void OnCreate(Bundle savedInstanceState)
        {
        }

        protected virtual void OnResume()
        {
        }

        protected virtual void OnPause()
        {
        }

        protected virtual void OnNewIntent(Intent intent)
        {
        }

        /// <summary>
        /// This finishes the activity at once, while Android's Activity first lets its fragment
        /// manager pop the back stack and finishes only when nothing was popped.
        /// </summary>
        public virtual void OnBackPressed()
        {
            Finish();
        }

        public virtual bool OnCreateOptionsMenu(IMenu menu)
        {
            return true;
        }

        public virtual bool OnOptionsItemSelected(IMenuItem item)
        {
            return false;
        }

        public virtual void InvalidateOptionsMenu()
        {
            if (menuPending)
                return;
            menuPending = true;
            Looper.MainLooper.Post(() =>
            {
                menuPending = false;
                if (LifecycleState != State.Destroyed)
                    CreateOptionsMenu();
            });
        }

        public virtual void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Permission[] grantResults)
        {
        }

        /// <summary>
        /// This stub always returns false and dispatches nothing, while Android's Activity passes
        /// the event to its window's view tree and then to OnTouchEvent, returning whether either
        /// consumed it.
        /// </summary>
        public virtual bool DispatchTouchEvent(MotionEvent ev)
        {
            return false;
        }

        // The steps of the lifecycle as the activity manager drives them; the hosted fragments follow.
        internal void PerformCreate(Bundle savedInstanceState)
        {
            OnCreate(savedInstanceState);
            LifecycleState = State.Created;
            Fragments?.MoveTo(AndroidX.Fragment.App.Fragment.Created);
        }

        /// <summary>
        /// No OnStart callback runs here, unlike Android. This stub also declares no OnStop or
        /// OnDestroy to override, so PerformStop and PerformDestroy change only the state and the
        /// fragments.
        /// </summary>
        internal void PerformStart()
        {
            LifecycleState = State.Started;
            Fragments?.ExecutePendingTransactions();
            Fragments?.MoveTo(AndroidX.Fragment.App.Fragment.Started);
        }

        internal void PerformResume()
        {
            OnResume();
            LifecycleState = State.Resumed;
            Fragments?.MoveTo(AndroidX.Fragment.App.Fragment.Resumed);
            if (OptionsMenu == null)
                InvalidateOptionsMenu();
        }

        internal void PerformPause()
        {
            OnPause();
            Fragments?.MoveTo(AndroidX.Fragment.App.Fragment.Started);
            LifecycleState = State.Paused;
        }

        internal void PerformStop()
        {
            Fragments?.MoveTo(AndroidX.Fragment.App.Fragment.ViewCreated);
            LifecycleState = State.Stopped;
        }

        internal void PerformDestroy()
        {
            Fragments?.MoveTo(AndroidX.Fragment.App.Fragment.Initializing);
            LifecycleState = State.Destroyed;
        }

        internal void PerformNewIntent(Intent intent)
        {
            OnNewIntent(intent);
        }

        internal void CreateOptionsMenu()
        {
            var menu = new Android.Views.Menu();
            bool show = OnCreateOptionsMenu(menu);
            show |= Fragments != null && Fragments.DispatchCreateOptionsMenu(menu, MenuInflater);
            OptionsMenu = show ? menu : new Android.Views.Menu();
        }

        internal bool SelectOptionsItem(IMenuItem item)
        {
            return OnOptionsItemSelected(item) || Fragments != null && Fragments.DispatchOptionsItemSelected(item);
        }
    }

    public class Dialog : Java.Lang.Object, IDialogInterface
    {
        bool created;
        bool cancelable = true;
        IDialogInterfaceOnShowListener onShow;
        IDialogInterfaceOnDismissListener onDismiss;

        public Dialog(Context context)
        {
            Context = context;
            Window = new Window(context);
            Window.Back = OnBackPressed;
        }

        public Context Context { get; }
        public Window Window { get; }
        public bool IsShowing { get; private set; }

        internal bool Cancelable
        {
            get { return cancelable; }
        }

        public void SetCancelable(bool flag)
        {
            cancelable = flag;
        }

        public virtual void SetTitle(int titleId)
        {
            SetTitle(Context.GetString(titleId));
        }

        /// <summary>
        /// The body is empty here, while Android's Dialog sets the title on its window. AlertDialog
        /// overrides this to keep the title.
        /// </summary>
        public virtual void SetTitle(string title)
        {
        }

        public void SetContentView(View view)
        {
            var decor = (ViewGroup)Window.DecorView;
            decor.RemoveAllViews();
            decor.AddView(view);
        }

        public void SetOnShowListener(IDialogInterfaceOnShowListener listener)
        {
            onShow = listener;
        }

        public void SetOnDismissListener(IDialogInterfaceOnDismissListener listener)
        {
            onDismiss = listener;
        }

        protected virtual void OnCreate(Bundle savedInstanceState)
        {
        }

        protected virtual void OnStart()
        {
        }

        protected virtual void OnStop()
        {
        }

        public virtual void Show()
        {
            if (IsShowing)
                return;
            if (!created)
            {
                created = true;
                OnCreate(null);
            }
            OnStart();
            IsShowing = true;
            Device.Show(Window);
            if (onShow != null)
                Looper.MainLooper.Post(() => onShow.OnShow(this));
        }

        public virtual void Dismiss()
        {
            if (!IsShowing)
                return;
            IsShowing = false;
            Device.Hide(Window);
            OnStop();
            if (onDismiss != null)
                Looper.MainLooper.Post(() => onDismiss.OnDismiss(this));
        }

        /// <summary>
        /// In this stub Cancel only dismisses, while Android's Dialog.cancel first sends the cancel
        /// message to any cancel listener. This stub offers no way to set a cancel listener.
        /// </summary>
        public void Cancel()
        {
            Dismiss();
        }

        public virtual void OnBackPressed()
        {
            if (cancelable)
                Cancel();
        }
    }

    public class AlertDialog : Dialog
    {
        internal readonly AlertController Alert;

        protected AlertDialog(Context context) : base(context)
        {
            Alert = new AlertController(this);
        }

        public ListView ListView
        {
            get { return Alert.ListView; }
        }

        public Button GetButton(int whichButton)
        {
            return Alert.GetButton(whichButton);
        }

        public override void SetTitle(string title)
        {
            Alert.Title = title;
        }

        public void SetMessage(string message)
        {
            Alert.SetMessage(message);
        }

        public void SetView(View view)
        {
            Alert.View = view;
        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            Alert.Install();
        }

        public class Builder : AlertBuilderBase<Builder, AlertDialog>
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

    public abstract class AlertBuilderBase<TBuilder, TDialog> : Java.Lang.Object
        where TBuilder : AlertBuilderBase<TBuilder, TDialog>
        where TDialog : Dialog
    {
        readonly AlertParams p;

        protected AlertBuilderBase(Context context)
        {
            p = new AlertParams(context);
        }

        public TBuilder SetTitle(int titleId)
        {
            p.Title = p.Context.GetString(titleId);
            return (TBuilder)this;
        }

        public TBuilder SetTitle(string title)
        {
            p.Title = title;
            return (TBuilder)this;
        }

        public TBuilder SetMessage(int messageId)
        {
            p.Message = p.Context.GetString(messageId);
            return (TBuilder)this;
        }

        public TBuilder SetMessage(string message)
        {
            p.Message = message;
            return (TBuilder)this;
        }

        public TBuilder SetPositiveButton(int textId, EventHandler<DialogClickEventArgs> handler)
        {
            p.Button(DialogButtonType.Positive, p.Context.GetString(textId), handler);
            return (TBuilder)this;
        }

        public TBuilder SetPositiveButton(string text, EventHandler<DialogClickEventArgs> handler)
        {
            p.Button(DialogButtonType.Positive, text, handler);
            return (TBuilder)this;
        }

        public TBuilder SetNegativeButton(int textId, EventHandler<DialogClickEventArgs> handler)
        {
            p.Button(DialogButtonType.Negative, p.Context.GetString(textId), handler);
            return (TBuilder)this;
        }

        public TBuilder SetNegativeButton(string text, EventHandler<DialogClickEventArgs> handler)
        {
            p.Button(DialogButtonType.Negative, text, handler);
            return (TBuilder)this;
        }

        public TBuilder SetNeutralButton(int textId, EventHandler<DialogClickEventArgs> handler)
        {
            p.Button(DialogButtonType.Neutral, p.Context.GetString(textId), handler);
            return (TBuilder)this;
        }

        public TBuilder SetNeutralButton(string text, EventHandler<DialogClickEventArgs> handler)
        {
            p.Button(DialogButtonType.Neutral, text, handler);
            return (TBuilder)this;
        }

        public TBuilder SetItems(string[] items, EventHandler<DialogClickEventArgs> handler)
        {
            p.Items(items, -1, false, handler);
            return (TBuilder)this;
        }

        public TBuilder SetSingleChoiceItems(string[] items, int checkedItem, EventHandler<DialogClickEventArgs> handler)
        {
            p.Items(items, checkedItem, true, handler);
            return (TBuilder)this;
        }

        public TBuilder SetView(View view)
        {
            p.View = view;
            return (TBuilder)this;
        }

        public TBuilder SetCancelable(bool cancelable)
        {
            p.Cancelable = cancelable;
            return (TBuilder)this;
        }

        private protected abstract TDialog NewDialog(Context context, out AlertController alert);

        public TDialog Create()
        {
            TDialog dialog = NewDialog(p.Context, out AlertController alert);
            p.Apply(dialog, alert);
            return dialog;
        }

        public TDialog Show()
        {
            TDialog dialog = Create();
            dialog.Show();
            return dialog;
        }
    }

    // An alert dialog with a spinning progress bar beside its message.
    public class ProgressDialog : AlertDialog
    {
        public ProgressDialog(Context context) : base(context)
        {
            Alert.View = new ProgressBar(context);
        }
    }

    // What an alert dialog shows: title, message, a view, a list of items and up to three buttons,
    // built into the dialog's window when it is first shown.
    internal sealed class AlertController
    {
        readonly Dialog dialog;
        readonly Dictionary<DialogButtonType, Tuple<string, EventHandler<DialogClickEventArgs>>> buttons = new Dictionary<DialogButtonType, Tuple<string, EventHandler<DialogClickEventArgs>>>();
        readonly Dictionary<DialogButtonType, Button> buttonViews = new Dictionary<DialogButtonType, Button>();
        TextView messageView;
        string message;

        internal AlertController(Dialog dialog)
        {
            this.dialog = dialog;
        }

        internal string Title { get; set; }
        internal View View { get; set; }
        internal string[] Items { get; set; }
        internal int CheckedItem { get; set; } = -1;
        internal bool SingleChoice { get; set; }
        internal EventHandler<DialogClickEventArgs> ItemsHandler { get; set; }
        internal ListView ListView { get; private set; }

        internal void SetMessage(string text)
        {
            message = text;
            if (messageView != null)
                messageView.Text = text;
        }

        internal void SetButton(DialogButtonType which, string text, EventHandler<DialogClickEventArgs> handler)
        {
            buttons[which] = Tuple.Create(text, handler);
        }

        internal Button GetButton(int which)
        {
            Button button;
            return buttonViews.TryGetValue((DialogButtonType)which, out button) ? button : null;
        }

        internal void Install()
        {
            Context context = dialog.Context;
            var panel = new LinearLayout(context) { Orientation = Orientation.Vertical };
            if (Title != null)
                panel.AddView(new TextView(context) { Id = global::Android.Resource.Id.Title, Text = Title });
            if (message != null)
            {
                messageView = new TextView(context) { Id = global::Android.Resource.Id.Message, Text = message };
                panel.AddView(messageView);
            }
            if (View != null)
                panel.AddView(View);
            if (Items != null)
            {
                ListView = new ListView(context, Items, SingleChoice, CheckedItem, which =>
                {
                    ItemsHandler?.Invoke(dialog, new DialogClickEventArgs(which));
                    if (!SingleChoice)
                        dialog.Dismiss();
                });
                panel.AddView(ListView);
            }
            if (buttons.Count > 0)
            {
                var bar = new LinearLayout(context) { Orientation = Orientation.Horizontal };
                foreach (DialogButtonType which in new[] { DialogButtonType.Neutral, DialogButtonType.Negative, DialogButtonType.Positive })
                {
                    Tuple<string, EventHandler<DialogClickEventArgs>> button;
                    if (!buttons.TryGetValue(which, out button))
                        continue;
                    var view = new Button(context) { Id = global::Android.Resource.Id.Button1 - 1 - (int)which, Text = button.Item1 };
                    // A button first calls its handler, then closes the dialog.
                    view.SetOnClickListener(new ClickListener(() =>
                    {
                        button.Item2?.Invoke(dialog, new DialogClickEventArgs((int)which));
                        dialog.Dismiss();
                    }));
                    buttonViews[which] = view;
                    bar.AddView(view);
                }
                panel.AddView(bar);
            }
            dialog.SetContentView(panel);
        }
    }

    // The builder's settings, applied to either alert dialog (the platform's or AppCompat's).
    internal sealed class AlertParams
    {
        internal AlertParams(Context context)
        {
            Context = context;
        }

        internal Context Context { get; }
        internal string Title { get; set; }
        internal string Message { get; set; }
        internal View View { get; set; }
        internal bool Cancelable { get; set; } = true;
        readonly List<Tuple<DialogButtonType, string, EventHandler<DialogClickEventArgs>>> buttons = new List<Tuple<DialogButtonType, string, EventHandler<DialogClickEventArgs>>>();
        string[] items;
        int checkedItem;
        bool singleChoice;
        EventHandler<DialogClickEventArgs> itemsHandler;

        internal void Button(DialogButtonType which, string text, EventHandler<DialogClickEventArgs> handler)
        {
            buttons.Add(Tuple.Create(which, text, handler));
        }

        internal void Items(string[] items, int checkedItem, bool singleChoice, EventHandler<DialogClickEventArgs> handler)
        {
            this.items = items;
            this.checkedItem = checkedItem;
            this.singleChoice = singleChoice;
            itemsHandler = handler;
        }

        internal void Apply(Dialog dialog, AlertController alert)
        {
            alert.Title = Title;
            if (Message != null)
                alert.SetMessage(Message);
            alert.View = View;
            foreach (var button in buttons)
                alert.SetButton(button.Item1, button.Item2, button.Item3);
            alert.Items = items;
            alert.CheckedItem = checkedItem;
            alert.SingleChoice = singleChoice;
            alert.ItemsHandler = itemsHandler;
            dialog.SetCancelable(Cancelable);
        }
    }

    internal sealed class ClickListener : Java.Lang.Object, View.IOnClickListener
    {
        readonly Action action;

        internal ClickListener(Action action)
        {
            this.action = action;
        }

        public void OnClick(View v)
        {
            action();
        }
    }
}
