/*
 * Shows a modal quantity prompt for one inventory item on a document, either for a new line or for
 * editing an existing one, and hands the entered quantity back through the OnOkClicked delegate.
 * Show builds the view, fills the item rows through the shared ShowItem helper and displays the
 * dialog. OnShow then takes over the positive button so that bad input does not close the dialog.
 * The OK button, the hardware Enter key, the keyboard Done action and SelectCurrentOrDefaultValue
 * all lead to OnClick. OnClick falls back to the default quantity when the field is empty and
 * fires the callback only for numeric text. AfterTextChanged clears entries that are too long or
 * too large.
 */
using System;
using Android.Content;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Text;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using AndroidX.AppCompat.App;
using MelriVik.Omni.Domain.DataModel.Base.Retail;
using MelriVik.Omni.Domain.DataModel.Base.Utils;
using MelriVik.Omni.Domain.DataModel.Inventory.Barcode;
using MelriVik.Omni.Domain.DataModel.Inventory.Documents;
using MelriVik.Omni.Domain.DataModel.Inventory.Items;
using MelriVik.Omni.Domain.DataModel.Inventory.Masks;
using MelriVik.Omni.Domain.DataModel.Inventory.Utils;
using Presentation.Utils;
using Presentation.Utils.Utils;
using String = Java.Lang.String;

namespace Presentation.Dialogs
{
    /// <summary>
    /// Derives from Java.Lang.Object so that it can be registered on Android views and dialogs. One
    /// instance acts as the show, click, editor-action, key, text and dismiss listener.
    /// </summary>
    public class DocumentLineDialog : Java.Lang.Object, Android.Content.IDialogInterfaceOnShowListener, Android.Views.View.IOnClickListener, Android.Widget.TextView.IOnEditorActionListener, Android.Text.ITextWatcher, Android.Views.View.IOnKeyListener, Android.Content.IDialogInterfaceOnDismissListener
    {
        /// <summary>
        /// Only the item constructor sets this property, and the line constructor fills the private
        /// document field instead. Show passes the private field, not this property, to
        /// GetCurrentUom.
        /// </summary>
        public Document Document { get; }
        /// <summary>
        /// Stays null when the dialog is built from an item, so OnClick then passes a null line id
        /// to the callback.
        /// </summary>
        private readonly DocumentLine documentLine;
        private readonly InventoryItem item;
        private readonly Document document;
        private readonly DocumentLineInputMethod inputMethod;
        private readonly DocumentLineMode documentLineMode;
        /// <summary>
        /// Only the item constructor sets this; in the line constructor it stays false and is
        /// passed to the callback as false.
        /// </summary>
        private readonly bool addToList;
        private readonly Gs1BarcodeResult gs1BarcodeResult;
        /// <summary>
        /// OnClick calls this only when the text is numeric, and calls it before the dialog is
        /// dismissed.
        /// </summary>
        private readonly OnOkClicked onOkClicked;

        private AlertDialog dialog;
        private EditText qtyEditText;

        /// <summary>
        /// The first argument is the edited line's id, or null for a line started from an item.
        /// </summary>
        public delegate void OnOkClicked(string documentLineId, InventoryItem item, DocumentLineInputMethod inputMethod, bool addToList, decimal qty, Gs1BarcodeResult gs1BarcodeResult);

        /// <summary>
        /// Shown as the hint in the quantity field, and written into the field when OK is pressed
        /// while it is empty.
        /// </summary>
        private decimal defaultValue = 1;
        /// <summary>
        /// OnDismiss sets this, so it becomes true however the dialog closes: through Cancel,
        /// through back, or through the Dismiss in OnClick.
        /// </summary>
        private bool isDismissed;

        public enum DocumentLineMode
        {
            New,
            Edit
        }

        public DocumentLineDialog(InventoryItem item, Document document, DocumentLineInputMethod inputMethod, DocumentLineMode documentLineMode, bool addToList, OnOkClicked onOkClicked, decimal defaultValue = 1, Gs1BarcodeResult gs1BarcodeResult = null)
        {
            Document = document;
            this.item = item;
            this.addToList = addToList;
            this.inputMethod = inputMethod;
            this.documentLineMode = documentLineMode;
            this.onOkClicked = onOkClicked;
            this.defaultValue = defaultValue;
            this.gs1BarcodeResult = gs1BarcodeResult;
        }

        /// <summary>
        /// Takes the item from the line, so the line must not be null.
        /// </summary>
        public DocumentLineDialog(DocumentLine documentLine, Document document, DocumentLineInputMethod inputMethod, DocumentLineMode documentLineMode, OnOkClicked onOkClicked, decimal defaultValue = 1, Gs1BarcodeResult gs1BarcodeResult = null)
        {
            this.documentLine = documentLine;
            item = documentLine.Item;
            this.document = document;
            this.inputMethod = inputMethod;
            this.documentLineMode = documentLineMode;
            this.onOkClicked = onOkClicked;
            this.defaultValue = defaultValue;
            this.gs1BarcodeResult = gs1BarcodeResult;
        }

        public bool IsDismissed()
        {
            return isDismissed;
        }

        /// <summary>
        /// Builds and shows the dialog and returns it so that the caller keeps a handle. It reuses
        /// the order line layout with the unit picker hidden, because this dialog offers no unit
        /// choice.
        /// </summary>
        public AlertDialog Show(Context context)
        {
            var builder = new AlertDialog.Builder(context);

            View view = ViewUtils.Inflate(LayoutInflater.From(context), Resource.Layout.view_dialog_order_line, null, true);

            TextView dialogTitle = view.FindViewById<TextView>(Resource.Id.orderLineDialogCaption);
            TextView uomText = view.FindViewById<TextView>(Resource.Id.orderLineDialogItemUom);
            view.FindViewById(Resource.Id.orderLineDialogUomPicker).Visibility = ViewStates.Gone;
            qtyEditText = view.FindViewById<EditText>(Resource.Id.orderLineDialogQty);
            qtyEditText.Hint = defaultValue.ToString();
            qtyEditText.AddTextChangedListener(this);
            qtyEditText.SetOnEditorActionListener(this);
            qtyEditText.SetOnKeyListener(this);
            ShowItem(context, view, item, gs1BarcodeResult);
            // Hides the unit row when the item reports no current unit, rather than showing an
            // empty label.
            UnitOfMeasure currentUom = item.GetCurrentUom(document);
            if (currentUom == null)
                uomText.Visibility = ViewStates.Gone;
            else
                uomText.Text = string.Format(context.Resources.GetString(Resource.String.v_itemPickedUom), currentUom.DisplayString);
            // Any other mode value leaves the caption text as it is.
            switch (documentLineMode)
            {
                case DocumentLineMode.New:
                    dialogTitle.Text = context.Resources.GetString(Resource.String.orderLineInputDialogTitle);
                    break;
                case DocumentLineMode.Edit:
                    dialogTitle.Text = context.Resources.GetString(Resource.String.orderLineEditDialogTitle);
                    break;
            }

            builder.SetView(view);

            // The empty handlers only make the buttons appear. AlertDialog closes itself after a
            // button handler runs, so OnShow replaces the positive button's click to keep the
            // dialog open on invalid input.
            builder.SetPositiveButton(Resource.String.ok, (sender, args) => { });
            builder.SetNegativeButton(Resource.String.cancel, (sender, args) => { });
            dialog = builder.Create();
            dialog.SetOnShowListener(this);
            dialog.GetButton((int)DialogButtonType.Positive);
            // Asks for the soft keyboard as soon as the window gets focus, so the quantity can be
            // typed straight away.
            dialog.Window.SetSoftInputMode(SoftInput.StateVisible);
            dialog.SetOnDismissListener(this);
            dialog.Show();

            return dialog;
        }

        /// <summary>
        /// Fills the item rows of the order line layout, which the ASN and journal line dialogs
        /// show too.
        /// </summary>
        internal static void ShowItem(Context context, View view, InventoryItem item, Gs1BarcodeResult gs1BarcodeResult)
        {
            TextView itemDescription = view.FindViewById<TextView>(Resource.Id.orderLineDialogItemDescription);
            TextView itemNumber = view.FindViewById<TextView>(Resource.Id.orderLineDialogItemNo);
            TextView variantText = view.FindViewById<TextView>(Resource.Id.orderLineDialogVariant);
            TextView barcodeText = view.FindViewById<TextView>(Resource.Id.orderLineDialogBarcode);
            TextView serialNumber = view.FindViewById<TextView>(Resource.Id.orderLineDialogSerialNumber);
            TextView expiryDate = view.FindViewById<TextView>(Resource.Id.orderLineDialogExpiryDate);
            TextView lotNumber = view.FindViewById<TextView>(Resource.Id.orderLineDialogLotNumber);
            itemDescription.Text = item.Description;
            itemNumber.Text = string.Format(context.Resources.GetString(Resource.String.v_itemNo), item.Id);
            if (item.Variant == null)
                variantText.Visibility = ViewStates.Gone;
            else
                variantText.Text = item.Variant.ToString();

            if (item.Barcode == null)
              barcodeText.Visibility = ViewStates.Gone;
            else
              barcodeText.Text = string.Format(context.Resources.GetString(Resource.String.v_Barcode), item.Barcode.Id);

            // The serial and lot rows are hidden when there is no GS1 result or the field is null
            // or empty.
            if (string.IsNullOrEmpty(gs1BarcodeResult?.SerialNumber))
              serialNumber.Visibility = ViewStates.Gone;
            else
              serialNumber.Text = string.Format(context.Resources.GetString(Resource.String.v_serialNumber), gs1BarcodeResult.SerialNumber);

            if (string.IsNullOrEmpty(gs1BarcodeResult?.LotNumber))
              lotNumber.Visibility = ViewStates.Gone;
            else
              lotNumber.Text = string.Format(context.Resources.GetString(Resource.String.v_lotNumber), gs1BarcodeResult.LotNumber);

            // The "d" pattern gives the current culture's short date format.
            if (gs1BarcodeResult != null && gs1BarcodeResult.ExpirationDate.HasValue)
              expiryDate.Text = string.Format(context.Resources.GetString(Resource.String.v_expirationDate), gs1BarcodeResult.ExpirationDate.Value.ToString("d"));
            else
              expiryDate.Visibility = ViewStates.Gone;
        }

        public void OnDismiss(IDialogInterface dialog)
        {
            isDismissed = true;
        }

        /// <summary>
        /// The buttons exist only once the dialog is shown, so the positive button's listener is
        /// swapped here. Sending it to OnClick bypasses the automatic dismiss.
        /// </summary>
        public void OnShow(IDialogInterface dialogInterface)
        {
            dialog.GetButton((int)DialogButtonType.Positive).SetOnClickListener(this);
            qtyEditText.RequestFocus();
        }

        /// <summary>
        /// Acts on key-up only, so one press calls OnClick once rather than on both down and up.
        /// Returning true stops the EditText from handling that key-up.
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

        /// <summary>
        /// Returns false even after handling Done, so the editor's own handling of the action still
        /// runs.
        /// </summary>
        public bool OnEditorAction(TextView v, ImeAction actionId, KeyEvent e)
        {
            if (actionId == ImeAction.Done)
            {
                OnClick(v);
            }
            return false;
        }

        /// <summary>
        /// Accepts the typed text, or the default when the field is empty, without a button press.
        /// The null view is harmless because OnClick never reads its argument.
        /// </summary>
        public void SelectCurrentOrDefaultValue()
        {
            OnClick(null);
        }

        public void OnClick(View v)
        {
            // Writing the default passes through AfterTextChanged like any other edit. With the
            // default 1, the field becomes "1" and qty parses to 1.
            if (string.IsNullOrEmpty(qtyEditText.Text))
            {
                qtyEditText.Text = defaultValue.ToString();
            }
            decimal qty = DecimalUtils.ParseDecimal(qtyEditText.Text);
            if (DecimalUtils.IsNumeric(qtyEditText.Text))
            {
                // Detaches the watcher first, so text changes from here on no longer run
                // AfterTextChanged against a dialog that is closing.
                qtyEditText.RemoveTextChangedListener(this);
                onOkClicked(documentLine?.Id, item, inputMethod, addToList, qty, gs1BarcodeResult);
                dialog.Dismiss();
            }
            else
            {
                // For non-numeric text a separate message box appears. This dialog stays open with
                // the text as typed.
                var builder = new AlertDialog.Builder(qtyEditText.Context);

                builder.SetMessage(Resource.String.v_qtyIsntNumber);
                builder.SetPositiveButton(Resource.String.ok, (sender, args) => { });
                builder.Show();
            }
        }

        /// <summary>
        /// Assigning Text inside this handler fires it again with the new value. For example,
        /// "12345678901" has 11 characters, so it is cleared. Because that branch does not return,
        /// the range check then runs on the cleared text too.
        /// </summary>
        public void AfterTextChanged(IEditable s)
        {
            //get rid of any Enter keypress chars
            if (qtyEditText.Text.EndsWith("\n"))
            {
                qtyEditText.Text = string.Empty;
                return;
            }
            else if (qtyEditText.Text.Length > 10)
            {
                qtyEditText.Text = string.Empty;
            }

            //cannot issue more than 1,000,000 units
            if (DecimalUtils.ParseDecimal(qtyEditText.Text) > InventoryAppSettings.MaxQty)
            {
                qtyEditText.Text = string.Empty;
            }
        }

        /// <summary>
        /// Required by ITextWatcher; all the work happens in AfterTextChanged.
        /// </summary>
        public void BeforeTextChanged(Java.Lang.ICharSequence s, int start, int count, int after)
        {
        }

        public void OnTextChanged(Java.Lang.ICharSequence s, int start, int before, int count)
        {
        }
    }
}
