/*
 * Lets the user assign a storage location to each box of the shared AppData.CustomerPickingOrder.
 * A location can be typed by tapping a row, or scanned with the camera and then applied to a box
 * picked from a list. Both paths write to the box held in AppData and then call adapter.SetItems
 * to redraw. The place-order button sends the update through CustomerOrderModel and, on success,
 * returns to CustomerOrderActivity.
 */
using System.Linq;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using MelriVik.Omni.Domain.DataModel.Inventory.CustomerOrders;
using MelriVik.Omni.GUIExtensions.Android.Dialog;
using ZXing.Mobile;
using Presentation.Activities.Base;
using Presentation.Adapters;
using Presentation.Dialogs;
using Presentation.Utils;
using Presentation.Utils.Utils;
using Presentation.Models;
using Android.Content.Res;
using Android.App;
using Resources = Android.Content.Res.Resources;
using Android.Graphics;
using AndroidX.Core.Content;
using Presentation.Activities.CustomerOrders;

namespace Presentation.Activities.CustomerOrderLocation
{
    public class CustomerOrderLocationFragment : InventoryFragment, View.IOnClickListener
    {
        private CustomerOrderLocationAdapter adapter;
        /// <summary>
        /// Holds the last scanned text between StartBarcodeScanner and the OrderSelected callback,
        /// because the list dialog's click handler receives only the chosen index.
        /// </summary>
        private string location;
        private MelriVik.Omni.GUIExtensions.Android.Widget.Button.ColoredButton startPicking;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // The title is replaced only when debug settings are off.
            if (!AppData.UseDebugSettings(Activity))
                Activity.Title = GetString(Resource.String.customerOrder_locationTitle);

            HasOptionsMenu = true;
            var view = ViewUtils.Inflate(inflater, Resource.Layout.fragment_customerorder_location, null);

            startPicking = view.FindViewById<MelriVik.Omni.GUIExtensions.Android.Widget.Button.ColoredButton>(Resource.Id.btn_customerOrderLocation_placeOrder);
            startPicking.SetOnClickListener(this);

            var recyclerView = view.FindViewById<RecyclerView>(Resource.Id.customerOrderLocation_recyclerView);
            recyclerView.SetLayoutManager(new LinearLayoutManager(Activity));
            recyclerView.HasFixedSize = true;
            recyclerView.AddItemDecoration(new DefaultItemDecoration(Activity));
            adapter = new CustomerOrderLocationAdapter(ItemClicked);
            recyclerView.SetAdapter(adapter);

            // The adapter is filled at once from AppData, so AppData.CustomerPickingOrder must
            // already be set when this view is created.
            adapter.SetItems(AppData.CustomerPickingOrder);

            return view;
        }

        /// <summary>
        /// The argument is the row position, used as the index into Boxes. On Positive the dialog
        /// text is stored as typed; an empty entry makes the row show as not set again.
        /// </summary>
        private async void ItemClicked(int customerPickingBoxLocation)
        {
            EditTextDialog addCommentDialog = new EditTextDialog(Activity);
            addCommentDialog.SetTitle(Resource.String.editText_editLocation);
            addCommentDialog.SetPositiveButton(Resource.String.dialog_positive_ok);
            addCommentDialog.SetNegativeButton(Resource.String.dialog_negative_cancel);

            var dialogResult = await addCommentDialog.Show();

            if (dialogResult == AsyncDialog.PosDialogResult.Positive)
            {
                AppData.CustomerPickingOrder.Boxes[customerPickingBoxLocation].Location = addCommentDialog.EditText.Text;
                adapter.SetItems(AppData.CustomerPickingOrder);
            }
        }

        public override void OnCreateOptionsMenu(IMenu menu, MenuInflater inflater)
        {
            inflater.Inflate(Resource.Menu.barcode_menu_action_bar, menu);
            base.OnCreateOptionsMenu(menu, inflater);
        }
        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            // Base handling still runs after the scanner starts, and its result is returned.
            if (item.ItemId == Resource.Id.menu_barcode)
            {
                StartBarcodeScanner();
            }

            return base.OnOptionsItemSelected(item);
        }

        private async void StartBarcodeScanner()
        {
            var opts = new MobileBarcodeScanningOptions();
            opts.PossibleFormats = CameraBarcodeScannerUtils.GetSupportedBarcodeFormats();
            // The scanner library is initialised with the application before the scanner object is
            // created.
            MobileBarcodeScanner.Initialize(Activity.Application);

            var scanner = new MobileBarcodeScanner();
            var result = await scanner.Scan(opts);

            // A cancelled scan (null result) or empty text ends here without changing anything.
            if (result != null && !string.IsNullOrEmpty(result.Text))
            {
                location = result.Text;
                AlertDialog.Builder dialog = new AlertDialog.Builder(Context);
                dialog.SetTitle(GetString(Resource.String.customerOrder_selectOrderModifyLocation));
                // The list items are box ids in Boxes order, so e.Which in OrderSelected indexes
                // the same box.
                dialog.SetItems(AppData.CustomerPickingOrder.Boxes.Select<CustomerPickingBox, string>(x => x.Id).ToArray(), OrderSelected);
                dialog.Create().Show();
            }
        }

        private async void OrderSelected(object sender, DialogClickEventArgs e)
        {
            // A box with no location takes the scanned value directly. An existing location is
            // overwritten only after the user confirms.
            if (string.IsNullOrEmpty(AppData.CustomerPickingOrder.Boxes[e.Which].Location))
            {
                AppData.CustomerPickingOrder.Boxes[e.Which].Location = location;
            }
            else
            {
                AsyncDialog dialog = new AsyncDialog(Activity);
                dialog.SetMessage(Resource.String.customerOrder_locationModify);
                dialog.SetPositiveButton(Resource.String.customerOrder_locationModifyYes);
                dialog.SetNegativeButton(Resource.String.dialog_negative_cancel);
                var dialogResult = await dialog.Show();

                if (dialogResult == AsyncDialog.PosDialogResult.Positive)
                {
                    AppData.CustomerPickingOrder.Boxes[e.Which].Location = location;
                }
            }
            // The redraw runs on every path, including when the user cancels the confirmation.
            adapter.SetItems(AppData.CustomerPickingOrder);
        }

        public void OnClick(View v)
        {
            if (v.Id == Resource.Id.btn_customerOrderLocation_placeOrder)
            {
                FinishOrder();
            }
        }

        private async void FinishOrder()
        {
            // The warning appears only when every box lacks a location. For example, 3 boxes with
            // 2 empty gives 2 != 3, so the update goes ahead. With 0 boxes the counts are 0 == 0,
            // so the warning shows.
            if (AppData.CustomerPickingOrder.Boxes.FindAll(x => string.IsNullOrEmpty(x.Location)).Count() == AppData.CustomerPickingOrder.Boxes.Count())
            {
                AsyncDialog dialog = new AsyncDialog(Activity);
                dialog.SetMessage(Resource.String.customerOrder_locationWarning);
                dialog.SetPositiveButton(Resource.String.dialog_positive_ok);
                await dialog.Show();
            }
            else
            {
                var model = new CustomerOrderModel(Context);
                // Navigation happens only when the update reports true; otherwise the user stays
                // on this screen.
                if (await model.CustomerOrderPickLinesUpdate())
                {
                    var intent = new Intent();
                    intent.SetClass(Activity, typeof(CustomerOrderActivity));
                    intent.AddFlags(ActivityFlags.ClearTop);
                    intent.AddFlags(ActivityFlags.SingleTop);
                    StartActivity(intent);
                }
            }
        }
    }
}
