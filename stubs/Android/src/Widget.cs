// Stand-in for Android.Widget (Mono.Android): text views and edit texts with their text, hint and watchers, buttons, check boxes, image views, layouts, spinners with their adapter and selection, list views, progress bars and toasts.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Runtime;
using Android.Stub;
using Android.Text;
using Android.Util;
using Android.Views;
using Android.Views.InputMethods;

namespace Android.Widget
{
    public enum Orientation
    {
        Horizontal = 0,
        Vertical = 1
    }

    public class TextView : View
    {
        readonly List<ITextWatcher> watchers = new List<ITextWatcher>();
        readonly Drawable[] compoundDrawables = new Drawable[4];
        SpannableStringBuilder content = new SpannableStringBuilder();
        IOnEditorActionListener editorListener;

        public TextView(Context context) : base(context)
        {
        }

        public TextView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            if (attrs == null)
                return;
            content = new SpannableStringBuilder(Attributes.Text(context, attrs.GetAttributeValue(AndroidNamespace, "text")) ?? "");
            Hint = Attributes.Text(context, attrs.GetAttributeValue(AndroidNamespace, "hint"));
            string[] sides = { "drawableLeft", "drawableTop", "drawableRight", "drawableBottom" };
            for (int i = 0; i < 4; i++)
            {
                int id = ResourceTable.Id(attrs.GetAttributeValue(AndroidNamespace, sides[i]) ?? (i == 0 ? attrs.GetAttributeValue(AndroidNamespace, "drawableStart") : null));
                if (id != 0)
                    compoundDrawables[i] = new Drawable { ResourceId = id };
            }
        }

        public TextView(Context context, IAttributeSet attrs, int defStyleAttr) : this(context, attrs)
        {
        }

        protected TextView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        // Setting the text tells the watchers, before and after, as typing does.
        public string Text
        {
            get { return content.ToString(); }
            set
            {
                string old = content.ToString();
                var next = new SpannableStringBuilder(value ?? "");
                foreach (ITextWatcher watcher in watchers.ToList())
                    watcher.BeforeTextChanged(new Java.Lang.String(old), 0, old.Length, next.Length());
                content = next;
                foreach (ITextWatcher watcher in watchers.ToList())
                    watcher.OnTextChanged(next, 0, old.Length, next.Length());
                foreach (ITextWatcher watcher in watchers.ToList())
                    watcher.AfterTextChanged(next);
            }
        }

        public Java.Lang.ICharSequence TextFormatted
        {
            get { return content; }
            set { Text = value?.ToString(); }
        }

        public IEditable EditableText
        {
            get { return content; }
        }

        public void Append(string text)
        {
            Text += text;
        }

        public string Hint { get; set; }
        public GravityFlags Gravity { get; set; }
        public InputTypes InputType { get; set; }
        /// <summary>
        /// The color is dropped and cannot be read back; Android draws the text in it.
        /// </summary>
        public void SetTextColor(Color color)
        {
        }

        public Drawable[] GetCompoundDrawables()
        {
            return compoundDrawables.ToArray();
        }

        public void AddTextChangedListener(ITextWatcher watcher)
        {
            watchers.Add(watcher);
        }

        public void RemoveTextChangedListener(ITextWatcher watcher)
        {
            watchers.Remove(watcher);
        }

        public void SetOnEditorActionListener(IOnEditorActionListener listener)
        {
            editorListener = listener;
        }

        // The soft keyboard's action key (Done, Next, ...): the editor action listener gets it.
        public void OnEditorAction(ImeAction actionCode)
        {
            // With no listener the action does nothing here; Android's TextView then handles it
            // itself, moving focus on Next and closing the soft keyboard on Done.
            editorListener?.OnEditorAction(this, actionCode, null);
        }

        public interface IOnEditorActionListener
        {
            bool OnEditorAction(TextView v, ImeAction actionId, KeyEvent e);
        }
    }

    public class EditText : TextView
    {
        public EditText(Context context) : base(context)
        {
        }

        public EditText(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public EditText(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs)
        {
        }

        protected EditText(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        /// <summary>
        /// Only the range is checked and no cursor is kept, unlike Android, which moves the cursor
        /// to index; a bad index throws IndexOutOfRangeException here, where Android throws
        /// Java.Lang.IndexOutOfBoundsException.
        /// </summary>
        public void SetSelection(int index)
        {
            if (index < 0 || index > Text.Length)
                throw new IndexOutOfRangeException("setSelection " + index + " out of range");
        }
    }

    public class Button : TextView
    {
        public Button(Context context) : base(context)
        {
        }

        public Button(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public Button(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs)
        {
        }

        protected Button(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }
    }

    // A check box, or any two-state button: a click toggles it before the click listener hears of it.
    public class CompoundButton : Button
    {
        public CompoundButton(Context context) : base(context)
        {
            Clickable = true;
        }

        public CompoundButton(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Clickable = true;
            Checked = attrs?.GetAttributeValue(AndroidNamespace, "checked") == "true";
        }

        public bool Checked { get; set; }

        /// <summary>
        /// Returns true even when no click listener is set; Android's CompoundButton returns what
        /// View.PerformClick gives, which is false when there is no listener.
        /// </summary>
        public override bool PerformClick()
        {
            Checked = !Checked;
            base.PerformClick();
            return true;
        }
    }

    public class CheckBox : CompoundButton
    {
        public CheckBox(Context context) : base(context)
        {
        }

        public CheckBox(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }
    }

    public class ImageView : View
    {
        public ImageView(Context context) : base(context)
        {
        }

        public ImageView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            string src = attrs?.GetAttributeValue(AndroidNamespace, "src");
            int id = ResourceTable.Id(src);
            if (id != 0)
                SetImageResource(id);
            else if (src != null && src.StartsWith("@android:drawable/"))
                Drawable = new Drawable(); // the platform's own art, which has no id here
        }

        public ImageView(Context context, IAttributeSet attrs, int defStyleAttr) : this(context, attrs)
        {
        }

        protected ImageView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public Drawable Drawable { get; private set; }

        public void SetImageResource(int resId)
        {
            Drawable = resId == 0 ? null : new Drawable { ResourceId = resId };
        }

        public void SetImageDrawable(Drawable drawable)
        {
            Drawable = drawable;
        }

        public void SetImageBitmap(Bitmap bm)
        {
            Drawable = bm == null ? null : new BitmapDrawable(Context.Resources, bm);
        }
    }

    public class ImageButton : ImageView
    {
        public ImageButton(Context context) : base(context)
        {
        }

        public ImageButton(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }
    }

    public class ProgressBar : View
    {
        public ProgressBar(Context context) : base(context)
        {
        }

        public ProgressBar(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }
    }

    public class FrameLayout : ViewGroup
    {
        public FrameLayout(Context context) : base(context)
        {
        }

        public FrameLayout(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public FrameLayout(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs)
        {
        }

        protected FrameLayout(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public new class LayoutParams : MarginLayoutParams
        {
            public LayoutParams(int width, int height) : base(width, height)
            {
            }

            public GravityFlags Gravity { get; set; }
        }
    }

    public class LinearLayout : ViewGroup
    {
        public LinearLayout(Context context) : base(context)
        {
        }

        public LinearLayout(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Orientation = attrs?.GetAttributeValue(AndroidNamespace, "orientation") == "vertical" ? Orientation.Vertical : Orientation.Horizontal;
        }

        public Orientation Orientation { get; set; }
    }

    public interface ISpinnerAdapter
    {
        int Count { get; }
        Java.Lang.Object GetItem(int position);
        long GetItemId(int position);
        View GetView(int position, View convertView, ViewGroup parent);
        View GetDropDownView(int position, View convertView, ViewGroup parent);
    }

    // A list of items shown through a text view layout (the framework's simple_spinner_item and its kin).
    public class ArrayAdapter : Java.Lang.Object, ISpinnerAdapter
    {
        readonly Context context;
        readonly int resource;
        readonly IList objects;
        int dropDownResource;

        public ArrayAdapter(Context context, int textViewResourceId, IList objects)
        {
            this.context = context;
            resource = dropDownResource = textViewResourceId;
            this.objects = objects;
        }

        public int Count
        {
            get { return objects.Count; }
        }

        public void SetDropDownViewResource(int resource)
        {
            dropDownResource = resource;
        }

        public Java.Lang.Object GetItem(int position)
        {
            object item = objects[position];
            return item as Java.Lang.Object ?? new Java.Lang.String(item?.ToString());
        }

        public long GetItemId(int position)
        {
            return position;
        }

        /// <summary>
        /// convertView is ignored, here and in GetDropDownView, and a new view is inflated on every
        /// call; Android's ArrayAdapter fills convertView when one is passed in.
        /// </summary>
        public View GetView(int position, View convertView, ViewGroup parent)
        {
            return Bind(resource, position);
        }

        public View GetDropDownView(int position, View convertView, ViewGroup parent)
        {
            return Bind(dropDownResource, position);
        }

        View Bind(int layout, int position)
        {
            View view = LayoutInflater.From(context).Inflate(layout, null, false);
            var text = view as TextView ?? view.FindViewById<TextView>(global::Android.Resource.Id.Text1);
            text.Text = objects[position]?.ToString();
            return view;
        }
    }

    public abstract class AdapterView : ViewGroup
    {
        protected AdapterView(Context context) : base(context)
        {
        }

        protected AdapterView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public IOnItemSelectedListener OnItemSelectedListener { get; set; }

        public interface IOnItemSelectedListener
        {
            void OnItemSelected(AdapterView parent, View view, int position, long id);
            void OnNothingSelected(AdapterView parent);
        }
    }

    // The selected item shows as the spinner's child; a selection is reported to the listener at the next layout,
    // or at once by SetSelection(position, animate). A click opens the list of items over the screen.
    public class Spinner : AdapterView
    {
        ISpinnerAdapter adapter;
        int next = -1;
        int reported = -1;
        bool layoutPending;
        Window dropDown;

        public Spinner(Context context) : base(context)
        {
            Clickable = true;
        }

        public Spinner(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Clickable = true;
        }

        public int SelectedItemPosition { get; private set; } = -1;

        public ISpinnerAdapter Adapter
        {
            get { return adapter; }
            set
            {
                adapter = value;
                reported = -1;
                next = adapter != null && adapter.Count > 0 ? 0 : -1;
                RequestSelectionLayout();
            }
        }

        public void SetSelection(int position)
        {
            next = position;
            RequestSelectionLayout();
        }

        public void SetSelection(int position, bool animate)
        {
            next = position;
            Layout();
        }

        void RequestSelectionLayout()
        {
            if (layoutPending)
                return;
            layoutPending = true;
            Looper.MainLooper.Post(() =>
            {
                layoutPending = false;
                Layout();
            });
        }

        void Layout()
        {
            SelectedItemPosition = adapter == null || next < 0 || next >= adapter.Count ? -1 : next;
            RemoveAllViews();
            if (SelectedItemPosition >= 0)
                AddView(adapter.GetView(SelectedItemPosition, null, this));
            if (SelectedItemPosition == reported)
                return;
            reported = SelectedItemPosition;
            if (SelectedItemPosition >= 0)
                OnItemSelectedListener?.OnItemSelected(this, GetChildAt(0), SelectedItemPosition, adapter.GetItemId(SelectedItemPosition));
            else
                OnItemSelectedListener?.OnNothingSelected(this);
        }

        public override bool PerformClick()
        {
            if (adapter == null || dropDown != null)
                return false;
            var list = new LinearLayout(Context) { Orientation = Orientation.Vertical };
            dropDown = Window.Of(list);
            dropDown.Back = CloseDropDown;
            for (int i = 0; i < adapter.Count; i++)
            {
                int position = i;
                View item = adapter.GetDropDownView(i, null, list);
                item.SetOnClickListener(new ClickListener(() =>
                {
                    CloseDropDown();
                    SetSelection(position);
                }));
                list.AddView(item);
            }
            Device.Show(dropDown);
            return true;
        }

        void CloseDropDown()
        {
            Device.Hide(dropDown);
            dropDown = null;
        }
    }

    // The list of an alert dialog's items, with the checked one when it is a single-choice list.
    public class ListView : AdapterView
    {
        internal ListView(Context context, string[] items, bool singleChoice, int checkedItem, Action<int> clicked) : base(context)
        {
            Id = global::Android.Resource.Id.List;
            CheckedItemPosition = singleChoice ? checkedItem : -1;
            for (int i = 0; i < items.Length; i++)
            {
                int position = i;
                var item = singleChoice ? new CheckBox(Context) { Checked = i == checkedItem } : new TextView(Context);
                item.Id = global::Android.Resource.Id.Text1;
                item.Text = items[i];
                item.SetOnClickListener(new ClickListener(() =>
                {
                    if (singleChoice)
                    {
                        CheckedItemPosition = position;
                        for (int c = 0; c < ChildCount; c++)
                            ((CheckBox)GetChildAt(c)).Checked = c == position;
                    }
                    clicked(position);
                }));
                AddView(item);
            }
        }

        public int CheckedItemPosition { get; private set; }
    }

    public enum ToastLength
    {
        Short = 0
    }

    public class Toast : Java.Lang.Object
    {
        readonly string text;

        Toast(string text)
        {
            this.text = text;
        }

        /// <summary>
        /// The context and the duration are ignored; on Android the duration sets how long the
        /// toast stays on screen.
        /// </summary>
        public static Toast MakeText(Context context, string text, ToastLength duration)
        {
            return new Toast(text);
        }

        public void Show()
        {
            Device.ShowToast(text);
        }
    }

    /// <summary>The platform's popup menu: the same as AppCompat's here.</summary>
    public class PopupMenu : AndroidX.AppCompat.Widget.PopupMenu
    {
        public PopupMenu(Context context, View anchor) : base(context, anchor)
        {
        }
    }
}
