/*
 * Asks for a quantity, and optionally a unit of measure, for an inventory item on a new or edited
 * journal line, and reports the result through the OnOkClicked delegate. On show, the positive
 * button is routed to OnClick. When requested, item sales details are fetched asynchronously into
 * an extra info row. OnClick opens a unit chooser when the click comes from the unit picker view,
 * and otherwise accepts the quantity. The Enter key, the Done action and
 * SelectCurrentOrDefaultValue lead to the same acceptance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Runtime;
using Android.Text;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using AndroidX.AppCompat.App;
using MelriVik.Omni.Domain.DataModel.Base.Retail;
using MelriVik.Omni.Domain.DataModel.Base.Utils;
using MelriVik.Omni.Domain.DataModel.Inventory.Barcode;
using MelriVik.Omni.Domain.DataModel.Inventory.Items;
using MelriVik.Omni.Domain.DataModel.Inventory.Masks;
using MelriVik.Omni.Domain.DataModel.Inventory.Utils;
using Presentation.Models;
using Presentation.Utils;
using Presentation.Utils.Utils;
using String = Java.Lang.String;

namespace Presentation.Dialogs
{
    public partial class JournalLineDialog : Java.Lang.Object, Android.Content.IDialogInterfaceOnShowListener, Android.Views.View.IOnClickListener, Android.Widget.TextView.IOnEditorActionListener, Android.Text.ITextWatcher, Android.Views.View.IOnKeyListener, Android.Content.IDialogInterfaceOnDismissListener
    {
        private Context context;
        private LookupModel lookupModel;
        private string journalLineId;
        private InventoryItem item;
        /// <summary>
        /// Null for a new item until a unit is chosen; while it is null, UpdateUom shows the mask's
        /// current unit.
        /// </summary>
        private UnitOfMeasure uom;
        private Mask mask;
        private readonly JournalLineMode journalLineMode;
        private readonly OnOkClicked onOkClicked;

        private AlertDialog dialog;
        /// <summary>
        /// When true, OnShow starts LoadExtraInfo.
        /// </summary>
        private bool loadSalesInfo;
        private TextView extraInfo;
        private EditText qtyEditText;
        private TextView itemUom;
        private View extraInfoProgress;
        private readonly decimal defaultValue;
        private readonly Gs1BarcodeResult gs1BarcodeResult;
        /// <summary>
        /// Holds the last sales info result; null makes LoadExtraInfo show the no-records text.
        /// </summary>
        private List<ItemInfo> itemDetails;

        /// <summary>
        /// The uom and gs1BarcodeResult parameters default to null, so callers may leave them out.
        /// </summary>
        public delegate void OnOkClicked(string journalLineId, InventoryItem item, decimal qty, UnitOfMeasure uom = null, Gs1BarcodeResult gs1BarcodeResult = null);

        public enum JournalLineMode
        {
            New,
            Edit
        }

        public JournalLineDialog(InventoryItem item, Mask mask, JournalLineMode journalLineMode, bool loadSalesInfo, OnOkClicked onOkClicked, decimal defaultValue = 1, Gs1BarcodeResult gs1BarcodeResult = null)
        {
            this.item = item;
            this.mask = mask;
            this.journalLineMode = journalLineMode;
            this.loadSalesInfo = loadSalesInfo;
            this.gs1BarcodeResult = gs1BarcodeResult;
            this.defaultValue = defaultValue;
            this.onOkClicked = onOkClicked;
        }

        /// <summary>
        /// Copies the line's id, item and unit, so the dialog edits these values without keeping
        /// the line itself.
        /// </summary>
        public JournalLineDialog(JournalLine journalLine, Mask mask, JournalLineMode journalLineMode, bool loadSalesInfo, OnOkClicked onOkClicked, decimal defaultValue = 1, Gs1BarcodeResult gs1BarcodeResult = null)
        {
            journalLineId = journalLine.Id;
            item = journalLine.Item;
            uom = journalLine.UnitOfMeasure;
            this.mask = mask;
            this.journalLineMode = journalLineMode;
            this.loadSalesInfo = loadSalesInfo;
            this.gs1BarcodeResult = gs1BarcodeResult;
            this.defaultValue = defaultValue;
            this.onOkClicked = onOkClicked;
        }

        /// <summary>
        /// Set by OnDismiss. LoadExtraInfo checks it after its await so that it stops before
        /// touching the views of a closed dialog.
        /// </summary>
        private bool isDismissed;
        public bool IsDismissed()
        {
            return isDismissed;
        }

        /// <summary>
        /// Shows the chosen unit if there is one; otherwise it shows the unit the item reports as
        /// current for the mask.
        /// </summary>
        void UpdateUom()
        {
            if (uom == null)
                itemUom.Text = string.Format(context.Resources.GetString(Resource.String.v_itemPickedUom), item.GetCurrentUom(mask).DisplayString);
            else
                itemUom.Text = string.Format(context.Resources.GetString(Resource.String.v_itemPickedUom), uom.DisplayString);
        }

        public void OnDismiss(IDialogInterface dialog)
        {
            isDismissed = true;
        }

        public void OnShow(IDialogInterface dialogInterface)
        {
            dialog.GetButton((int)DialogButtonType.Positive).SetOnClickListener(this);
            qtyEditText.RequestFocus();
            if (loadSalesInfo)
                LoadExtraInfo();
        }

        /// <summary>
        /// Started from OnShow. The code after the await updates views directly, relying on the
        /// continuation resuming on the calling UI context.
        /// </summary>
        private async void LoadExtraInfo()
        {
            extraInfoProgress.Visibility = ViewStates.Visible;
            itemDetails = await lookupModel.ItemSalesInfo(item.Id, AppData.Terminal.Store.Id);
            // If the dialog closed while waiting, this returns before touching any view, leaving
            // the progress indicator as it was.
            if (isDismissed)
                return;
            extraInfoProgress.Visibility = ViewStates.Gone;

            string info = string.Empty;

            // A null list shows the no-records text in the secondary text color, while an empty
            // list shows an empty info row.
            if (itemDetails == null)
            {
                info = context.GetString(Resource.String.noRecords);
                extraInfo.SetTextColor(new Color(context.GetColor(Resource.Color.TextSecondaryColor)));
            }
            else
            {
                foreach (var item in itemDetails)
                {
                    // For example, entries Sold 5 and Stock 12 build "Sold: 5" and "Stock: 12" on
                    // two lines, each followed by a line break.
                    info += item.Name + ": " + item.Value + System.Environment.NewLine;
                }
            }
            // TrimEnd removes every trailing newline character, so the final break from the loop
            // disappears.
            extraInfo.Text = info.TrimEnd(System.Environment.NewLine.ToCharArray());
            extraInfo.Visibility = ViewStates.Visible;
        }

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
        /// Calls OkButtonClicked directly rather than OnClick(null), because OnClick reads v.Id and
        /// needs a view.
        /// </summary>
        public void SelectCurrentOrDefaultValue()
        {
            OkButtonClicked();
        }

        public void OnClick(View v)
        {
            // Only the unit picker view opens the chooser. The OK button, Enter and Done pass
            // other views and so end in OkButtonClicked.
            if (v.Id == Resource.Id.orderLineDialogUomPicker)
            {
                var builder = new AlertDialog.Builder(context);

                builder.SetTitle(Resource.String.chooseUom);
                var itemUoms = item.ItemUOMs;
                // Preselects the unit the mask reports as current. FindIndex returns -1 when that
                // unit is not in ItemUOMs, and then nothing is preselected.
                int selectedIndex = itemUoms.FindIndex(x => x.Id == item.GetCurrentUom(mask).Id);
                builder.SetSingleChoiceItems(itemUoms.Select(x => x.DisplayString).ToArray(), selectedIndex,
                    (sender, args) =>
                    {
                        // Both lambdas share this captured local, so a tap changes the value the
                        // OK handler reads. For example, with units PCS and BOX and BOX current,
                        // the index starts at 1; tapping PCS sets it to 0, and OK then stores PCS.
                        selectedIndex = args.Which;
                    });
                builder.SetPositiveButton(Resource.String.ok, (sender, args) =>
                {
                    // Covers the -1 case, where nothing was preselected and nothing was tapped.
                    if (selectedIndex < 0)
                        return;
                    uom = itemUoms[selectedIndex];
                    UpdateUom();
                });
                builder.SetNegativeButton(Resource.String.cancel, (sender, args) => { });
                builder.Show();
            }
            else
            {
                OkButtonClicked();
            }
        }

        /// <summary>
        /// A trailing newline, more than 10 characters, or a value above MaxQty clears the field.
        /// Each clearing fires this handler again with the empty text.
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
        /// Required by ITextWatcher; only AfterTextChanged does work.
        /// </summary>
        public void BeforeTextChanged(Java.Lang.ICharSequence s, int start, int count, int after)
        {
        }

        public void OnTextChanged(Java.Lang.ICharSequence s, int start, int before, int count)
        {
        }
    }
}
