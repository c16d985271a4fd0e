/*
 * Builds a flat RecyclerView list of customer pick orders, grouped by requested delivery day.
 * SetItems adds a HeaderItem for each day, followed by that day's orders in the chosen sort.
 * GetItemViewType tells rows apart by runtime type: 0 for a header, 1 for an order.
 * OnCreateViewHolder routes each order row's clicks back through the adapter's list to the
 * constructor's listener, passing the order id and whether it is now selected. Rows only show and
 * toggle a checkbox when every entry in AppData.CustomerPickingHeaders allows picking multiple
 * orders; otherwise a click simply reports a selection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content.Res;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using MelriVik.Omni.Domain.DataModel.Inventory.CustomerOrders;
using Presentation.Utils;
using Presentation.Utils.Utils;

namespace Presentation.Activities.CustomerOrders
{
    class CustomerOrderAdapter : RecyclerView.Adapter
    {
        private Action<string, bool> itemClickedListener;
        /// <summary>
        /// Holds HeaderItem and CustomerOrderPickHeader objects side by side, so view type and
        /// binding are decided by casting each entry.
        /// </summary>
        private List<object> orders = new List<object>();

        public CustomerOrderAdapter(Action<string, bool> itemClickedListener)
        {
            this.itemClickedListener = itemClickedListener;
        }

        /// <summary>
        /// A null list returns early, leaving the current rows as they are with no refresh.
        /// Otherwise the list is rebuilt from scratch. Days appear in the order their first order
        /// appears in the input, because GroupBy keeps first-seen order and nothing sorts the
        /// groups. For example, orders dated Tue, Mon, Tue give the header Tue followed by both Tue
        /// orders, then Mon.
        /// </summary>
        public void SetItems(List<CustomerOrderPickHeader> customerOrders, CustomerOrderSort sort)
        {
            if (customerOrders == null)
                return;

            orders.Clear();
            foreach (var item in customerOrders.GroupBy(x => x.RequestedDeliveryDate.Date).ToList())
            {
                // The header shows the day in the current culture's long date format ("D").
                orders.Add(new HeaderItem { Title = item.First().RequestedDeliveryDate.ToString("D") });

                if (sort == CustomerOrderSort.Number)
                {
                    // Order ids are strings, so they compare as text, and "10" sorts before "9".
                    orders.AddRange(item.OrderBy(x => x.Id));
                }
                else if (sort == CustomerOrderSort.Weight)
                {
                    orders.AddRange(item.OrderBy(x => x.Weight));
                }
                else
                {
                    // Within a day, orders are sorted by their full delivery time unless
                    // order-number or weight sort is chosen.
                    orders.AddRange(item.OrderBy(x => x.RequestedDeliveryDate));
                }
            }
            NotifyDataSetChanged();
        }

        public override int ItemCount => orders?.Count ?? 0;

        public override int GetItemViewType(int position)
        {
            if (orders[position] is HeaderItem)
                return 0;

            return 1;
        }

        /// <summary>
        /// Both the row object and the holder are cast, and binding is silently skipped if either
        /// does not match the expected type.
        /// </summary>
        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            var type = GetItemViewType(position);

            if (type == 0)
            {
                var headerViewHolder = holder as HeaderViewHolder;
                var items = orders[position] as HeaderItem;

                if (items == null || headerViewHolder == null)
                    return;

                headerViewHolder.Title.Text = items.Title;
            }

            if (type == 1)
            {
                var order = orders[position] as CustomerOrderPickHeader;
                var customerOrderHolder = holder as CustomerOrderViewHolder;

                if (order == null || customerOrderHolder == null)
                    return;

                customerOrderHolder.ItemTitle.Text = order.Id;
                // Each label is a string resource whose format placeholders are filled with the
                // order's values.
                customerOrderHolder.ItemSubtitle.Text = string.Format(customerOrderHolder.ItemSubtitle.Context.GetString(Resource.String.order_header_no_of_lines), order.NoOfLines);
                customerOrderHolder.ItemPickUpDate.Text = string.Format(customerOrderHolder.ItemPickUpDate.Context.GetString(Resource.String.order_header_pickup_date), order.RequestedDeliveryDate.ToString("t"), order.RequestedDeliveryDate.ToString("t"));
                customerOrderHolder.ItemVolume.Text = string.Format(customerOrderHolder.ItemVolume.Context.GetString(Resource.String.order_header_total_volume), order.Volume.ToString());

                // The area row is hidden when empty and shown otherwise.
                if (string.IsNullOrEmpty(order.PickingArea))
                {
                    customerOrderHolder.ItemArea.Visibility = ViewStates.Gone;
                }
                else
                {
                    customerOrderHolder.ItemArea.Visibility = ViewStates.Visible;
                    customerOrderHolder.ItemArea.Text = string.Format(customerOrderHolder.ItemArea.Context.GetString(Resource.String.order_header_area), order.PickingArea);
                }

                // Checked is reset from the order's Selected flag on every bind, because a
                // recycled holder would otherwise keep the tick from the order it showed before.
                customerOrderHolder.CheckBox.Checked = order.Selected;
            }
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            RecyclerView.ViewHolder holder = null;

            if (viewType == 0)
            {
                return new HeaderViewHolder(ViewUtils.Inflate(LayoutInflater.From(parent.Context), Resource.Layout.list_item_header, parent, false));
            }
            else if (viewType == 1)
            {
                // The callback reads the order from the list at click time, so it stays correct
                // after SetItems rebuilds the list. A negative position, as for a row no longer
                // bound, is ignored, and so is a header position, whose cast yields null.
                holder = new CustomerOrderViewHolder(ViewUtils.Inflate(LayoutInflater.From(parent.Context), Resource.Layout.activity_customer_order_picking_filters_header_cell, parent, false), (position, selected) =>
                {
                    if (position < 0)
                        return;
                    var item = orders[position] as CustomerOrderPickHeader;
                    if (itemClickedListener != null && item != null)
                        itemClickedListener(item.Id, selected);
                });
            }
            return holder;
        }

        /// <summary>
        /// Row object for a day header, created only in SetItems.
        /// </summary>
        class HeaderItem
        {
            public string Title { get; set; }
        }

        public class HeaderViewHolder : RecyclerView.ViewHolder
        {
            public TextView Title { get; set; }

            public HeaderViewHolder(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
            {
            }

            public HeaderViewHolder(View itemView) : base(itemView)
            {
                Title = itemView.FindViewById<TextView>(Resource.Id.title);
            }
        }

        public class CustomerOrderViewHolder : RecyclerView.ViewHolder, View.IOnClickListener
        {
            public TextView ItemTitle { get; private set; }
            public TextView ItemSubtitle { get; private set; }
            public TextView ItemPickUpDate { get; private set; }
            public CheckBox CheckBox { get; private set; }
            public TextView ItemVolume { get; private set; }
            public TextView ItemArea { get; private set; }

            private Action<int, bool> itemClicked;

            public CustomerOrderViewHolder(View itemView, Action<int, bool> itemClicked) : base(itemView)
            {
                ItemTitle = itemView.FindViewById<TextView>(Resource.Id.item_title);
                ItemSubtitle = itemView.FindViewById<TextView>(Resource.Id.item_subtitle);
                ItemPickUpDate = itemView.FindViewById<TextView>(Resource.Id.pickup_date);
                CheckBox = itemView.FindViewById<CheckBox>(Resource.Id.check_box);
                ItemVolume = itemView.FindViewById<TextView>(Resource.Id.item_volume);
                ItemArea = itemView.FindViewById<TextView>(Resource.Id.item_area);

                // TrueForAll returns true for an empty list, so an empty CustomerPickingHeaders
                // also shows the checkbox.
                if (AppData.CustomerPickingHeaders.TrueForAll(x => x.PickMultipleOrder))
                {
                    CheckBox.Visibility = ViewStates.Visible;
                }
                else
                {
                    CheckBox.Visibility = ViewStates.Gone;
                }

                this.itemClicked = itemClicked;

                itemView.SetOnClickListener(this);
            }

            /// <summary>
            /// In single-order mode every click reports selected as true. In multi-order mode the
            /// click flips the checkbox and reports its new state. The mode is checked again on
            /// each click, so it follows later changes to AppData, while the checkbox visibility
            /// set in the constructor does not.
            /// </summary>
            public void OnClick(View v)
            {
                if (!AppData.CustomerPickingHeaders.TrueForAll(x => x.PickMultipleOrder))
                {
                    itemClicked(AdapterPosition, true);
                    return;
                }

                if (CheckBox.Checked)
                {
                    CheckBox.Checked = false;
                    itemClicked(AdapterPosition, false);
                }
                else
                {
                    CheckBox.Checked = true;
                    itemClicked(AdapterPosition, true);
                }
            }
        }
    }
}
