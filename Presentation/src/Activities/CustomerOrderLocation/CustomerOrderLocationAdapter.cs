/*
 * Binds each box of a CustomerPickingOrder to a list row showing the box id, the storage type of
 * the customer order it belongs to, and its location. SetItems must be called before the
 * RecyclerView asks for ItemCount, because ItemCount reads the order without a null check. A row
 * click goes from the view holder's OnClick, through the lambda built in OnCreateViewHolder, to
 * the listener given to the constructor. The value passed along is the row position, which is also
 * the index into Boxes.
 */
using System;
using AndroidX.Core.Content.Resources;
using AndroidX.RecyclerView.Widget;
using Android.Widget;
using Android.Views;
using Presentation.Utils.Utils;
using MelriVik.Omni.Domain.DataModel.Inventory.CustomerOrders;
using System.Linq;

namespace Presentation.Activities.CustomerOrderLocation
{
    class CustomerOrderLocationAdapter : RecyclerView.Adapter
    {
        /// <summary>
        /// Receives the index of the clicked box. When it is null, clicks are dropped.
        /// </summary>
        private Action<int> itemClickedListener;
        /// <summary>
        /// Source of all rows; SetItems replaces it as a whole.
        /// </summary>
        private CustomerPickingOrder customerPickingOrder;
        /// <summary>
        /// Registers itself as the click listener of the whole row view, so a tap anywhere on the
        /// row counts.
        /// </summary>
        public class CustomerOrderLocationViewHolder : RecyclerView.ViewHolder, View.IOnClickListener
        {

            public TextView ItemTitle { get; private set; }
            public TextView ItemOrderType { get; private set; }
            public TextView ItemLocation { get; private set; }

            private Action<int> itemClicked;


            public CustomerOrderLocationViewHolder(View itemView, Action<int> itemClicked) : base(itemView)
            {
                ItemTitle = itemView.FindViewById<TextView>(Resource.Id.customerOrderLocation_mobileNumView);
                ItemOrderType = itemView.FindViewById<TextView>(Resource.Id.customerOrderLocation_orderTypeView);
                ItemLocation = itemView.FindViewById<TextView>(Resource.Id.customerOrderLocation_locationView);
                this.itemClicked = itemClicked;
                itemView.SetOnClickListener(this);
            }

            public void OnClick(View v)
            {
                // AdapterPosition is NoPosition while a row is being removed or a layout is
                // pending; such clicks are ignored.
                int position = AdapterPosition;
                if (position != RecyclerView.NoPosition)
                {
                    itemClicked(position);
                }
            }
        }

        public CustomerOrderLocationAdapter(Action<int> itemClickedListener)
        {
            this.itemClickedListener = itemClickedListener;
        }

        /// <summary>
        /// Notifies that the whole data set changed, so every visible row rebinds. The fragment
        /// calls this again after each location edit.
        /// </summary>
        public void SetItems(CustomerPickingOrder customerPickingOrder)
        {
            this.customerPickingOrder = customerPickingOrder;
            NotifyDataSetChanged();
        }

        public override int ItemCount
        {
            get
            {
                // Null Boxes yields an empty list rather than an exception.
                if (customerPickingOrder.Boxes == null)
                {
                    return 0;
                }
                else
                {
                    return customerPickingOrder.Boxes.Count;
                }
            }
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            if (holder is CustomerOrderLocationViewHolder)
            {
                CustomerPickingBox box = customerPickingOrder.Boxes[position];
                // The box is matched to its header by comparing the header Id with the box's
                // CustomerOrderNumber. When no header matches, none of the row's views are
                // updated.
                CustomerOrderPickHeader customerOrder = customerPickingOrder.CustomerOrders.FirstOrDefault(x => x.Id == box.CustomerOrderNumber);

                if (box != null && customerOrder != null)
                {
                    CustomerOrderLocationViewHolder customerOrderLocationViewHolder = holder as CustomerOrderLocationViewHolder;
                    if (customerOrderLocationViewHolder != null)
                    {
                        customerOrderLocationViewHolder.ItemTitle.Text = box.Id;

                        // Only these three storage values set text; any other value leaves
                        // ItemOrderType as it was.
                        if (customerOrder.Storage == Storage.Unknown)
                        {
                            customerOrderLocationViewHolder.ItemOrderType.Text = customerOrderLocationViewHolder.ItemOrderType.Resources.GetString(Resource.String.customerOrder_storageUnknown);
                        }
                        else if (customerOrder.Storage == Storage.Chilled)
                        {
                            customerOrderLocationViewHolder.ItemOrderType.Text = customerOrderLocationViewHolder.ItemOrderType.Resources.GetString(Resource.String.customerOrder_storageChilled);
                        }
                        else if (customerOrder.Storage == Storage.Frozen)
                        {
                            customerOrderLocationViewHolder.ItemOrderType.Text = customerOrderLocationViewHolder.ItemOrderType.Resources.GetString(Resource.String.customerOrder_storageFrozen);
                        }

                        // A null or empty location shows the not-set message in the error colour.
                        // Otherwise the location is put into the location format string and shown
                        // in the accent colour.
                        if (string.IsNullOrEmpty(box.Location))
                        {
                            // ResourcesCompat.GetColor returns a packed ARGB int with no theme
                            // applied, which is wrapped in a Color for SetTextColor.
                            customerOrderLocationViewHolder.ItemLocation.SetTextColor(new Android.Graphics.Color(ResourcesCompat.GetColor(customerOrderLocationViewHolder.ItemLocation.Resources, Resource.Color.error_color, null)));
                            customerOrderLocationViewHolder.ItemLocation.Text = customerOrderLocationViewHolder.ItemLocation.Resources.GetString(Resource.String.customerOrder_locationNotSet);
                        }
                        else
                        {
                            customerOrderLocationViewHolder.ItemLocation.SetTextColor(new Android.Graphics.Color(ResourcesCompat.GetColor(customerOrderLocationViewHolder.ItemLocation.Resources, Resource.Color.accent_color, null)));
                            customerOrderLocationViewHolder.ItemLocation.Text = string.Format(customerOrderLocationViewHolder.ItemLocation.Resources.GetString(Resource.String.customerOrder_locationSet), box.Location);
                        }
                    }
                }
            }
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            // The click lambda reads the box at the clicked position before forwarding, using the
            // same index that OnBindViewHolder uses.
            return new CustomerOrderLocationViewHolder(ViewUtils.Inflate(LayoutInflater.From(parent.Context), Resource.Layout.customerorder_location_item, parent), position =>
            {
                var customerOrder = customerPickingOrder.Boxes[position];
                if (itemClickedListener != null && customerOrder != null)
                {
                    itemClickedListener(position);
                }
            });
        }
    }
}
