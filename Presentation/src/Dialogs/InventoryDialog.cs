using Android.Content;
using MelriVik.Omni.GUIExtensions.Android.Dialog;

namespace Presentation.Dialogs
{
    /// <summary>
    /// The app's question and message dialog: an AsyncDialog whose Show is awaited for the answer.
    /// </summary>
    public class InventoryDialog : AsyncDialog
    {
        public InventoryDialog(Context context) : base(context)
        {
        }
    }
}
