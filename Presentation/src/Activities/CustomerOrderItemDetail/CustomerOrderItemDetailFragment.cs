/*
 * Shows one item of the current customer picking order and lets the picker record progress against
 * it. The view is filled from the item, from the order's lines for that item and from its first
 * image. Tapping a box row opens a popup menu to comment, edit quantities or mark the line out of
 * stock. Scanning works in two steps: first a barcode that must resolve to this screen's item,
 * then a box code that is booked against the item. Each change reloads the rows and footer through
 * UpdateAdapter, and the hosting activity closes once entered quantities reach the ordered totals.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.Widget;
using AndroidX.Core.Content;
using AndroidX.Core.Content.Resources;
using AndroidX.RecyclerView.Widget;
using MelriVik.Omni.Domain.DataModel.Base.Retail;
using MelriVik.Omni.Domain.DataModel.Inventory.Barcode;
using MelriVik.Omni.Domain.DataModel.Inventory.CustomerOrders;
using MelriVik.Omni.Domain.DataModel.Inventory.Items;
using MelriVik.Omni.Domain.DataModel.Inventory.Items.SpecialCase;
using MelriVik.Omni.Domain.Services.Base.Loyalty;
using MelriVik.Omni.Domain.Services.Inventory.Items;
using MelriVik.Omni.GUIExtensions.Android.Dialog;
using MelriVik.Omni.GUIExtensions.Android.Utils;
using MelriVik.Omni.Infrastructure.Data.Omniservice.Shared;
using MelriVik.Omni.Inventory.Infrastructure.Data.Sqlite.Items;
using Presentation.Activities.Base;
using Presentation.Activities.Lookup;
using Presentation.Adapters;
using Presentation.Dialogs;
using Presentation.Models;
using Presentation.Utils;
using Presentation.Utils.Utils;
using ZXing.Mobile;
using ImageView = Android.Widget.ImageView;
using PopupMenu = AndroidX.AppCompat.Widget.PopupMenu;

namespace Presentation.Activities.CustomerOrderItemDetail
{
    public class CustomerOrderItemDetailFragment : InventoryFragment, PopupMenu.IOnMenuItemClickListener
    {
        /// <summary>
        /// Request code for the variant picker; OnActivityResult only reacts to results carrying
        /// this code.
        /// </summary>
        private const int VariantScreenRequestCode = 0;
        private ItemModel itemModel;
        private SharedService sharedService;
        /// <summary>
        /// Item and variant this screen was opened for, read from the fragment arguments; scanned
        /// items are compared against itemId.
        /// </summary>
        private string itemId;
        private string variantId;
        /// <summary>
        /// Scan mode flag: false means the next scan is read as an item barcode, true means the
        /// item was confirmed and the next scan is a box code.
        /// </summary>
        private bool itemScanned;
        /// <summary>
        /// Quantity taken from a barcode mask and held for the next box scan; every UpdateAdapter
        /// call overwrites it, and most pass 0.
        /// </summary>
        private decimal itemQuantity;
        /// <summary>
        /// Optional barcode passed in the arguments; when present the item is resolved from it
        /// instead of by id and variant.
        /// </summary>
        private string barcodeScanned;
        private ImageView imageView;
        private CustomerOrderItemDetailAdapter adapter;
        private TextView itemTitle;
        private TextView itemVariant;
        private TextView itemLocation;
        private TextView itemBoxes;
        private TextView extraField1;
        private TextView extraField2;
        private TextView extraField3;
        private TextView itemQty;
        private TextView itemUOM;
        private TextView itemIdText;
        /// <summary>
        /// Item being shown, loaded asynchronously, so it is null until LoadItem or a scan sets it.
        /// </summary>
        private InventoryItem item;
        /// <summary>
        /// Order line whose row was tapped last; the popup menu actions apply to it.
        /// </summary>
        private CustomerPickingOrderLine clickedOrderLine;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            HasOptionsMenu = true;
            // The title is only replaced when debug settings are off.
            if (!AppData.UseDebugSettings(Activity))
            {
                Activity.Title = GetString(Resource.String.CustomerOrderIssueTitle);
            }

            itemModel = new ItemModel(Activity);
            sharedService = new SharedService(new SharedRepository());
            itemId = Arguments.GetString("ItemId");
            variantId = Arguments.GetString("VariantId");
            barcodeScanned = Arguments.GetString("Barcode");

            var view = ViewUtils.Inflate(inflater, Resource.Layout.fragment_customer_order_item_detail, null, true);

            itemTitle = view.FindViewById<TextView>(Resource.Id.itemTitle);
            itemVariant = view.FindViewById<TextView>(Resource.Id.itemVariant);
            itemLocation = view.FindViewById<TextView>(Resource.Id.itemLocation);
            itemBoxes = view.FindViewById<TextView>(Resource.Id.itemBoxes);
            itemQty = view.FindViewById<TextView>(Resource.Id.itemQty);
            itemUOM = view.FindViewById<TextView>(Resource.Id.itemUOM);
            itemIdText = view.FindViewById<TextView>(Resource.Id.itemId);
            extraField1 = view.FindViewById<TextView>(Resource.Id.extraField1);
            extraField2 = view.FindViewById<TextView>(Resource.Id.extraField2);
            extraField3 = view.FindViewById<TextView>(Resource.Id.extraField3);

            var barcodeRecycler = view.FindViewById<RecyclerView>(Resource.Id.barcodeList);
            barcodeRecycler.SetLayoutManager(new LinearLayoutManager(Activity));
            barcodeRecycler.HasFixedSize = true;
            barcodeRecycler.AddItemDecoration(new DefaultItemDecoration(Activity));

            // The adapter must exist before LoadItem runs, because UpdateAdapter passes rows to
            // it.
            adapter = new CustomerOrderItemDetailAdapter(ItemClickedListener);
            barcodeRecycler.SetAdapter(adapter);

            imageView = view.FindViewById<ImageView>(Resource.Id.itemImage);
            // Both loads are async void and not awaited, so the view is returned before the image
            // or the item has arrived.
            LoadImage();
            LoadItem();

            return view;
        }

        private void ItemClickedListener(CustomerPickingOrderLine orderLine, View clickedView)
        {
            clickedOrderLine = orderLine;
            // Stores the tapped line before the popup opens, so OnMenuItemClick knows which line
            // to change.
            var popup = new PopupMenu(Activity, clickedView, (int)GravityFlags.Right);
            popup.MenuInflater.Inflate(Resource.Menu.order_item_details_popup_menu, popup.Menu);
            popup.SetOnMenuItemClickListener(this);
            popup.Show();
        }

        public bool OnMenuItemClick(IMenuItem menuItem)
        {
            var id = menuItem.ItemId;
            switch (id)
            {
                case Resource.Id.comment:
                    AddComment();
                    return true;
                case Resource.Id.editQty:
                    EditQty();
                    return true;
                case Resource.Id.outOfStock:
                    // Out of stock is set for the tapped line's box description only; the rows are
                    // then rebuilt with a zero quantity.
                    AppData.CustomerPickingOrder.SetOutOfStock(item, true, clickedOrderLine.BoxDescription);
                    UpdateAdapter(0);
                    return true;
                default:
                    return false;
            }
        }

        private void EditQty()
        {
            // The dialog gets the box lines behind the tapped order line and its ordered quantity;
            // the edited boxes come back through EditBoxesInCustomerOrder.
            var editQtyDialog = new CustomerOrderEditQtyDialog(item, AppData.CustomerPickingOrder.GetBoxLines(item, clickedOrderLine), clickedOrderLine.Qty, EditBoxesInCustomerOrder);
            editQtyDialog.Show(Activity);

        }

        private void EditBoxesInCustomerOrder(System.Collections.Generic.List<CustomerPickingBoxLine> boxLines)
        { 
            // Saves the edited boxes in the picking order, then refreshes the rows and the footer
            // from the item's updated order lines.
            AppData.CustomerPickingOrder.EditQuantity(item, boxLines);
            UpdateAdapter(0);
            UpdateFooterInformation(AppData.CustomerPickingOrder.GetOrderLinesForItem(item));
        }

        public async void AddComment()
        {
            var addCommentDialog = new EditTextDialog(Activity);
            addCommentDialog.SetTitle(Resource.String.EnterComment);
            addCommentDialog.SetPositiveButton(Resource.String.Ok);
            addCommentDialog.SetNegativeButton(Resource.String.REJECT);

            // The comment is saved only when the dialog closes with the positive button; it goes
            // on the tapped line's box description.
            var result = await addCommentDialog.Show();
            if (result == AsyncDialog.PosDialogResult.Positive)
            {
                AppData.CustomerPickingOrder.SetComment(item, addCommentDialog.EditText.Text, clickedOrderLine.BoxDescription);
                UpdateAdapter(0);
            }
        }

        private async void LoadImage()
        {
            // Asks for one image of at most 500 by 500 for the item and variant; if no image comes
            // back, or its data is empty, the image view is left as it is.
            var images = await sharedService.ImageGetByRetailItemIdAsync(itemId, variantId, new ImageSize(500, 500), 1);
            if (images != null && images.Count > 0 && !string.IsNullOrEmpty(images[0].Image))
            {
                imageView.CrossfadeImage(new BitmapDrawable(Resources, ImageUtils.DecodeImage(images[0].Image)));
            }
        }

        private async void LoadItem()
        {
            // With a barcode argument the item is found by that barcode, which also sets scan
            // mode; the id and variant lookup below is skipped.
            if (!string.IsNullOrEmpty(barcodeScanned))
            {
                HandleBarcodeScanned(barcodeScanned);
                return;
            }
            // Without a barcode the item starts unscanned, so the footer shows the need-to-pick
            // state.
            item = await new ItemService(new ItemRepository()).ItemGetByVariantAsync(itemId, variantId);
            UpdateItemInformation();
            UpdateAdapter(0);
        }

        public void UpdateItemInformation()
        {
            // Requires item to be loaded. Shelf location and extra fields come from the first
            // order line whose item id equals itemId; First throws if the order has no such line.
            var orderLines = AppData.CustomerPickingOrder.GetOrderLines();

            itemTitle.Text = item.Description;
            // A missing variant hides its text view; empty location and extra fields are hidden
            // the same way.
            if (item.Variant == null)
            {
                itemVariant.Visibility = ViewStates.Gone;
            }
            else
            {
                itemVariant.Text = item.Variant.ToString();
            }

            if (orderLines != null)
            {
                if (!string.IsNullOrEmpty(orderLines.First(x => x.Item.Id == itemId).ShelfLocation))
                {
                    itemLocation.Text = string.Format(GetString(Resource.String.OrderItemLocation), orderLines.First(x => x.Item.Id == itemId).ShelfLocation);
                }
                else
                {
                    itemLocation.Visibility = ViewStates.Gone;
                }

                if (string.IsNullOrEmpty(orderLines.First(x => x.Item.Id == itemId).ExtraField1))
                {
                    extraField1.Visibility = ViewStates.Gone;
                }
                else
                {
                    extraField1.Text = orderLines.First(x => x.Item.Id == itemId).ExtraField1;
                }

                if (string.IsNullOrEmpty(orderLines.First(x => x.Item.Id == itemId).ExtraField2))
                {
                    extraField2.Visibility = ViewStates.Gone;
                }
                else
                {
                    extraField2.Text = orderLines.First(x => x.Item.Id == itemId).ExtraField2;
                }

                if (string.IsNullOrEmpty(orderLines.First(x => x.Item.Id == itemId).ExtraField3))
                {
                    extraField3.Visibility = ViewStates.Gone;
                }
                else
                {
                    extraField3.Text = orderLines.First(x => x.Item.Id == itemId).ExtraField3;
                }
            }
        }

        public override void OnCreateOptionsMenu(IMenu menu, MenuInflater inflater)
        {
            base.OnCreateOptionsMenu(menu, inflater);
            // The menu's barcode entry starts the camera scanner.
            inflater.Inflate(Resource.Menu.product_find_menu, menu);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            if (item.ItemId == Resource.Id.barcode)
            {
                StartBarcodeScanner();
                return true;
            }

            return base.OnOptionsItemSelected(item);
        }

        private async void StartBarcodeScanner()
        {
            var options = new MobileBarcodeScanningOptions();
            // Accepts only the formats the camera scanner utilities report as supported; an empty
            // or cancelled scan does nothing.
            options.PossibleFormats = CameraBarcodeScannerUtils.GetSupportedBarcodeFormats();
            MobileBarcodeScanner.Initialize(Activity.Application);
            var scanner = new MobileBarcodeScanner();

            var result = await scanner.Scan(options);
            if (result != null && !string.IsNullOrEmpty(result.Text))
            {
                //itemScanned is true. A single line is selected and boxes are being scanned
                if (itemScanned)
                {
                    HandleBoxScanned(result.Text);
                }
                else //A barcode has been scanned and needs to be handled
                {
                    HandleBarcodeScanned(result.Text);
                }
            }
        }

        public async void HandleBarcodeScanned(string barcode)
        {
            // Looks the barcode up and continues only if its item appears in the customer order;
            // otherwise a message says the barcode is not in the order.
            var barcodeLookupResult = await this.itemModel.ItemGetByBarcode(barcode, true);
            if (AppData.CustomerPickingOrder.ItemInOrderLines(barcodeLookupResult.Item.Id))
            {
                HandleBarcodeScanned(barcodeLookupResult);
            }
            else
            {
                var messageDialog = new AsyncDialog(Context);
                messageDialog.SetMessage(Resource.String.BarcodeNotInOrder);
                messageDialog.SetPositiveButton(Resource.String.Ok);
                await messageDialog.Show();
            }
        }

        private async void HandleBoxScanned(string code)
        {
            try
            {
                if (!string.IsNullOrEmpty(code))
                {
                    // Books the box against the current item with the held quantity rounded to two
                    // decimals, e.g. 1.2345 becomes 1.23. Scan mode then goes back to barcode, and
                    // UpdateAdapter clears the held quantity to 0.
                    AppData.CustomerPickingOrder.BoxScanned(item, code, Math.Round(itemQuantity, 2));
                    itemScanned = false;
                    UpdateAdapter();
                }
            }
            catch (MelriVik.Omni.Domain.DataModel.Base.LSOmniException exception)
            {
                // A failure raised by the picking order is passed to the item model's UI handler,
                // and scan mode is left unchanged.
                await this.itemModel.HandleUIExceptionAsync(exception);
            }
        }

        public async void HandleBarcodeScanned(BarcodeLookupResult barcodeLookupResult)
        {
            // An unresolved or unknown item gets the error feedback: a 200 ms pause, a vibration,
            // then the error sound twice, separated by the generator's delay.
            if (barcodeLookupResult?.Item == null || barcodeLookupResult.Item is UnknownInventoryItem)
            {
                await Task.Delay(200);
                var toneGenerator = new ErrorToneGenerator();
                toneGenerator.Vibrate(Activity);
                await toneGenerator.PlaySoundAsync();
                await Task.Delay(toneGenerator.Delay);
                await toneGenerator.PlaySoundAsync();
                return;
            }
            ItemSelected(barcodeLookupResult.Item, barcodeLookupResult);
        }

        /// <summary>
        /// An item other than the one this screen was opened for is refused before it replaces
        /// item.
        /// </summary>
        private async void ItemSelected(InventoryItem selectedItem, BarcodeLookupResult lookupResult = null)
        {
            // Same error feedback as for an unknown barcode, and item, scan mode and the view stay
            // unchanged.
            if (selectedItem.Id != itemId)
            {
                await Task.Delay(200);
                var toneGenerator = new ErrorToneGenerator();
                toneGenerator.Vibrate(Activity);
                await toneGenerator.PlaySoundAsync();
                await Task.Delay(toneGenerator.Delay);
                await toneGenerator.PlaySoundAsync();
                return;
            }
            // Scan mode is switched on before any variant is chosen, so the next camera scan is
            // read as a box code.
            itemScanned = true;
            item = selectedItem;
            UpdateItemInformation();
            // An item that has variants but no resolved variant first goes to the variant picker;
            // the result comes back in OnActivityResult.
            if (selectedItem.HasVariants && selectedItem.Variant == null)
            {
                var intent = new Intent();
                intent.SetClass(Activity, typeof(VariantActivity));
                intent.PutExtra("ItemId", selectedItem.Id);
                this.StartActivityForResult(intent, VariantScreenRequestCode);
                return;
            }
            if (lookupResult != null)
            {
                // A barcode mask can carry a quantity, which is kept for the next box scan. A zero
                // quantity keeps the default of 0, the same as a plain barcode.
                if (lookupResult is BarcodeMaskLookupResult maskLookupResult)
                {
                    if (maskLookupResult.Qty == 0)
                    {
                        UpdateAdapter();
                        return;
                    }
                    var qty = maskLookupResult.Qty;
                    UpdateAdapter(qty);
                    return;
                }
                UpdateAdapter();
                return;
            }
            UpdateAdapter();
        }

        public override async void OnActivityResult(int requestCode, int resultCode, Intent data)
        {
            if (requestCode == VariantScreenRequestCode && resultCode == (int)Result.Ok)
            {
                var result = data.Extras.GetString("VariantId");
                // The chosen variant must be one of the scanned item's variants. A variant that
                // isn't found gives the error feedback.
                item.Variant = await itemModel.VariantGetById(item.Id, result);
                // The variant is accepted only if the id returned by VariantGetById matches the
                // chosen one, including when no variant is found.
                if (result == item.Variant?.Id)
                {
                    itemScanned = true;
                    UpdateAdapter();
                }
                else
                {
                    await Task.Delay(200);
                    var toneGenerator = new ErrorToneGenerator();
                    toneGenerator.Vibrate(Activity);
                    await toneGenerator.PlaySoundAsync();
                    await Task.Delay(toneGenerator.Delay);
                    await toneGenerator.PlaySoundAsync();
                    return;
                }
            }
            // The base handler is not reached when the chosen variant was refused, because that
            // branch returns first.
            base.OnActivityResult(requestCode, resultCode, data);
        }

        void UpdateAdapter(decimal qty = 0)
        {
            // Sets the quantity for the next box scan before rebuilding the rows from the item's
            // order lines in the picking order.
            itemQuantity = qty;
            var orderLines = AppData.CustomerPickingOrder.GetOrderLinesForItem(item);
            adapter.SetItems(orderLines);
            UpdateFooterInformation(orderLines);
        }

        public void UpdateFooterInformation(List<CustomerPickingOrderLine> orderLines)
        {
            // The two branches differ only in the status text. In both, matching sums finish the
            // activity, e.g. 3 entered of 3 ordered; an empty line list sums to 0 equal to 0 and
            // also finishes.
            if (itemScanned)
            {
                this.itemBoxes.Text = GetString(Resource.String.OrderCurrentlyPicking);
                itemBoxes.SetTextColor(new Color(ResourcesCompat.GetColor(Resources, Resource.Color.primary, null)));

                if (orderLines.Sum(x => x.EnteredQty) == orderLines.Sum(x => x.Qty))
                {
                    itemQty.Text = GetString(Resource.String.OrderComplete);
                    itemQty.SetTextColor(new Color(ResourcesCompat.GetColor(Resources, Resource.Color.primary, null)));
                    Activity.Finish();
                }
                else
                {
                    // Shows entered quantity rounded to two decimals against the ordered total,
                    // e.g. 1.236 entered of 4 ordered shows 1.24 and 4.
                    itemQty.Text = string.Format(GetString(Resource.String.OrderItemQty), Math.Round(orderLines.Sum(x => x.EnteredQty), 2), orderLines.Sum(x => x.Qty));
                }
            }
            else
            {
                itemBoxes.Text = GetString(Resource.String.OrderNeedToPick);
                itemBoxes.SetTextColor(new Color(ResourcesCompat.GetColor(Resources, Resource.Color.primary, null)));

                if (orderLines.Sum(x => x.EnteredQty) == orderLines.Sum(x => x.Qty))
                {
                    itemQty.Text = GetString(Resource.String.OrderComplete);
                    itemQty.SetTextColor(new Color(ResourcesCompat.GetColor(Resources, Resource.Color.primary, null)));
                    Activity.Finish();
                }
                else
                {
                    itemQty.Text = string.Format(GetString(Resource.String.OrderItemQty), Math.Round(orderLines.Sum(x => x.EnteredQty), 2), orderLines.Sum(x => x.Qty));
                }
            }
            if (item != null)
            {
                itemIdText.Text = string.Format(Resources.GetString(Resource.String.ItemId), item.Id);
                itemUOM.Text = string.Empty;
                // Lists each unit of measure with its quantity per unit, one per line, with no
                // newline after the last one.
                foreach (var uom in item.ItemUOMs)
                {
                    itemUOM.Append(string.Format(GetString(Resource.String.ItemUOM), uom.DisplayString, uom.QtyPerUom));
                    if (uom != item.ItemUOMs.Last())
                    {
                        itemUOM.Append("\n");
                    }
                }
            }
        }
    }
}
