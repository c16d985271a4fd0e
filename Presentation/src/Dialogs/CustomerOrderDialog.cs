/*
 * Quantity-entry dialog for an inventory item. It listens for the dialog being shown, the OK
 * button, Enter key-up events, the IME Done action and text edits, and sends each confirming input
 * to OkButtonClicked. OnShow needs the dialog field already set, because it attaches the click
 * listener to the positive button and focuses the quantity field. AfterTextChanged clears the
 * quantity when the input ends with a newline, runs past ten characters or parses above the
 * configured maximum. Dismissal is recorded in a flag that IsDismissed reports.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Graphics.Drawables;
using Android.Runtime;
using Android.Text;
using Android.Views;
using Android.Widget;
using Presentation.Models;
using MelriVik.Omni.Domain.DataModel.Base.Retail;
using MelriVik.Omni.Domain.DataModel.Inventory.Items;
using MelriVik.Omni.Domain.DataModel.Base;
using MelriVik.Omni.Domain.DataModel.Base.Utils;
using MelriVik.Omni.Domain.DataModel.Inventory.Barcode;
using MelriVik.Omni.Domain.DataModel.Inventory.Masks;
using MelriVik.Omni.Domain.DataModel.Inventory.Utils;
using MelriVik.Omni.Domain.Services.Base;
using MelriVik.Omni.Domain.Services.Inventory;
using Java.Lang;
using Android.Views.InputMethods;
using Android.Util;

namespace Presentation.Dialogs
{
    public partial class CustomerOrderDialog : Java.Lang.Object, IDialogInterfaceOnShowListener, View.IOnClickListener, TextView.IOnEditorActionListener, ITextWatcher, View.IOnKeyListener, IDialogInterfaceOnDismissListener
    {       
        private Context context;
        private LookupModel lookupModel;

        private InventoryItem item;
        private UnitOfMeasure uom;
        private Mask mask;
        private readonly JournalLineMode journalLineMode;
        private readonly OnOkClicked onOkClicked;
        private AndroidX.AppCompat.App.AlertDialog dialog;
        private bool loadSalesInfo;
        private TextView extraInfo;
        private EditText qtyEditText;
        private View extraInfoProgress;
        
        private readonly decimal defaultValue;        
        private readonly Gs1BarcodeResult gs1BarcodeResult;
        /// <summary>
        /// Starts false and is set only by OnDismiss; it is never reset.
        /// </summary>
        private bool isDismissed;
        private List<ItemInfo> itemDetails;

        public CustomerOrderDialog(InventoryItem item, JournalLineMode journalLineMode, OnOkClicked onOkClicked)
        {                      
            this.item = item;            
            this.journalLineMode = journalLineMode;
            this.onOkClicked = onOkClicked;
        }

        public bool IsDismissed()
        {
            return isDismissed;
        }

        public void OnDismiss(IDialogInterface dialog)
        {
            isDismissed = true;
        }

        public void OnShow(IDialogInterface dialogInterface)
        {
            // Attaching the listener after the dialog is shown replaces the default handler, so
            // pressing OK no longer dismisses the dialog by itself.
            this.dialog.GetButton((int)DialogButtonType.Positive).SetOnClickListener(this);
            qtyEditText.RequestFocus();
        }

        public bool OnKey(View v, [GeneratedEnum] Keycode keyCode, KeyEvent e)
        {
            // Only key-up events are handled, so one Enter press confirms once instead of on both
            // its down and up events.
            if (e.Action == KeyEventActions.Up)
            {
                switch (keyCode)
                {
                    case Keycode.Enter:
                    case Keycode.NumpadEnter:
                        OnClick(v);
                        return true;
                }
            }
            return false;
        }

        public bool OnEditorAction(TextView v, [GeneratedEnum] ImeAction actionId, KeyEvent e)
        {
            if (actionId == ImeAction.Done)
            {
                // Done routes to the same path as OK; the view passed in is not used to choose the
                // action.
                OnClick(v); // mimic OK click
            }

            // Returns false even after Done has been handled, so the editor's default Done
            // handling still runs.
            return false;
        }

        public void SelectCurrentOrDefaultValue()
        {
            OkButtonClicked();
        }

        public void OnClick(View v)
        {
            int id = v.Id;
            OkButtonClicked();         
        }

        public enum JournalLineMode
        {
            New, Edit            
        }

        public delegate void OnOkClicked(InventoryItem item, decimal qty);

        public void AfterTextChanged(IEditable s)
        {
            // A trailing newline empties the field, and the return skips the length and maximum
            // checks.
            if (qtyEditText.Text.EndsWith("\n"))
            {
                qtyEditText.Text = string.Empty;
                return;
            }
            // For example, the eleven-character input "12345678901" is cleared. There is no return
            // here, so the maximum check below then runs on the emptied text.
            if (qtyEditText.Text.Length > 10)
            {
                qtyEditText.Text = string.Empty;
            }
            // Any parsed value above InventoryAppSettings.MaxQty clears the field.
            if (DecimalUtils.ParseDecimal(qtyEditText.Text) > InventoryAppSettings.MaxQty)
            {
                qtyEditText.Text = string.Empty;
            }
        }

        public void BeforeTextChanged(ICharSequence s, int start, int count, int after)
        {
        }

        public void OnTextChanged(ICharSequence s, int start, int before, int count)
        {
        }
    }
}
