/*
 * Asks the user to confirm opening an ASN document. The title shows the document id, and the body
 * shows the vendor name and estimated arrival. Pressing Yes runs a parameterless callback. Show
 * builds the dialog, and OnShow replaces the Yes button's handler so that OnClick runs the
 * callback and then dismisses. Cancel closes the dialog without calling back.
 */
using System;
using Android.Content;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using AndroidX.AppCompat.App;
using Presentation.Utils;
using Presentation.Utils.Utils;
using String = Java.Lang.String;

namespace Presentation.Dialogs
{
  public class OpenAsnDocumentDialog : Java.Lang.Object, Android.Content.IDialogInterfaceOnShowListener, Android.Views.View.IOnClickListener
  {
    private readonly MelriVik.Omni.Domain.DataModel.Inventory.AsnDocuments.AsnDocument document;
    private readonly Action onOkClicked;
    private AlertDialog dialog;

    public OpenAsnDocumentDialog(MelriVik.Omni.Domain.DataModel.Inventory.AsnDocuments.AsnDocument document, Action onOkClicked)
    {
      this.document = document;
      this.onOkClicked = onOkClicked;
    }

    public void Show(Context context)
    {
      var builder = new AlertDialog.Builder(context);

      View view = ViewUtils.Inflate(LayoutInflater.From(context), Resource.Layout.view_dialog_open_asn_doc, null, true);

      TextView vendorNameText = view.FindViewById<TextView>(Resource.Id.openAsnDocDialogVendorName);
      TextView etaText = view.FindViewById<TextView>(Resource.Id.openAsnDocDialogEta);
      vendorNameText.Text = string.Format(context.GetString(Resource.String.v_openAsnDocVendorLabel), document.VendorName);
      // The "D" pattern formats the arrival date in the current culture's long date format.
      etaText.Text = string.Format(context.GetString(Resource.String.v_openAsnDocEstimatedArrivalLabel), document.EstimatedArrivalDate.ToString("D"));

      builder.SetTitle(document.Id);
      builder.SetView(view);

      // The empty handler only creates the Yes button; OnShow attaches its real behaviour.
      builder.SetPositiveButton(Resource.String.yes, (sender, args) => { });
      builder.SetNegativeButton(Resource.String.cancel, (sender, args) => { });

      dialog = builder.Create();
      dialog.SetOnShowListener(this);
      dialog.GetButton((int)DialogButtonType.Positive);

      dialog.Window.SetSoftInputMode(SoftInput.StateVisible);
      dialog.Show();
    }

    public void OnShow(IDialogInterface dialogInterface)
    {
      // With the listener replaced after show, pressing Yes closes the dialog only through the
      // Dismiss in OnClick.
      dialog.GetButton((int)DialogButtonType.Positive).SetOnClickListener(this);
    }

    public void OnClick(View v)
    {
      // The callback runs before the dialog is dismissed.
      onOkClicked();
      dialog.Dismiss();
    }
  }
}
