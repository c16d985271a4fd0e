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
            DocumentLineDialog.ShowItem(context, view, item, gs1BarcodeResult);
            UpdateUom();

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
