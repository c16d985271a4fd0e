using Android.Content;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.App;
using MelriVik.Omni.Domain.DataModel.Base.Utils;
using Presentation.Models;
using ViewUtils = Presentation.Utils.Utils.ViewUtils;

namespace Presentation.Dialogs
{
    /// <summary>
    /// Showing the journal line dialog and taking its quantity.
    /// </summary>
    public partial class JournalLineDialog
    {
        public AlertDialog Show(Context context)
        {
            this.context = context;
            lookupModel = new LookupModel(context);

            var builder = new AlertDialog.Builder(context);
            View view = ViewUtils.Inflate(LayoutInflater.From(context), Resource.Layout.view_dialog_order_line, null, true);

            TextView dialogTitle = view.FindViewById<TextView>(Resource.Id.orderLineDialogCaption);
            TextView itemDescription = view.FindViewById<TextView>(Resource.Id.orderLineDialogItemDescription);
            TextView itemNumber = view.FindViewById<TextView>(Resource.Id.orderLineDialogItemNo);
            TextView variantText = view.FindViewById<TextView>(Resource.Id.orderLineDialogVariant);
            TextView barcodeText = view.FindViewById<TextView>(Resource.Id.orderLineDialogBarcode);
            TextView serialNumber = view.FindViewById<TextView>(Resource.Id.orderLineDialogSerialNumber);
            TextView lotNumber = view.FindViewById<TextView>(Resource.Id.orderLineDialogLotNumber);
            TextView expiryDate = view.FindViewById<TextView>(Resource.Id.orderLineDialogExpiryDate);
            itemUom = view.FindViewById<TextView>(Resource.Id.orderLineDialogItemUom);
            extraInfo = view.FindViewById<TextView>(Resource.Id.orderLineDialogExtraInfo);
            extraInfoProgress = view.FindViewById(Resource.Id.orderLineDialogExtraInfoProgress);
            extraInfo.Visibility = ViewStates.Gone;
            extraInfoProgress.Visibility = ViewStates.Gone;

            // The unit picker is offered only when the item has more than one unit to choose from.
            View uomPicker = view.FindViewById(Resource.Id.orderLineDialogUomPicker);
            if (item.ItemUOMs == null || item.ItemUOMs.Count < 2)
                uomPicker.Visibility = ViewStates.Gone;
            else
                uomPicker.SetOnClickListener(this);

            qtyEditText = view.FindViewById<EditText>(Resource.Id.orderLineDialogQty);
            qtyEditText.Hint = defaultValue.ToString();
            qtyEditText.AddTextChangedListener(this);
            qtyEditText.SetOnEditorActionListener(this);
            qtyEditText.SetOnKeyListener(this);

            dialogTitle.Text = context.Resources.GetString(journalLineMode == JournalLineMode.Edit ? Resource.String.orderLineEditDialogTitle : Resource.String.orderLineInputDialogTitle);
            itemDescription.Text = item.Description;
            itemNumber.Text = string.Format(context.Resources.GetString(Resource.String.v_itemNo), item.Id);
            UpdateUom();

            if (item.Variant == null)
                variantText.Visibility = ViewStates.Gone;
            else
                variantText.Text = item.Variant.ToString();

            if (item.Barcode == null)
                barcodeText.Visibility = ViewStates.Gone;
            else
                barcodeText.Text = string.Format(context.Resources.GetString(Resource.String.v_Barcode), item.Barcode.Id);

            if (string.IsNullOrEmpty(gs1BarcodeResult?.SerialNumber))
                serialNumber.Visibility = ViewStates.Gone;
            else
                serialNumber.Text = string.Format(context.Resources.GetString(Resource.String.v_serialNumber), gs1BarcodeResult.SerialNumber);

            if (string.IsNullOrEmpty(gs1BarcodeResult?.LotNumber))
                lotNumber.Visibility = ViewStates.Gone;
            else
                lotNumber.Text = string.Format(context.Resources.GetString(Resource.String.v_lotNumber), gs1BarcodeResult.LotNumber);

            if (gs1BarcodeResult != null && gs1BarcodeResult.ExpirationDate.HasValue)
                expiryDate.Text = string.Format(context.Resources.GetString(Resource.String.v_expirationDate), gs1BarcodeResult.ExpirationDate.Value.ToString("d"));
            else
                expiryDate.Visibility = ViewStates.Gone;

            builder.SetView(view);
            // OnShow replaces the OK click listener, so a quantity that is not a number keeps the
            // dialog open.
            builder.SetPositiveButton(Resource.String.ok, (sender, args) => { });
            builder.SetNegativeButton(Resource.String.cancel, (sender, args) => { });
            dialog = builder.Create();
            dialog.SetOnShowListener(this);
            dialog.SetOnDismissListener(this);
            dialog.Window.SetSoftInputMode(SoftInput.StateVisible);
            dialog.Show();

            return dialog;
        }

        /// <summary>
        /// An empty box submits the default value; a value that is not a number keeps the dialog
        /// open with a message.
        /// </summary>
        private void OkButtonClicked()
        {
            if (string.IsNullOrEmpty(qtyEditText.Text))
            {
                qtyEditText.Text = defaultValue.ToString();
            }
            if (DecimalUtils.IsNumeric(qtyEditText.Text))
            {
                qtyEditText.RemoveTextChangedListener(this);
                onOkClicked(journalLineId, item, DecimalUtils.ParseDecimal(qtyEditText.Text), uom, gs1BarcodeResult);
                dialog.Dismiss();
            }
            else
            {
                var builder = new AlertDialog.Builder(context);
                builder.SetMessage(Resource.String.v_qtyIsntNumber);
                builder.SetPositiveButton(Resource.String.ok, (sender, args) => { });
                builder.Show();
            }
        }
    }
}
