/*
 * Takes a quantity for one ASN line, either a freshly scanned item (first constructor) or an
 * existing line (second constructor), and passes it to the caller's callback. Show builds an
 * AlertDialog from a shared layout and registers this object as the quantity box's text watcher,
 * editor-action listener and key listener. OnShow then replaces the OK button's click listener
 * with OnClick. OK, a hardware Enter, the keyboard's Done and SelectCurrentOrDefaultValue all end
 * in OnClick, which validates the text, calls the callback and dismisses the dialog. Show must run
 * before any of these, since it sets qtyEditText and dialog; OnDismiss sets the flag IsDismissed
 * reports.
 */
using Android.Content;
using Android.Text;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using AndroidX.AppCompat.App;
using MelriVik.Omni.Domain.DataModel.Base.Retail;
using MelriVik.Omni.Domain.DataModel.Base.Utils;
using MelriVik.Omni.Domain.DataModel.Inventory.AsnDocuments;
using MelriVik.Omni.Domain.DataModel.Inventory.Barcode;
using MelriVik.Omni.Domain.DataModel.Inventory.Items;
using MelriVik.Omni.Domain.DataModel.Inventory.Utils;
using ViewUtils = Presentation.Utils.Utils.ViewUtils;

namespace Presentation.Dialogs
{
    /// <summary>
    /// Pop-up that takes a quantity for one item in a box of an ASN document and hands it to the
    /// caller through OnOkClicked. An empty box submits the default value shown as the hint.
    /// </summary>
    public class AsnDocumentLineDialog : Java.Lang.Object, IDialogInterfaceOnShowListener, View.IOnClickListener, TextView.IOnEditorActionListener, ITextWatcher, View.IOnKeyListener, IDialogInterfaceOnDismissListener
    {
        public delegate void OnOkClicked(string documentLineId, InventoryItem item, string boxNumber, bool addToList, decimal qty, Gs1BarcodeResult gs1BarcodeResult);

        public enum DocumentLineMode
        {
            New,
            Edit
        }

        /// <summary>
        /// Null when the dialog was built for a scanned item; Show and OnClick test it to pick the
        /// unit and the line id.
        /// </summary>
        private readonly AsnDocumentLine documentLine;
        private readonly InventoryItem item;
        private readonly string boxNumber;
        private readonly DocumentLineMode documentLineMode;
        private readonly bool addToList;
        private readonly OnOkClicked onOkClicked;
        /// <summary>
        /// Shown as the hint and written into the box when OK is pressed on an empty box.
        /// </summary>
        private readonly decimal defaultValue;
        private readonly Gs1BarcodeResult gs1BarcodeResult;

        private AlertDialog dialog;
        private EditText qtyEditText;
        private bool isDismissed;

        /// <summary>
        /// For a scanned item; OK passes a null line id.
        /// </summary>
        public AsnDocumentLineDialog(InventoryItem item, string boxNumber, AsnDocument document, DocumentLineMode documentLineMode, bool addToList, OnOkClicked onOkClicked, decimal defaultValue, Gs1BarcodeResult gs1BarcodeResult = null)
        {
            this.item = item;
            this.boxNumber = boxNumber;
            this.documentLineMode = documentLineMode;
            this.addToList = addToList;
            this.onOkClicked = onOkClicked;
            this.defaultValue = defaultValue;
            this.gs1BarcodeResult = gs1BarcodeResult;
        }

        /// <summary>
        /// For an existing line; OK passes the line's id, item and box.
        /// </summary>
        public AsnDocumentLineDialog(AsnDocumentLine documentLine, AsnDocument document, DocumentLineMode documentLineMode, OnOkClicked onOkClicked, decimal defaultValue)
        {
            // addToList and gs1BarcodeResult are not set by this constructor, so OK passes false
            // and null for them.
            this.documentLine = documentLine;
            item = documentLine.Item;
            boxNumber = documentLine.BoxNo;
            this.documentLineMode = documentLineMode;
            this.onOkClicked = onOkClicked;
            this.defaultValue = defaultValue;
        }

        public bool IsDismissed()
        {
            return isDismissed;
        }

        public void Show(Context context)
        {
            var builder = new AlertDialog.Builder(context);
            // The order-line layout is reused; its unit picker is hidden below, so the unit cannot
            // be changed here.
            View view = ViewUtils.Inflate(LayoutInflater.From(context), Resource.Layout.view_dialog_order_line, null, true);

            TextView dialogTitle = view.FindViewById<TextView>(Resource.Id.orderLineDialogCaption);
            TextView uomText = view.FindViewById<TextView>(Resource.Id.orderLineDialogItemUom);
            view.FindViewById(Resource.Id.orderLineDialogUomPicker).Visibility = ViewStates.Gone;
            qtyEditText = view.FindViewById<EditText>(Resource.Id.orderLineDialogQty);
            qtyEditText.Hint = defaultValue.ToString();
            // All three listeners are this object, so typing, the keyboard's Done and hardware
            // keys all reach the methods below.
            qtyEditText.AddTextChangedListener(this);
            qtyEditText.SetOnEditorActionListener(this);
            qtyEditText.SetOnKeyListener(this);

            string title = context.Resources.GetString(documentLineMode == DocumentLineMode.Edit ? Resource.String.orderLineEditDialogTitle : Resource.String.orderLineInputDialogTitle);
            // With a box number, the box label formatted from BoxX is appended to the title after
            // a dash; with a null or empty one the title stays bare.
            if (!string.IsNullOrEmpty(boxNumber))
                title += " - " + string.Format(context.Resources.GetString(Resource.String.BoxX), boxNumber);
            dialogTitle.Text = title;
            DocumentLineDialog.ShowItem(context, view, item, gs1BarcodeResult);

            // An existing line shows its own unit; a scanned item shows its current unit; a
            // missing unit or empty display string hides the unit text.
            UnitOfMeasure uom = documentLine != null ? documentLine.UnitOfMeasure : item.GetCurrentUom();
            if (string.IsNullOrEmpty(uom?.DisplayString))
                uomText.Visibility = ViewStates.Gone;
            else
                uomText.Text = string.Format(context.Resources.GetString(Resource.String.v_itemPickedUom), uom.DisplayString);

            builder.SetView(view);
            // OnShow replaces the OK click listener, so a quantity that is not a number keeps the
            // dialog open.
            builder.SetPositiveButton(Resource.String.ok, (sender, args) => { });
            builder.SetNegativeButton(Resource.String.cancel, (sender, args) => { });
            dialog = builder.Create();
            // Both listeners are set before Show so that OnShow runs on the first showing and can
            // take over the OK button.
            dialog.SetOnShowListener(this);
            dialog.SetOnDismissListener(this);
            // Opens the soft keyboard with the dialog, so the quantity can be typed at once.
            dialog.Window.SetSoftInputMode(SoftInput.StateVisible);
            dialog.Show();
        }

        public void OnShow(IDialogInterface dialogInterface)
        {
            // The dialog's buttons exist only once it is shown, which is why the OK listener is
            // swapped here and not in Show.
            dialog.GetButton((int)DialogButtonType.Positive).SetOnClickListener(this);
            qtyEditText.RequestFocus();
        }

        public void OnDismiss(IDialogInterface dialogInterface)
        {
            isDismissed = true;
        }

        /// <summary>
        /// Only the key-up is acted on, so one press submits once; returning true marks that key-up
        /// as handled.
        /// </summary>
        public bool OnKey(View v, Keycode keyCode, KeyEvent e)
        {
            // 66 for default scanners, 160 for some Zebra scanners
            if (e.Action == KeyEventActions.Up && (keyCode == Keycode.Enter || keyCode == Keycode.NumpadEnter))
            {
                OnClick(v);
                return true;
            }
            return false;
        }

        public bool OnEditorAction(TextView v, ImeAction actionId, KeyEvent e)
        {
            // Returning false leaves the platform's own handling of Done to run after the submit.
            if (actionId == ImeAction.Done)
            {
                OnClick(v);
            }
            return false;
        }

        /// <summary>
        /// Submits as if OK were pressed, with the typed value or the default.
        /// </summary>
        public void SelectCurrentOrDefaultValue()
        {
            // OnClick does not use its view argument, so null is passed.
            OnClick(null);
        }

        public void OnClick(View v)
        {
            // Example: with a default of 1 and an empty box, the text becomes "1" and the callback
            // receives 1.
            if (string.IsNullOrEmpty(qtyEditText.Text))
            {
                qtyEditText.Text = defaultValue.ToString();
            }
            if (DecimalUtils.IsNumeric(qtyEditText.Text))
            {
                // From here on AfterTextChanged no longer runs for changes to the box.
                qtyEditText.RemoveTextChangedListener(this);
                // The line id is null for a scanned item and the existing line's id when editing.
                onOkClicked(documentLine?.Id, item, boxNumber, addToList, DecimalUtils.ParseDecimal(qtyEditText.Text), gs1BarcodeResult);
                dialog.Dismiss();
            }
            else
            {
                // The message opens over the quantity dialog, which stays open so the value can be
                // corrected.
                var builder = new AlertDialog.Builder(qtyEditText.Context);
                builder.SetMessage(Resource.String.v_qtyIsntNumber);
                builder.SetPositiveButton(Resource.String.ok, (sender, args) => { });
                builder.Show();
            }
        }

        /// <summary>
        /// Example: typing an eleventh digit makes the length 11, over 10, so the box is emptied;
        /// emptying it calls this method again with the empty text.
        /// </summary>
        public void AfterTextChanged(IEditable s)
        {
            // A scanner's Enter, more than 10 characters or more than 1,000,000 units clears the
            // box.
            if (qtyEditText.Text.EndsWith("\n") || qtyEditText.Text.Length > 10 || DecimalUtils.ParseDecimal(qtyEditText.Text) > InventoryAppSettings.MaxQty)
            {
                qtyEditText.Text = string.Empty;
            }
        }

        public void BeforeTextChanged(Java.Lang.ICharSequence s, int start, int count, int after)
        {
        }

        public void OnTextChanged(Java.Lang.ICharSequence s, int start, int before, int count)
        {
        }
    }
}
