/*
 * Lets the user attach scanned boxes to customer orders and adjust label counts before item
 * picking. On first creation the fragment loads a picking order for the order ids in its arguments
 * and keeps it in AppData.CustomerPickingOrder. Every edit changes that shared object and then
 * rebuilds the adapter from it. The adapter flattens the order into order headers, each followed
 * by its boxes, and reports plus, minus and delete taps back to the fragment. The up button
 * unlocks the terminal's lines before going to the menu; Done opens item picking.
 */
using System;
using Android.App;
using Android.Content;
using Android.OS;
using AndroidX.Fragment.App;
using Presentation.Activities.Base;
using Presentation.Activities.Menu;
using Android.Widget;
using Android.Views;
using MelriVik.Omni.GUIExtensions.Android.Widget.Button;
using System.Collections.Generic;
using AndroidX.RecyclerView.Widget;
using MelriVik.Omni.Domain.DataModel.Inventory.CustomerOrders;
using Android.Runtime;
using System.Linq;
using Presentation.Models;
using Presentation.Adapters;
using Presentation.Utils;
using Presentation.Utils.Utils;
using Android.Content.Res;
using MelriVik.Omni.Domain.Services.Inventory.CustomerOrders;
using MelriVik.Omni.Infrastructure.Data.Omniservice.Inventory.CustomerOrder;
using MelriVik.Omni.GUIExtensions.Android.Dialog;
using ZXing.Mobile;
using MelriVik.Omni.Domain.Services.Inventory.Items;
using MelriVik.Omni.Inventory.Infrastructure.Data.Sqlite.Items;

namespace Presentation.Activities.CustomerOrderLinkingOrders
{
    [Activity (Label = "CustomerOrderLinkingOrdersActivity")]
    public class CustomerOrderLinkingOrdersActivity : InventoryActivity
    {
        const string CustomerOrderFragmengTag = "CustomerOrderFragmengTag";

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            SupportActionBar.SetDisplayHomeAsUpEnabled(true);
            SupportActionBar.SetHomeAsUpIndicator(Resource.Drawable.AppBarXIcon);

            if (bundle == null)
            {
                var fragment = new CustomerOrderLinkingOrdersFragment();
                fragment.Arguments = Intent.Extras;

                var transaction = SupportFragmentManager.BeginTransaction();
                // The tag lets GoBack find this fragment again, including the instance restored
                // after recreation.
                transaction.Replace(ContentId, fragment, CustomerOrderFragmengTag);
                transaction.Commit();
            }
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                // Navigation happens only through the callback, so the fragment can hold it back.
                // ClearTop with SingleTop brings an existing MenuActivity to the front and drops
                // the activities above it, rather than starting a new menu.
                case Android.Resource.Id.Home:
                    GoBack(() =>
                    {
                        var intent = new Intent();
                        intent.SetClass(this, typeof(MenuActivity));
                        intent.AddFlags(ActivityFlags.ClearTop);
                        intent.AddFlags(ActivityFlags.SingleTop);
                        StartActivity(intent);
                    });
                    return true;
                default:
                    return base.OnOptionsItemSelected(item);
            }
        }

        /// <summary>
        /// With no fragment attached under the tag there is nothing to unlock, so the callback runs
        /// at once.
        /// </summary>
        private void GoBack(Action goBack)
        {
            var fragment = SupportFragmentManager.FindFragmentByTag(CustomerOrderFragmengTag) as CustomerOrderLinkingOrdersFragment;
            if (fragment != null)
            {
                fragment.GoBack(goBack);
            }
            else
            {
                goBack();
            }
        }
    }

    /// <summary>
    /// Holds a mixed list of CustomerOrderPickHeader and CustomerPickingBox objects. The view type
    /// (0 for a header, 1 for a box) decides which holder is created and bound.
    /// </summary>
    internal class CustomerOrderLinkingOrdersAdapter : RecyclerView.Adapter
	{
        /// <summary>
        /// Direction of a plus or minus tap on an order row. It is passed to the fragment, which
        /// applies the change and clamps the count at zero.
        /// </summary>
        public enum LabelsCount
        {
            Increment, Decrement
        }

        private Action<CustomerPickingBox> itemPickingBoxClickedListener;
        private Action<CustomerOrderPickHeader, LabelsCount> itemCustomerOrderClickedListener;

        private List<Object> orders = new List<object>();

        public CustomerOrderLinkingOrdersAdapter(Action<CustomerPickingBox> itemPickingBoxClickedListener, Action<CustomerOrderPickHeader, LabelsCount> itemCustomerOrderClickedListener)
        {
            this.itemPickingBoxClickedListener = itemPickingBoxClickedListener;
            this.itemCustomerOrderClickedListener = itemCustomerOrderClickedListener;
        }

        /// <summary>
        /// A null order leaves the current list unchanged. Each order is followed directly by the
        /// boxes whose CustomerOrderNumber equals its Id. For example, orders A and B with boxes
        /// b1(A), b2(B) and b3(A) give A, b1, b3, B, b2. Boxes matching no order are not shown.
        /// </summary>
        public void SetItems(CustomerPickingOrder pickingOrder)
        {
            if (pickingOrder == null)
                return;

            orders.Clear();

            foreach (var order in pickingOrder.CustomerOrders)
            {
                orders.Add(order);
                orders.AddRange(pickingOrder.Boxes.Where(x => x.CustomerOrderNumber == order.Id));
            }

            NotifyDataSetChanged();
        }
      
        public override int ItemCount
        {
            get
            {
                return orders == null ? 0 : orders.Count;
            }
        }
        public override int GetItemViewType(int position)
        {
            // These values must match the viewType checks in OnCreateViewHolder.
            return (orders[position] is CustomerOrderPickHeader) ? 0 : 1;
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            if (holder is CustomerOrderViewHolder)
            {
                var customerOrderPickHeader = orders[position] as CustomerOrderPickHeader;
                var customerOrderViewHolder = holder as CustomerOrderViewHolder;

                if (customerOrderPickHeader == null || customerOrderViewHolder == null)
                    return;

                // In scan-labels mode the row shows only the order id, because counts apply only
                // when labels are printed.
                if (AppData.CustomerPickingOrder.PrintLabel == LabelSetting.ScanLabels)
                {
                    customerOrderViewHolder.Title.Text = customerOrderPickHeader.Id;
                    customerOrderViewHolder.Count.Visibility = ViewStates.Gone;
                    customerOrderViewHolder.Plus.Visibility = ViewStates.Gone;
                    customerOrderViewHolder.Minus.Visibility = ViewStates.Gone;
                }
                else
                {
                    customerOrderViewHolder.Title.Text = customerOrderPickHeader.Id;
                    customerOrderViewHolder.Count.Text = customerOrderPickHeader.LabelsToPrint.ToString();
                }
            }
            else if (holder is CustomerOrderBoxViewHolder)
            {
                var pickingBox = orders[position] as CustomerPickingBox;
                var customerOrderBoxViewHolder = holder as CustomerOrderBoxViewHolder;

                if (pickingBox != null && customerOrderBoxViewHolder != null)
                {
                    customerOrderBoxViewHolder.ItemTitle.Text = pickingBox.Id;
                }
            }
        }

        /// <summary>
        /// Click callbacks receive the holder's adapter position and look the object up in orders
        /// at tap time. A removed holder reports -1, which the position &lt; 0 guards ignore. The
        /// as-casts skip positions that hold the other object type.
        /// </summary>
        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            RecyclerView.ViewHolder viewHolder = null;

            if (viewType == 0)
            {
                viewHolder = new CustomerOrderViewHolder(ViewUtils.Inflate(LayoutInflater.From(parent.Context), Resource.Layout.CustomerOrderLinkingOrdersItemLayout, parent, false), 
                    (position, labelsCount) => 
                    {
                        if (position < 0)
                            return;
                        var item = orders[position] as CustomerOrderPickHeader;
                        if (itemCustomerOrderClickedListener != null && item != null)
                            itemCustomerOrderClickedListener(item, labelsCount);
                    });
            }
            else if (viewType == 1)
            {
                viewHolder = new CustomerOrderBoxViewHolder(ViewUtils.Inflate(LayoutInflater.From(parent.Context), Resource.Layout.CustomerOrderLinkingOrdersBoxesItemLayout, parent, false), 
                    (position) => {

                        if (position < 0)
                            return;
                        var i = orders[position] as CustomerPickingBox;
                        if (itemPickingBoxClickedListener != null && i != null)
                            itemPickingBoxClickedListener(i);
                    });
            }
            return viewHolder;
        }

        public class CustomerOrderViewHolder : RecyclerView.ViewHolder, View.IOnClickListener
        {
            private Action<int, LabelsCount> itemCustomerOrderClicked;

            public TextView Title { get; set; }
            public ImageButton Plus { get; set; }
            public ImageButton Minus { get; set; }
            public TextView Count { get; set; }
        

            public CustomerOrderViewHolder(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
            {

            }

            public CustomerOrderViewHolder(View itemView, Action<int, LabelsCount> itemCustomerOrderClicked) : base(itemView)
            {
                Title = itemView.FindViewById<TextView>(Resource.Id.customerOrderLinkingOrdersTitle);
                Minus = itemView.FindViewById<ImageButton>(Resource.Id.orderDecrease);
                Plus = itemView.FindViewById<ImageButton>(Resource.Id.orderIncrease);
                Count = itemView.FindViewById<TextView>(Resource.Id.labelCount);

                this.itemCustomerOrderClicked = itemCustomerOrderClicked;

                Plus.SetOnClickListener(this);
                Minus.SetOnClickListener(this);

            }

            /// <summary>
            /// Both buttons share this listener, so the view id decides whether the count goes up
            /// or down.
            /// </summary>
            public void OnClick(View v)
            {
                switch (v.Id)
                {
                    case Resource.Id.orderIncrease:
                        {
                                itemCustomerOrderClicked(AdapterPosition, LabelsCount.Increment);
                            break;
                        }
                    case Resource.Id.orderDecrease:
                        {
                                itemCustomerOrderClicked(AdapterPosition, LabelsCount.Decrement);
                            break;
                        }
                }
            }
        }

        public class CustomerOrderBoxViewHolder : RecyclerView.ViewHolder, View.IOnClickListener
        {
            private Action<int> itemClicked;

            public ImageButton deleteBoxButton { get; private set; }
            public TextView ItemTitle { get; private set; }

            public CustomerOrderBoxViewHolder(View itemView, Action<int> itemClicked) : base(itemView)
            {
                ItemTitle = itemView.FindViewById<TextView>(Resource.Id.orderBoxTitle);
                deleteBoxButton = itemView.FindViewById<ImageButton>(Resource.Id.deleteBoxButton);

                this.itemClicked = itemClicked;

                deleteBoxButton.SetOnClickListener(this);
                itemView.SetOnClickListener(this);
            }

            /// <summary>
            /// The row itself also has this listener, but only the delete button's id leads to a
            /// callback; taps elsewhere on the row do nothing.
            /// </summary>
            public void OnClick(View v)
            {
                if (v.Id == Resource.Id.deleteBoxButton)
                {
                    itemClicked(AdapterPosition);
                }
            }
        }
    }

    /// <summary>
    /// The picking order is read from and written to AppData.CustomerPickingOrder, not a field of
    /// its own. Its contents therefore survive recreation of the fragment, and the adapter is
    /// always refilled from that shared object.
    /// </summary>
    public class CustomerOrderLinkingOrdersFragment : InventoryFragment, View.IOnClickListener
    {
        private CustomerOrderService customerOrderService;
        private CustomerOrderLinkingOrdersAdapter adapter;
        private String boxId;
        private List<string> customerOrderIds;
        private string pickingArea;
        private IMenuItem itemBarcode;
        private IMenuItem itemPrintLabels;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            customerOrderService = new CustomerOrderService(new CustomerOrderRepository());

            if (!AppData.UseDebugSettings(Activity))
                Activity.Title = GetString(Resource.String.customerOrderLinkTitle);

            HasOptionsMenu = true;

            // boxId holds the last scanned code until OrderSelected, a dialog callback, can use
            // it.
            boxId = string.Empty;
            View view = ViewUtils.Inflate(inflater, Resource.Layout.customerOrderLinkingOrdersLayout, null);

            // The arguments are the launching intent's extras: "Ids" holds the customer order ids
            // and "PickingArea" may be absent.
            customerOrderIds = Arguments.GetStringArray("Ids").ToList();
            pickingArea = Arguments.GetString("PickingArea");

            view.FindViewById<ColoredButton>(Resource.Id.customerOrderLinkingOrdersDoneButton).SetOnClickListener(this);

            var recyclerView = view.FindViewById<RecyclerView>(Resource.Id.customerOrderLinkingOrdersRecyclerView);
            recyclerView.SetLayoutManager(new LinearLayoutManager(Activity));
            recyclerView.HasFixedSize = true;
            recyclerView.AddItemDecoration(new DefaultItemDecoration(Activity));

            adapter = new CustomerOrderLinkingOrdersAdapter(ItemBoxClicked, ItemCustomerOrderClicked);
            recyclerView.SetAdapter(adapter);

            // Loads only when there are ids and either this is a first creation or the shared
            // picking order is missing. In every other case the existing
            // AppData.CustomerPickingOrder is kept and OnResume rebinds it.
            if (customerOrderIds.Any() && (savedInstanceState == null || AppData.CustomerPickingOrder == null))
            {
                LoadCustomerOrders();
            }

            return view;
        }

        public override void OnResume()
        {
            base.OnResume();
            adapter.SetItems(AppData.CustomerPickingOrder);
        }

        /// <summary>
        /// Runs the callback only when unlocking the terminal's lines returns true. On false the
        /// user stays on this screen. The method is async void, so the caller returns before the
        /// unlock finishes.
        /// </summary>
        public async void GoBack(Action goBack)
        {
            CustomerOrderModel customerOrderModel = new CustomerOrderModel(Context);
            var res = await customerOrderModel.CustomerOrderUnlockLinesAsync(AppData.Terminal.Id);
            if (res)
            {
                goBack();
            }
          
        }

        /// <summary>
        /// Changes the header object in place, then copies its count onto the order in AppData that
        /// matches both Id and NoOfLines. For example, a count of 0 decremented becomes -1 and is
        /// reset to 0.
        /// </summary>
        private void ItemCustomerOrderClicked(CustomerOrderPickHeader customerOrder, CustomerOrderLinkingOrdersAdapter.LabelsCount labelCount )
        {
            if (labelCount == CustomerOrderLinkingOrdersAdapter.LabelsCount.Decrement)
            {
                customerOrder.LabelsToPrint--;
            }
            else
            {
                customerOrder.LabelsToPrint++;
            }

            if (customerOrder.LabelsToPrint < 0)
            {
                customerOrder.LabelsToPrint = 0;
            }

            AppData.CustomerPickingOrder.CustomerOrders.Find(x => x.Id == customerOrder.Id && x.NoOfLines == customerOrder.NoOfLines).LabelsToPrint = customerOrder.LabelsToPrint;

            adapter.SetItems(AppData.CustomerPickingOrder);
        }

        /// <summary>
        /// Narrows the cached headers to the requested ids. It then sends one COPickingLineRequest
        /// per id, using an empty picking area when none was given. The result replaces
        /// AppData.CustomerPickingOrder and sets the barcode menu item, since the menu may have
        /// been built before the data arrived.
        /// </summary>
        async void LoadCustomerOrders()
        {
            var customerOrders = AppData.CustomerPickingHeaders.Where(x => customerOrderIds.Contains(x.Id)).ToList();

            var request = new List<COPickingLineRequest>();
            foreach(string customerOrderID in customerOrderIds)
            {
                var cor = new COPickingLineRequest
                {
                    PickingArea = pickingArea ?? "",
                    OrderNo = customerOrderID,
                    StoreNo = AppData.Terminal.Store.Id,
                    TerminalNo = AppData.Terminal.Id
                };

                request.Add(cor);
            }

            var pickingOrder = await customerOrderService.GetPickingOrder (new ItemRepository(), customerOrders, request);

            AppData.CustomerPickingOrder = pickingOrder;

            if(AppData.CustomerPickingOrder.PrintLabel == LabelSetting.ScanLabels)
            {
                itemBarcode.SetVisible(true);
            }
            else
            {
                itemBarcode.SetVisible(false);
            }
            adapter.SetItems(pickingOrder);
        }

        /// <summary>
        /// Asks before removing. "Yes" removes the first box in AppData that matches both Id and
        /// order number, so of two identical entries only one goes. "No" does nothing.
        /// </summary>
        void ItemBoxClicked(CustomerPickingBox item)
        {
            if (item != null)
            {
                AlertDialog.Builder alert = new AlertDialog.Builder(Activity);
                alert.SetTitle(item.Id);
                alert.SetMessage(Resource.String.customerOrderLinkConfirmRemoveLine);
                alert.SetNegativeButton(Resource.String.no, (sender, args) =>
                {
                });
                alert.SetPositiveButton(Resource.String.yes, (sender, e) =>
                {
                    var box = AppData.CustomerPickingOrder.Boxes.Find(x => x.Id == item.Id && x.CustomerOrderNumber == item.CustomerOrderNumber);
                    AppData.CustomerPickingOrder.Boxes.Remove(box);
                    adapter.SetItems(AppData.CustomerPickingOrder);
                });
                alert.Show();
            }
        }

        /// <summary>
        /// The print-labels item is always hidden here. The barcode item is shown only in
        /// scan-labels mode, and only once a picking order is present; otherwise LoadCustomerOrders
        /// sets it later.
        /// </summary>
        public override void OnCreateOptionsMenu(IMenu menu, MenuInflater inflater)
        {
            inflater.Inflate(Resource.Menu.CustomerOrderLinkingServicesMenu, menu);

            itemBarcode = menu.FindItem(Resource.Id.menuBarcodeScanner);
            itemPrintLabels = menu.FindItem(Resource.Id.printLabelsMenu);
            itemPrintLabels.SetVisible(false);
            if (AppData.CustomerPickingOrder != null)
                itemBarcode.SetVisible(AppData.CustomerPickingOrder.PrintLabel == LabelSetting.ScanLabels);

            base.OnCreateOptionsMenu(menu, inflater);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                case Resource.Id.menuBarcodeScanner:
                    StartBarcodeScanner();
                    break;
            }

            return base.OnOptionsItemSelected(item);
        }

        /// <summary>
        /// Uses the ZXing scanner limited to the app's supported formats. A null result or empty
        /// text changes nothing. With a single order the box is attached directly. Otherwise a
        /// dialog lists the order ids in CustomerOrders order, so the chosen index maps straight
        /// back to that list.
        /// </summary>
        async void StartBarcodeScanner()
        {
            var options = new MobileBarcodeScanningOptions { PossibleFormats = CameraBarcodeScannerUtils.GetSupportedBarcodeFormats() };
            MobileBarcodeScanner.Initialize(Activity.Application);

            var scanner = new MobileBarcodeScanner();
            var result = await scanner.Scan(options);

            if (result != null)
            {
                if (!string.IsNullOrEmpty(result.Text))
                {
                    boxId = result.Text;
                    if (AppData.CustomerPickingOrder.CustomerOrders.Count == 1)
                    {
                        AddBoxToOrder(boxId);
                    }
                    else
                    {
                        AlertDialog.Builder dialog = new AlertDialog.Builder(Context);
                        dialog.SetTitle(GetString(Resource.String.selectCustomerOrder));
                        dialog.SetItems(AppData.CustomerPickingOrder.CustomerOrders.Select(x => x.Id).ToArray(), OrderSelected);

                        dialog.Create().Show();
                    }
                }
            }
        }

        /// <summary>
        /// Called only when there is exactly one order, so index 0 is that order.
        /// </summary>
        void AddBoxToOrder(string boxId)
        {
            var pickingBox = new CustomerPickingBox(boxId);
            pickingBox.CustomerOrderNumber = AppData.CustomerPickingOrder.CustomerOrders [0].Id;
            AppData.CustomerPickingOrder.Boxes.Add(pickingBox);
            adapter.SetItems(AppData.CustomerPickingOrder);
        }

        /// <summary>
        /// e.Which is the index of the tapped dialog entry. That list was built from CustomerOrders
        /// in the same order, so index 1 assigns the box to the second order.
        /// </summary>
        void OrderSelected(object sender, DialogClickEventArgs e)
        {
            var pickingBox = new CustomerPickingBox(boxId);
            pickingBox.CustomerOrderNumber = AppData.CustomerPickingOrder.CustomerOrders [e.Which].Id;
            AppData.CustomerPickingOrder.Boxes.Add(pickingBox);
            adapter.SetItems(AppData.CustomerPickingOrder);
        }

        public void OnClick(View v)
        {
            switch (v.Id)
            {
                case Resource.Id.customerOrderLinkingOrdersDoneButton:
                    CheckIfPrintingLabel();
                    break;
            }
        }

        /// <summary>
        /// In scan-labels mode every order must have at least one box. For example, with orders A
        /// and B and a box only for A, a message is shown and the screen stays. In other modes item
        /// picking starts straight away. The intent carries no extras.
        /// </summary>
        public async void CheckIfPrintingLabel()
        {
            if (AppData.CustomerPickingOrder.PrintLabel == LabelSetting.ScanLabels)
            {
                if (AppData.CustomerPickingOrder.CustomerOrders.Any(order => !AppData.CustomerPickingOrder.Boxes.Any(box => box.CustomerOrderNumber == order.Id)))
                {
                    var messageDialog = new AsyncDialog(Activity);
                    messageDialog.SetMessage(Resource.String.customerOrderLinkAllOrdersNeedBoxes);
                    messageDialog.SetPositiveButton(Resource.String.ok);
                    await messageDialog.Show();
                }
                else
                {
                    Intent intent = new Intent();
                    intent.SetClass(Activity, typeof(Presentation.Activities.CustomerOrderItemPicking.CustomerOrderItemPickingActivity));
                    StartActivity(intent);
                }
            }
            else
            {
                Intent intent = new Intent();
                intent.SetClass(Activity, typeof(Presentation.Activities.CustomerOrderItemPicking.CustomerOrderItemPickingActivity));
                StartActivity(intent);
            }
        }
    }
}
