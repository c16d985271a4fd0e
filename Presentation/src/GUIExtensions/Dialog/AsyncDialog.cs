/*
 * Wraps AlertDialog.Builder so a dialog's answer can be awaited. The setters pass their values to
 * the builder and return this for chaining. Each button's handler completes one
 * TaskCompletionSource with the button's result, and Show returns that source's task.
 * RunContinuationsAsynchronously makes the awaiting code resume after the click handler has
 * returned rather than inside it. Because the dialog is not cancelable, a dialog given no buttons
 * has a task that never completes.
 */
using System.Threading.Tasks;
using Android.Content;
using Android.Views;
using AlertDialog = Android.App.AlertDialog;

namespace MelriVik.Omni.GUIExtensions.Android.Dialog
{
    /// <summary>
    /// An alert dialog whose Show can be awaited: the task ends with the button the user pressed,
    /// after the click has been handled. The dialog cannot be cancelled, so it always ends with
    /// one of its buttons.
    /// </summary>
    public class AsyncDialog
    {
        public enum PosDialogResult
        {
            Positive,
            Negative,
            Neutral
        }

        private readonly AlertDialog.Builder builder;
        /// <summary>
        /// TrySetResult keeps only the first answer; calling Show again returns this same, already
        /// finished task.
        /// </summary>
        private readonly TaskCompletionSource<PosDialogResult> result = new TaskCompletionSource<PosDialogResult>(TaskCreationOptions.RunContinuationsAsynchronously);

        public AsyncDialog(Context context)
        {
            builder = new AlertDialog.Builder(context);
            builder.SetCancelable(false);
        }

        public AsyncDialog SetTitle(int titleId)
        {
            builder.SetTitle(titleId);
            return this;
        }

        public AsyncDialog SetMessage(int messageId)
        {
            builder.SetMessage(messageId);
            return this;
        }

        public AsyncDialog SetMessage(string message)
        {
            builder.SetMessage(message);
            return this;
        }

        /// <summary>
        /// Protected so subclasses such as EditTextDialog can put their own view into the dialog.
        /// </summary>
        protected void SetView(View view)
        {
            builder.SetView(view);
        }

        public AsyncDialog SetPositiveButton(int textId)
        {
            builder.SetPositiveButton(textId, (sender, args) => result.TrySetResult(PosDialogResult.Positive));
            return this;
        }

        public AsyncDialog SetNegativeButton(int textId)
        {
            builder.SetNegativeButton(textId, (sender, args) => result.TrySetResult(PosDialogResult.Negative));
            return this;
        }

        public AsyncDialog SetNeutralButton(int textId)
        {
            builder.SetNeutralButton(textId, (sender, args) => result.TrySetResult(PosDialogResult.Neutral));
            return this;
        }

        public Task<PosDialogResult> Show()
        {
            builder.Show();
            return result.Task;
        }
    }
}
