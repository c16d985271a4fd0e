using Android.Content;
using MelriVik.Omni.GUIExtensions.Android.Dialog;

namespace Presentation.Dialogs
{
    /// <summary>
    /// The app's busy dialog. IsDismissed turns true once it is dismissed, so background work can
    /// tell when to stop updating it.
    /// </summary>
    public class InventoryProgressDialog : ProgressDialog
    {
        public InventoryProgressDialog(Context context) : base(context)
        {
        }

        public bool IsDismissed { get; private set; }

        public override void Dismiss()
        {
            IsDismissed = true;
            base.Dismiss();
        }
    }
}
