/*
 * Prompts for a document number in a small dialog with a caller-chosen caption and passes the
 * typed text to an Action<string>. Show builds and displays the dialog, and OnShow then rewires
 * the OK button. OK, the Enter key and the keyboard Done action all call OnClick. OnClick hands
 * over the raw text, even when empty, and dismisses the dialog.
 */
using System;
using Android.Content;
using Android.Text;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using AndroidX.AppCompat.App;
using Presentation.Utils;
using Presentation.Utils.Utils;

namespace Presentation.Dialogs
{
  public class DocumentSearchDialog : Java.Lang.Object, IDialogInterfaceOnShowListener, View.IOnClickListener, TextView.IOnEditorActionListener, View.IOnKeyListener
  {

    private readonly Action<string> onOkClicked;
    private AlertDialog dialog;
    EditText documentNumber;

    public DocumentSearchDialog(Action<string> onOkClicked)
    {
      this.onOkClicked = onOkClicked;
    }

    public void Show(Context context, string caption)
    {
      var builder = new AlertDialog.Builder(context);

      View view = ViewUtils.Inflate(LayoutInflater.From(context), Resource.Layout.view_document_search, null, true);
      documentNumber = view.FindViewById<EditText>(Resource.Id.docSearchDocumentNumber);
      documentNumber.SetOnEditorActionListener(this);
      documentNumber.SetOnKeyListener(this);
      builder.SetTitle(caption);
      builder.SetView(view);

      builder.SetPositiveButton(Resource.String.ok, (sender, args) => { });
      builder.SetNegativeButton(Resource.String.cancel, (sender, args) => { });

      dialog = builder.Create();
      dialog.SetOnShowListener(this);
      // The empty button handlers only create the buttons; the real OK behaviour is attached in
      // OnShow.
      dialog.GetButton((int)DialogButtonType.Positive);

      dialog.Window.SetSoftInputMode(SoftInput.StateVisible);
      dialog.Show();
    }

    public void OnShow(IDialogInterface dialogInterface)
    {
      // Done after show because the button exists only then. This replaces the auto-dismissing
      // handler set in Show.
      dialog.GetButton((int)DialogButtonType.Positive).SetOnClickListener(this);
      documentNumber.RequestFocus();
    }

    /// <summary>
    /// Only the key-up of Enter counts as OK. Returning true consumes that event.
    /// </summary>
    public bool OnKey(View v, Keycode keyCode, KeyEvent e)
    {
      if (e.Action == KeyEventActions.Up)
      {
        // 66 for default scanners, 160 for some Zebra scanners
        if (keyCode == Keycode.Enter || keyCode == Keycode.NumpadEnter)
        {
          OnClick(v);
          return true;
        }
      }
      return false;
    }

    public bool OnEditorAction(TextView v, ImeAction actionId, KeyEvent e)
    {
      if (actionId == ImeAction.Done)
      {
        OnClick(v);
      }
      return false;
    }

    /// <summary>
    /// There is no validation: empty or whitespace text reaches the callback unchanged. The
    /// callback runs before the dialog closes.
    /// </summary>
    public void OnClick(View v)
    {
      onOkClicked(documentNumber.Text);
      dialog.Dismiss();
    }
  }
}
