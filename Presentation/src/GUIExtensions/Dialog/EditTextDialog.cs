using Android.Content;

namespace MelriVik.Omni.GUIExtensions.Android.Dialog
{
    /// <summary>
    /// An AsyncDialog that asks for one line of text; the caller reads it from EditText after Show.
    /// </summary>
    public class EditTextDialog : AsyncDialog
    {
        public EditTextDialog(Context context) : base(context)
        {
            EditText = new global::Android.Widget.EditText(context);
            SetView(EditText);
        }

        public global::Android.Widget.EditText EditText { get; }
    }
}
