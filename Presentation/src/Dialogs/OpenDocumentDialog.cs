/*
 * Shows a document's details in an alert dialog and runs a callback when the user presses Open.
 * Show builds the view, hides rows whose data is missing, creates the dialog and registers this
 * object as its show listener. OnShow then replaces the Open button's click handling with OnClick,
 * which runs the callback and dismisses the dialog itself. Show must run before either listener
 * method, since both use the dialog field it assigns.
 */
using AndroidX.AppCompat.App;
using Android.OS;
using Android.Views;
using Presentation.Utils.Utils;
using System;
using Android.Content;
using Android.Widget;
using MelriVik.Omni.Domain.DataModel.Inventory.Documents;

namespace Presentation.Dialogs
{
    public class OpenDocumentDialog : Java.Lang.Object,
        IDialogInterfaceOnShowListener, View.IOnClickListener
    {
        Document document;

        readonly Action onOkClicked;
        /// <summary>
        /// Assigned in Show and used by OnShow and OnClick, so one instance tracks only the last
        /// dialog it showed.
        /// </summary>
        AlertDialog dialog;

        public OpenDocumentDialog(Document document, Action onOkClicked)
        {
            this.document = document;
            this.onOkClicked = onOkClicked;
        }

        public void Show(Context context)
        {
            var dialogBuilder = new AlertDialog.Builder(context);

            var view = ViewUtils.Inflate(LayoutInflater.From(context), Resource.Layout.view_dialog_open_document, null, true);

            var documentNumber = view.FindViewById<TextView>(Resource.Id.txtDocumentNumber);
            var description = view.FindViewById<TextView>(Resource.Id.txtDescription);
            var transactionType = view.FindViewById<TextView>(Resource.Id.txtTransactionType);
            var totalQty = view.FindViewById<TextView>(Resource.Id.txtTotalQty);
            var qtyLeft = view.FindViewById<TextView>(Resource.Id.txtQtyLeft);
            var member = view.FindViewById<TextView>(Resource.Id.txtMember);
            var memberName = view.FindViewById<TextView>(Resource.Id.txtMemberName);
            var expDate = view.FindViewById<TextView>(Resource.Id.txtExpDate);

            // Null and empty both hide the number row; the description below follows the same
            // rule.
            if (string.IsNullOrEmpty(document.DocumentNumber))
            {
                documentNumber.Visibility = ViewStates.Gone;
            }
            else
            {
                documentNumber.Visibility = ViewStates.Visible;
                documentNumber.Text = string.Format(context.GetString(Resource.String.opendocument_docno), document.DocumentNumber);
            }

            if (string.IsNullOrEmpty(document.Description))
            {
                description.Visibility = ViewStates.Gone;
            }
            else
            {
                description.Visibility = ViewStates.Visible;
                description.Text = document.Description;
            }
            
            totalQty.Text = string.Format(context.GetString(Resource.String.opendocument_total_quantity), document.TotalQty);
            qtyLeft.Text = string.Format(context.GetString(Resource.String.opendocument_qty_left), document.QtyLeft);

            // Only an exactly empty member hides the row. Any other value, including null, leaves
            // the row visible with the formatted text.
            if (document.DocumentMember == string.Empty)
                member.Visibility = ViewStates.Gone;
            else
            {
                member.Text = string.Format(context.GetString(Resource.String.opendocument_member), document.DocumentMember);
            }

            if (document.DocumentMemberName == string.Empty)
                memberName.Visibility = ViewStates.Gone;
            else
            {
                memberName.Text = string.Format(context.GetString(Resource.String.opendocument_member_name), document.DocumentMemberName);
            }

            // Received is the fallback: a transaction type that does not parse as an integer
            // leaves it unchanged.
            var type = TransactionType.Received;
            if (int.TryParse(document.TransactionType, out int amountValue))
            {
                type = (TransactionType) amountValue;
            }

            // An integer matching none of the three handled types leaves the layout's default text
            // in place.
            if (type == TransactionType.Received)
                transactionType.Text = string.Format(context.GetString(Resource.String.opendocument_type), context.GetString(Resource.String.received_type));
            else if (type == TransactionType.Putaway)
                transactionType.Text = string.Format(context.GetString(Resource.String.opendocument_type), context.GetString(Resource.String.putaway_type));
            else if (type == TransactionType.Issued)
                transactionType.Text = string.Format(context.GetString(Resource.String.opendocument_type), context.GetString(Resource.String.issued_type));

            if (document.ExpectedDate.HasValue)
            {
                if (document.IsReceivePO && document.DocumentNumber == document.Id)   // for received POs block expected date to avoid confusion with bins dates
                {
                    expDate.Visibility = ViewStates.Gone;
                }
                else
                {
                    // The D pattern prints the long date in the current culture.
                    expDate.Text = string.Format(context.GetString(Resource.String.opendocument_expected_date), document.ExpectedDate.Value.ToString("D"));
                }
            }
            else
            {
                expDate.Visibility = ViewStates.Gone;
            }
            
            dialogBuilder.SetTitle(document.Id);
            dialogBuilder.SetView(view);

            // The empty handlers still make the dialog create both buttons. The Open button's real
            // behaviour is attached in OnShow.
            dialogBuilder.SetPositiveButton(Resource.String.open, (sender, args) => { });
            dialogBuilder.SetNegativeButton(Resource.String.cancel, (sender, args) => { });

            dialog = dialogBuilder.Create();
            // AlertDialog buttons exist only once the dialog is shown, so the Open button is wired
            // in OnShow rather than here.
            dialog.SetOnShowListener(this);

            var okButton = dialog.GetButton((int)DialogButtonType.Positive);
            // Asks for the soft keyboard to be shown when the dialog window gets focus.
            dialog.Window.SetSoftInputMode(SoftInput.StateVisible);

            dialog.Show();
        }

        public void OnShow(IDialogInterface dialogInterface)
        {
            var okButton = dialog.GetButton((int)DialogButtonType.Positive);

            // Replacing the button's listener bypasses AlertDialog's automatic dismiss, so
            // pressing Open closes the dialog only through OnClick below.
            okButton.SetOnClickListener(this);
        }

        public void OnClick(View v)
        {
            // The callback runs before Dismiss, so it sees the dialog still open; if the callback
            // throws, the dialog stays open.
            onOkClicked();
            dialog.Dismiss();
        }
    }
}
