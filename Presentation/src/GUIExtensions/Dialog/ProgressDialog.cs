using Android.Content;

namespace MelriVik.Omni.GUIExtensions.Android.Dialog
{
    /// <summary>
    /// The platform's spinning progress dialog, with a message that can be given as a string id.
    /// </summary>
    public class ProgressDialog : global::Android.App.ProgressDialog
    {
        public ProgressDialog(Context context) : base(context)
        {
        }

        public void SetMessage(int messageId)
        {
            SetMessage(Context.GetString(messageId));
        }
    }
}
