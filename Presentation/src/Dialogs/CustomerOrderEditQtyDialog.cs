/*
 * Lets the user spread a picked item's quantity over its boxes. Show fills a RecyclerView through
 * CustomerOrderEditQtyAdapter with the caller's box lines and shows how much is left to place. The
 * adapter reports each edit through ItemChanged, which writes the quantity straight into the
 * shared list and refreshes the remaining count. OnShow replaces the OK button's listener so that
 * OnClick dismisses the dialog only while the boxes' total does not exceed maxQty.
 */
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using MelriVik.Omni.Domain.DataModel.Inventory.CustomerOrders;
using MelriVik.Omni.Domain.DataModel.Inventory.Items;
using Presentation.Adapters;
using Platform = Presentation.Utils.Utils.ViewUtils;

namespace Presentation.Dialogs
{
    /// <summary>
    /// Shows one quantity field per box of a picked item and the quantity still left to place.
    /// OK returns the box lines only while their total is within the ordered quantity.
    /// </summary>
    public class CustomerOrderEditQtyDialog : Java.Lang.Object, IDialogInterfaceOnShowListener, View.IOnClickListener
    {
        public delegate void OnOkClicked(List<CustomerPickingBoxLine> boxLines);

        private readonly InventoryItem item;
        /// <summary>
        /// The caller's own list, changed in place as quantities are typed, so Cancel still leaves
        /// the edits in it.
        /// </summary>
        private readonly List<CustomerPickingBoxLine> boxLines;
        private readonly decimal maxQty;
        private readonly OnOkClicked onOkClicked;

        private AlertDialog dialog;
        private Context context;
        private TextView qtyLeft;

        public CustomerOrderEditQtyDialog(InventoryItem item, List<CustomerPickingBoxLine> boxLines, decimal maxQty, OnOkClicked onOkClicked)
        {
            this.item = item;
            this.boxLines = boxLines;
            this.maxQty = maxQty;
            this.onOkClicked = onOkClicked;
        }

        public void Show(Context context)
        {
            this.context = context;

            var builder = new AlertDialog.Builder(context);
            var view = Platform.Inflate(LayoutInflater.From(context), Resource.Layout.CustomerOrderPrintLabelLayout, null);
            qtyLeft = view.FindViewById<TextView>(Resource.Id.QtyLeft);

            var recyclerView = view.FindViewById<RecyclerView>(Resource.Id.ItemItemsEditRecycleView);
            recyclerView.SetLayoutManager(new LinearLayoutManager(context));
            // ItemChanged is handed to the adapter as the callback through which each quantity
            // change comes back.
            var adapter = new CustomerOrderEditQtyAdapter(ItemChanged);
            recyclerView.SetAdapter(adapter);

            builder.SetTitle(item.Description);
            builder.SetView(view);
            builder.SetPositiveButton(Resource.String.Ok, (sender, args) => { });
            builder.SetNegativeButton(Resource.String.Cancel, (sender, args) => { });
            dialog = builder.Create();
            dialog.SetOnShowListener(this);
            dialog.Show();

            // Items are set and the count drawn after Show, by which time context and qtyLeft have
            // been assigned.
            adapter.SetItems(boxLines);
            UpdateQtyLeft();
        }

        public void OnShow(IDialogInterface dialogInterface)
        {
            // The OK button's own handler would always close the dialog, so OnClick takes over.
            dialog.GetButton((int)DialogButtonType.Positive).SetOnClickListener(this);
        }

        public void OnClick(View v)
        {
            // Example: with maxQty 10 and boxes of 4 and 7 the total is 11, so OK does nothing and
            // shows no message.
            if (boxLines.Sum(x => x.Qty) <= maxQty)
            {
                onOkClicked(boxLines);
                dialog.Dismiss();
            }
        }

        private void ItemChanged(int position, decimal quantity)
        {
            // A holder being rebound reports position -1.
            if (position < 0 || position >= boxLines.Count)
                return;
            boxLines[position].Qty = quantity;
            UpdateQtyLeft();
        }

        private void UpdateQtyLeft()
        {
            // Example: maxQty 10 with boxes of 4 and 3 shows 3 left; a total of 11 would show -1.
            qtyLeft.Text = string.Format(context.GetString(Resource.String.customer_picking_items_left), maxQty - boxLines.Sum(x => x.Qty));
        }
    }
}
