/*
 * Runs the customer order picking screen. It lists the lines of the shared
 * AppData.CustomerPickingOrder and shows lines-left and items-left totals in the footer. Scans
 * come in two steps: an item barcode is checked against the order lines, then the itemScanned flag
 * routes the next scan to box handling, which records selectedItem and itemQuantity on the order.
 * When every picking header picks multiple orders, an item scan opens the item detail screen
 * instead. Reloading happens in OnResume, so changes made on other screens show up on return. The
 * adapter draws each line with a status colour and loads its image asynchronously, and a tag
 * guards against the row being reused while the image loads.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using AndroidX.Core.Content.Resources;
using AndroidX.Fragment.App;
using AndroidX.RecyclerView.Widget;
using MelriVik.Omni.Domain.DataModel.Base;
using MelriVik.Omni.Domain.DataModel.Base.Base;
using MelriVik.Omni.Domain.DataModel.Base.Retail;
using MelriVik.Omni.Domain.DataModel.Inventory.Barcode;
using MelriVik.Omni.Domain.DataModel.Inventory.CustomerOrders;
using MelriVik.Omni.Domain.DataModel.Inventory.Items;
using MelriVik.Omni.Domain.DataModel.Inventory.Items.SpecialCase;
using MelriVik.Omni.Domain.Services.Base.Loyalty;
using MelriVik.Omni.Domain.Services.Inventory.Barcode;
using MelriVik.Omni.GUIExtensions.Android.Dialog;
using MelriVik.Omni.Infrastructure.Data.Omniservice.Shared;
using Presentation.Activities.CustomerOrderItemDetail;
using Presentation.Activities.CustomerOrderLinkingOrders;
using Presentation.Activities.CustomerOrderLocation;
using Presentation.Activities.CustomerOrders;
using Presentation.Activities.Lookup;
using Presentation.Activities.Base;
using Presentation.Adapters;
using Presentation.Models;
using Presentation.Utils;
using Presentation.Utils.Utils;
using static Presentation.Utils.Utils.ImageUtils;
using Java.Lang;
using Math = System.Math;
using Result = ZXing.Result;
using ZXing.Mobile;
using CameraBarcodeScannerUtils = Presentation.Utils.Utils.CameraBarcodeScannerUtils;
using ViewUtils = Presentation.Utils.Utils.ViewUtils;
using System.Threading.Tasks;

namespace Presentation.Activities.CustomerOrderItemPicking
{
    class CustomerOrderItemPickingFragment : InventoryFragment, View.IOnClickListener
    {
        /// <summary>
        /// Request code sent with the variant picker and matched in OnActivityResult.
        /// </summary>
        private const int VariantScreenRequestCode = 0;
        private ItemModel itemModel;
        private CustomerOrderItemPickingAdapter adapter;
        /// <summary>
        /// Set by ItemSelected; OnActivityResult gives it the chosen variant and HandleBoxScanned
        /// records the box against it.
        /// </summary>
        private InventoryItem selectedItem;
        private TextView itemsLeft;
        private TextView lines;
        private TextView directions;
        /// <summary>
        /// True between an item scan and its box scan; it decides how StartBarcodeScanner routes
        /// the next code and which directions the footer shows.
        /// </summary>
        private bool itemScanned;
        /// <summary>
        /// Quantity taken from a barcode mask, or 0 when the scan carried none; passed to
        /// BoxScanned with the box code.
        /// </summary>
        private decimal itemQuantity;

        /// <summary>
        /// Only builds views and wires listeners; the data is loaded in OnResume, which runs after
        /// this.
        /// </summary>
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            this.itemModel = new ItemModel(Activity);

            // Needed so that OnCreateOptionsMenu is called and the print and barcode actions
            // appear.
            HasOptionsMenu = true;
            if (!AppData.UseDebugSettings(Activity))
                Activity.Title = this.GetString(Resource.String.title_customer_orders);

            View root = ViewUtils.Inflate(inflater, Resource.Layout.item_picking, null, true);

            root.FindViewById(Resource.Id.confirm_button).SetOnClickListener(this);

            var recyclerView = root.FindViewById<RecyclerView>(Resource.Id.recyclerview);
            recyclerView.SetLayoutManager(new LinearLayoutManager(Activity));
            recyclerView.HasFixedSize = true;
            recyclerView.AddItemDecoration(new DefaultItemDecoration(Activity));

            // Row clicks go to ItemClicked, which opens the item detail without a barcode.
            this.adapter = new CustomerOrderItemPickingAdapter(ItemClicked);
            recyclerView.SetAdapter(this.adapter);
            lines = (TextView)root.FindViewById(Resource.Id.selectedLines);
            itemsLeft = (TextView)root.FindViewById(Resource.Id.itemsLeft);
            directions = (TextView)root.FindViewById(Resource.Id.directions);

            return root;
        }

        /// <summary>
        /// Navigates only if unlocking this terminal's lines succeeds; ClearTop with SingleTop
        /// brings an existing CustomerOrderActivity to the front and closes the screens above it
        /// instead of stacking a new one.
        /// </summary>
        public async void GoBack(Action goBack)
        {
            CustomerOrderModel model = new CustomerOrderModel(Context);
            bool success = await model.CustomerOrderUnlockLinesAsync(AppData.Terminal.Id);
            if (success)
            {
                var intent = new Intent();
                intent.SetClass(Context, typeof(CustomerOrderActivity));
                intent.AddFlags(ActivityFlags.ClearTop);
                intent.AddFlags(ActivityFlags.SingleTop);
                StartActivity(intent);
            }
        }

        /// <summary>
        /// Reloads on every resume, so quantities changed on the detail, variant or location
        /// screens appear when the user returns.
        /// </summary>
        public override void OnResume()
        {
            base.OnResume();
            LoadPickingOrder();
        }

        public override void OnCreateOptionsMenu(IMenu menu, MenuInflater inflater)
        {
            inflater.Inflate(Resource.Menu.actionbar_barcode_print_button, menu);
            base.OnCreateOptionsMenu(menu, inflater);
        }

        /// <summary>
        /// Handled actions still fall through to the base call, whose result is returned for every
        /// item.
        /// </summary>
        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                case Resource.Id.action_print:
                    OpenPrintLabelScreen();
                    break;
                case Resource.Id.action_barcode:
                    StartBarcodeScanner();
                    break;
            }

            return base.OnOptionsItemSelected(item);
        }

        /// <summary>
        /// Opens the linking-orders screen with an empty Ids array under the "Ids" key.
        /// </summary>
        private void OpenPrintLabelScreen()
        {
            var orderIds = new string[0];
            var intent = new Intent();
            intent.SetClass(Activity, typeof(CustomerOrderLinkingOrdersActivity));
            intent.PutExtra("Ids", orderIds);
            StartActivity(intent);
        }

        /// <summary>
        /// Reads the lines from the shared picking order, never from a local copy, and then
        /// recomputes the footer from the same shared state.
        /// </summary>
        private void LoadPickingOrder()
        {
            var items = AppData.CustomerPickingOrder.GetOrderLines();
            adapter.SetItems(items);
            UpdateFooter();
        }

        private void UpdateFooter()
        {
            // Both branches use the same colour; only the instruction text changes between "scan
            // items" and "confirm box".
            if (itemScanned)
            {
                directions.Text = GetString(Resource.String.customer_picking_confirm_box);
                directions.SetTextColor(new Color(ResourcesCompat.GetColor(Resources, Resource.Color.button_pressed, null)));
            }
            else
            {
                directions.Text = GetString(Resource.String.customer_picking_scan_items);
                directions.SetTextColor(new Color(ResourcesCompat.GetColor(Resources, Resource.Color.button_pressed, null)));
            }

            lines.Text = string.Format(GetString(Resource.String.customer_picking_number_of_lines), AppData.CustomerPickingOrder.GetOrderLines().Count);

            // Totals come from every line of every customer order, using QuantityBase, not from
            // the merged list given to the adapter.
            var total = decimal.Zero;
            var totalScanned = decimal.Zero;
            foreach (CustomerOrderPickHeader customerOrder in AppData.CustomerPickingOrder.CustomerOrders)
            {
                foreach (CustomerOrderPickLine line in customerOrder.Lines)
                {
                    total = total + line.QuantityBase;
                    totalScanned = totalScanned + line.EnteredQty;
                }
            }

            // Each total is rounded to two decimals before subtracting: a total of 10.005 and
            // scanned 3.5 give 10.00 - 3.50 = 6.50 items left.
            itemsLeft.Text = string.Format(GetString(Resource.String.customer_picking_items_left), (Math.Round(total, 2) - Math.Round(totalScanned, 2)));
        }

        private async void StartBarcodeScanner()
        {
            var options = new MobileBarcodeScanningOptions
            {
                PossibleFormats = CameraBarcodeScannerUtils.GetSupportedBarcodeFormats()
            };

            // The scanner library is initialised with the application before any scanner is
            // created.
            MobileBarcodeScanner.Initialize(Activity.Application);
            var barcodeScanner = new MobileBarcodeScanner();
            Result result = await barcodeScanner.Scan(options);
            // A missing result or empty text is ignored, and itemScanned stays as it was.
            if (result != null && !string.IsNullOrEmpty(result.Text))
            {
                // The same scan action serves both steps: after an item has been accepted, the
                // next code is taken as a box code.
                if (itemScanned)
                    HandleBoxScanned(result.Text);
                else
                    HandleBarcodeScanned(result.Text);
            }
        }

        /// <summary>
        /// Opens the item detail with ItemId and, when set, VariantId; unlike GoToItemDetail it
        /// sends no Barcode extra.
        /// </summary>
        private void ItemClicked(CustomerPickingLine customerPickingLine)
        {
            var intent = new Intent();
            intent.SetClass(Activity, typeof(Activities.CustomerOrderItemDetail.CustomerOrderItemDetailActivity));
            intent.PutExtra("ItemId", customerPickingLine.Item.Id);
            if (customerPickingLine.Item.Variant != null)
            {
                intent.PutExtra("VariantId", customerPickingLine.Item.Variant.Id);
            }
            StartActivity(intent);
        }

        /// <summary>
        /// Looks up the scanned code; only items that occur in the order's lines go on to the
        /// lookup-result overload, and any other item gets an OK-only dialog.
        /// </summary>
        public async void HandleBarcodeScanned(string barcode)
        {
            var barcodeLookupResult = await itemModel.ItemGetByBarcode(barcode, true);
            if (AppData.CustomerPickingOrder.ItemInOrderLines(barcodeLookupResult.Item.Id))
            {
                HandleBarcodeScanned(barcodeLookupResult);
                return;
            }

            var dialog = new AsyncDialog(Context);
            dialog.SetMessage(Resource.String.customer_picking_scanned_item_not_on_line);
            dialog.SetPositiveButton(Resource.String.ok_capital);
            await dialog.Show();
        }

        /// <summary>
        /// A missing or unknown item gives error feedback: a short pause, a vibration, then the
        /// error sound twice with the generator's own delay in between.
        /// </summary>
        public async void HandleBarcodeScanned(BarcodeLookupResult barcodeLookupResult)
        {
            if (barcodeLookupResult?.Item == null || barcodeLookupResult.Item is UnknownInventoryItem)
            {
                await Task.Delay(200);
                var toneGenerator = new ErrorToneGenerator();
                toneGenerator.Vibrate(Activity);
                await toneGenerator.PlaySoundAsync();
                await Task.Delay(toneGenerator.Delay);
                await toneGenerator.PlaySoundAsync();
            }
            else
            {
                // Set before branching, so the footer and the next scan treat the item as taken
                // unless it is reset below.
                itemScanned = true;
                // TrueForAll returns true for an empty header list, so with no headers the scan
                // also goes straight to the item detail screen.
                if (AppData.CustomerPickingHeaders.TrueForAll(x => x.PickMultipleOrder))
                {
                    GoToItemDetail(barcodeLookupResult.Item, barcodeLookupResult.Item.Barcode.Id);
                    // Reset because the detail screen handles the rest; the next scan is treated
                    // as an item again.
                    itemScanned = false;
                }
                else
                {
                    ItemSelected(barcodeLookupResult.Item, barcodeLookupResult);
                }
            }
        }

        /// <summary>
        /// Items with variants but no variant chosen open the variant picker and stop here;
        /// OnActivityResult continues from selectedItem. All other paths store a quantity through
        /// UpdateItem.
        /// </summary>
        private void ItemSelected(InventoryItem item, BarcodeLookupResult lookupResult = null)
        {
            selectedItem = item;
            // item with variants and variant not set
            if (item.HasVariants && item.Variant == null)
            {
                Intent intent = new Intent();
                intent.SetClass(this.Activity, typeof(VariantActivity));
                intent.PutExtra("ItemId", item.Id);
                StartActivityForResult(intent, VariantScreenRequestCode);
            }
            else
            {
                if (lookupResult != null)
                {
                    var maskLookupResult = lookupResult as BarcodeMaskLookupResult;
                    if (maskLookupResult != null)
                    {
                        // A mask result with quantity zero is handled like a plain barcode, so
                        // itemQuantity becomes 0 either way.
                        if (maskLookupResult.Qty == decimal.Zero)
                        {
                            UpdateItem();
                        }
                        else
                        {
                            var result = maskLookupResult;
                            UpdateItem(result.Qty);
                        }
                    }
                    else
                    {
                        UpdateItem();
                    }
                }
                else
                {
                    UpdateItem();
                }
            }
        }

        /// <summary>
        /// Only an Ok result for the variant request does anything; it loads the chosen variant
        /// onto selectedItem and opens the detail screen instead of storing a quantity. The base
        /// call runs for every request.
        /// </summary>
        public override async void OnActivityResult(int requestCode, int resultCode, Intent data)
        {
            if (requestCode == VariantScreenRequestCode)
            {
                if (resultCode == (int)global::Android.App.Result.Ok)
                {
                    string variantId = data.Extras.GetString("VariantId");
                    selectedItem.Variant = await itemModel.VariantGetById(selectedItem.Id, variantId);
                    GoToItemDetail(selectedItem, selectedItem.Barcode.Id);
                }
            }

            base.OnActivityResult(requestCode, resultCode, data);
        }

        /// <summary>
        /// Records the box for selectedItem with the stored itemQuantity, reloads the list and only
        /// then clears itemScanned. If BoxScanned throws LSOmniException, the flag stays true and
        /// the next scan is again treated as a box.
        /// </summary>
        private async void HandleBoxScanned(string code)
        {
            try
            {
                if (!string.IsNullOrEmpty(code))
                {
                    AppData.CustomerPickingOrder.BoxScanned(selectedItem, code, itemQuantity);
                    LoadPickingOrder();
                    itemScanned = false;
                }
            }
            catch (LSOmniException ex)
            {
                await this.itemModel.HandleUIExceptionAsync(ex);
            }
        }

        /// <summary>
        /// Stores the quantity for the coming box scan; the reload shows the confirm-box directions
        /// because itemScanned is already true.
        /// </summary>
        private void UpdateItem(decimal qty = 0)
        {
            itemQuantity = qty;
            LoadPickingOrder();
        }

        /// <summary>
        /// Same extras as ItemClicked plus the scanned barcode under "Barcode".
        /// </summary>
        private void GoToItemDetail(InventoryItem item, string barcode)
        {
            var intent = new Intent();
            intent.SetClass(Activity, typeof(CustomerOrderItemDetailActivity));
            intent.PutExtra("ItemId", item.Id);
            intent.PutExtra("Barcode", barcode);
            if (item.Variant != null)
            {
                intent.PutExtra("VariantId", item.Variant.Id);
            }
            StartActivity(intent);
        }

        /// <summary>
        /// If any line's Quantity differs from its EnteredQty, the user must confirm with Yes
        /// before the location screen opens; No leaves them on this screen. Fully picked orders go
        /// straight to it.
        /// </summary>
        public async void OnClick(View v)
        {
            if (AppData.CustomerPickingOrder.CustomerOrders.Any(order => order.Lines.Any(line => line.Quantity != line.EnteredQty)))
            {
                AsyncDialog dialog = new AsyncDialog(Activity);
                dialog.SetMessage(Resource.String.customer_picking_confirm_location);
                dialog.SetPositiveButton(Resource.String.yes_capital);
                dialog.SetNegativeButton(Resource.String.no_capital);
                if (await dialog.Show() == AsyncDialog.PosDialogResult.Positive)
                {
                    var locationIntent = new Intent();
                    locationIntent.SetClass(Activity, typeof(CustomerOrderLocationActivity));
                    StartActivity(locationIntent);
                }
            }
            else
            {
                var locationIntent = new Intent();
                locationIntent.SetClass(Activity, typeof(CustomerOrderLocationActivity));
                StartActivity(locationIntent);
            }
        }
    }

    class CustomerOrderItemPickingAdapter : RecyclerView.Adapter
    {
        private Action<CustomerPickingLine> itemClickedListener;
        private List<CustomerPickingLine> customerOrderLines;
        /// <summary>
        /// Used only to fetch row images by item and variant id.
        /// </summary>
        private SharedService sharedService;

        public CustomerOrderItemPickingAdapter(Action<CustomerPickingLine> itemClickedListener)
        {
            this.itemClickedListener = itemClickedListener;
            sharedService = new SharedService(new SharedRepository());
        }

        public void SetItems(List<CustomerPickingLine> customerOrderLines)
        {
            this.customerOrderLines = customerOrderLines;
            NotifyDataSetChanged();
        }

        public override int ItemCount
        {
            get
            {
                if (customerOrderLines == null)
                {
                    return 0;
                }
                return customerOrderLines.Count;
            }
        }

        /// <summary>
        /// Async because of the image fetch; by the time it finishes, the holder may have been
        /// rebound to another line, which the Image.Tag checks below detect.
        /// </summary>
        public override async void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            var customerOrderLine = customerOrderLines[position];
            if (customerOrderLine != null)
            {
                var itemPickingViewHolder = holder as CustomerOrderItemPickingViewHolder;
                if (itemPickingViewHolder != null)
                {
                    itemPickingViewHolder.ItemTitle.Text = customerOrderLine.Item.Description;
                    // Set item variant if feasible
                    if (customerOrderLine.Item.Variant == null)
                    {
                        itemPickingViewHolder.ItemVariant.Visibility = ViewStates.Gone;
                    }
                    else
                    {
                        itemPickingViewHolder.ItemVariant.Text = customerOrderLine.Item.Variant.ToString();
                        itemPickingViewHolder.ItemVariant.Visibility = ViewStates.Visible;
                    }

                    // Set item comment
                    if (!string.IsNullOrEmpty(customerOrderLine.CustomerComment))
                    {
                        itemPickingViewHolder.CustomerComment.Text = customerOrderLine.CustomerComment;
                        itemPickingViewHolder.CustomerComment.Visibility = ViewStates.Visible;
                    }
                    else
                    {
                        itemPickingViewHolder.CustomerComment.Visibility = ViewStates.Gone;
                    }

                    // Change main background and set status icon depending on item state
                    if (customerOrderLine.Status == PickingStatus.Finished)
                    {
                        itemPickingViewHolder.ItemView.SetBackgroundResource(Resource.Color.background_light);
                        itemPickingViewHolder.StatusView.Visibility = ViewStates.Visible;
                        itemPickingViewHolder.StatusView.SetBackgroundColor(new Color(ResourcesCompat.GetColor(itemPickingViewHolder.StatusView.Resources, Resource.Color.button_pressed, null)));
                    }
                    else if (customerOrderLine.Status == PickingStatus.NotFinished)
                    {
                        itemPickingViewHolder.ItemView.SetBackgroundResource(Resource.Color.background_light_yellow);
                        itemPickingViewHolder.StatusView.Visibility = ViewStates.Visible;
                        itemPickingViewHolder.StatusView.SetBackgroundColor(new Color(ResourcesCompat.GetColor(itemPickingViewHolder.StatusView.Resources, Resource.Color.colorAccent, null)));
                    }
                    else
                    {
                        itemPickingViewHolder.ItemView.SetBackgroundResource(Resource.Color.background_light_yellow);
                        itemPickingViewHolder.StatusView.Visibility = ViewStates.Gone;
                    }

                    // Set selected / total
                    itemPickingViewHolder.ItemTotal.Text = string.Format(itemPickingViewHolder.ItemTitle.Resources.GetString(Resource.String.plu_quantity), Math.Round(customerOrderLine.EnteredQty, 2), customerOrderLine.Qty); ;
                    // Same rule as the detail adapter: the entered quantity is shown rounded to
                    // two decimals, but the colour compares the unrounded values.
                    if (customerOrderLine.Qty == customerOrderLine.EnteredQty)
                    {
                        itemPickingViewHolder.ItemTotal.SetTextColor(new Color(ResourcesCompat.GetColor(itemPickingViewHolder.ItemTotal.Resources, Resource.Color.button_pressed, null)));
                    }
                    else
                    {
                        itemPickingViewHolder.ItemTotal.SetTextColor(new Color(ResourcesCompat.GetColor(itemPickingViewHolder.ItemTotal.Resources, Resource.Color.colorAccent, null)));
                    }

                    // Set location
                    itemPickingViewHolder.ItemLocation.Text = string.Format(itemPickingViewHolder.ItemLocation.Context.GetString(Resource.String.current_loc), customerOrderLine.ShelfLocation);

                    // Set and download the image                  
                    itemPickingViewHolder.Image.Tag = string.Empty;
                    // The old image is cleared first, so a recycled row never shows the previous
                    // line's picture while loading. The tag then records which item this bind
                    // expects.
                    ImageUtils.ClearImageView(itemPickingViewHolder.Image);
                    itemPickingViewHolder.Image.Tag = customerOrderLine.Item.Id;
                    // Requests one image at 100 by 100 for the item and its variant, if any.
                    var size = 100;
                    var images = await sharedService.ImageGetByRetailItemIdAsync(customerOrderLine.Item.Id, customerOrderLine.Item.Variant?.Id,
                        new ImageSize(size, size), 1, false);

                    // Check if the image is missing and remove the tag
                    if (images == null || !images.Any())
                    {
                        // The tag still matches only if the holder was not rebound during the
                        // await; clearing it leaves the empty image in place.
                        if (itemPickingViewHolder?.Image != null && itemPickingViewHolder.Image.Tag.ToString() == customerOrderLine.Item.Id)
                        {
                            itemPickingViewHolder.Image.Tag = string.Empty;
                        }
                    }
                    // Set the image or remove the tag
                    else
                    {
                        // The first image is drawn as a circle only if the holder still shows this
                        // item, so a late response cannot overwrite a reused row.
                        if (itemPickingViewHolder?.Image != null && itemPickingViewHolder.Image.Tag.ToString() == customerOrderLine.Item.Id)
                        {
                            itemPickingViewHolder.Image.Tag = string.Empty;
                            itemPickingViewHolder.Image.SetImageDrawable(new CircleDrawable(ImageUtils.DecodeImage(images[0].Image, true)));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The click callback looks up the line by the position the holder reports, and calls the
        /// listener only when both the listener and the line are non-null.
        /// </summary>
        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            return new CustomerOrderItemPickingViewHolder(ViewUtils.Inflate(LayoutInflater.From(parent.Context), Resource.Layout.item_customerorder_picking_item, parent, true), position =>
            {
                var customerPickingLine = customerOrderLines[position];
                if (itemClickedListener != null && customerPickingLine != null)
                {
                    this.itemClickedListener(customerPickingLine);
                }
            });
        }
    }

    /// <summary>
    /// Looks up each row's views once and turns row clicks into adapter positions for the callback.
    /// </summary>
    public class CustomerOrderItemPickingViewHolder : RecyclerView.ViewHolder, View.IOnClickListener
    {
        public TextView ItemTitle { get; private set; }
        public TextView ItemVariant { get; private set; }
        public TextView CustomerComment { get; private set; }
        public TextView ItemLocation { get; private set; }
        public TextView ItemTotal { get; private set; }
        public global::Android.Widget.ImageView Image { get; private set; }
        public View StatusView { get; private set; }

        Action<int> itemClicked;

        public CustomerOrderItemPickingViewHolder(View itemView, Action<int> itemClicked) : base(itemView)
        {
            this.ItemTitle = itemView.FindViewById<TextView>(Resource.Id.itemTitle);
            this.ItemTotal = itemView.FindViewById<TextView>(Resource.Id.itemTotal);
            this.ItemVariant = itemView.FindViewById<TextView>(Resource.Id.itemVariant);
            this.CustomerComment = itemView.FindViewById<TextView>(Resource.Id.itemComment);
            this.ItemLocation = itemView.FindViewById<TextView>(Resource.Id.itemLocation);
            this.Image = itemView.FindViewById<global::Android.Widget.ImageView>(Resource.Id.productImage);
            this.StatusView = itemView.FindViewById(Resource.Id.colorStatus);
            this.itemClicked = itemClicked;           
            itemView.SetOnClickListener(this);
        }

        public void OnClick(View v)
        {
            // AdapterPosition is -1 while the holder is not bound to an adapter position, for
            // example during removal, so such clicks are dropped.
            if (this.AdapterPosition >= 0)
                itemClicked(this.AdapterPosition);
        }
    }
}
