/*
 * Shows the detail screen for one picked item and lists its picking lines. The activity adds a
 * CustomerOrderItemDetailFragment and hands it the intent extras as arguments. The adapter turns
 * each CustomerPickingOrderLine into a row with four parts: a box title that is singular or
 * plural, an entered/required quantity coloured by whether they match, an out-of-stock label and a
 * comment. A click on a row passes the line and its row view to the callback given to the
 * constructor.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.OS;
using AndroidX.Fragment.App;
using AndroidX.Core.Content.Resources;
using AndroidX.RecyclerView.Widget;
using MelriVik.Omni.Domain.DataModel.Base.Base;
using MelriVik.Omni.Domain.DataModel.Inventory.CustomerOrders;
using Presentation.Activities.Base;
using Presentation.Utils.Utils;

namespace Presentation.Activities.CustomerOrderItemDetail
{
    /// <summary>
    /// Hosts the item detail fragment; callers such as the picking screen start it with ItemId,
    /// optional VariantId and optional Barcode extras.
    /// </summary>
    [Activity(Label = "CustomerOrderItemDetailActivity")]
    public class CustomerOrderItemDetailActivity : InventoryActivity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SupportActionBar.SetDisplayHomeAsUpEnabled(true);
            SupportActionBar.SetHomeAsUpIndicator(Resource.Drawable.ic_backarrow_toolbar_selector);

            // Only done on first creation; when the activity is recreated the fragment manager
            // restores the fragment, and replacing it again would swap in a fresh one and drop its
            // state.
            if (savedInstanceState == null)
            {
                // Show Fragment
                var orderItem = new CustomerOrderItemDetailFragment();
                // Passes the caller's extras through unchanged, so the fragment reads the same
                // ItemId, VariantId and Barcode keys.
                orderItem.Arguments = this.Intent.Extras;

                var trans = this.SupportFragmentManager.BeginTransaction();
                trans.Replace(ContentId, orderItem);
                trans.Commit();
            }
        }
    }

    class CustomerOrderItemDetailAdapter : RecyclerView.Adapter
    {
        /// <summary>
        /// Null until SetItems is first called; ItemCount reports 0 for that case, so no bind
        /// happens before data arrives.
        /// </summary>
        List<CustomerPickingOrderLine> customerPickingOrderLines;
        Action<CustomerPickingOrderLine, global::Android.Views.View> itemClickedListener;

        public CustomerOrderItemDetailAdapter(Action<CustomerPickingOrderLine, global::Android.Views.View> itemClickedListener)
        {
            this.itemClickedListener = itemClickedListener;
        }

        /// <summary>
        /// Keeps the caller's list reference and redraws every row, because there is no per-item
        /// change tracking.
        /// </summary>
        public void SetItems(List<CustomerPickingOrderLine> customerPickingOrderLines)
        {
            this.customerPickingOrderLines = customerPickingOrderLines;
            NotifyDataSetChanged();
        }

        public override int ItemCount
        {
            get
            {
                if (customerPickingOrderLines == null)
                {
                    return 0;
                }
                return customerPickingOrderLines.Count;
            }
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            var customerOrderLine = customerPickingOrderLines[position];
            if (customerOrderLine != null)
            {
                var itemDetailViewHolder = holder as CustomerOrderItemDetailViewHolder;
                if (itemDetailViewHolder != null)
                {
                    var desc = customerOrderLine.BoxDescription;
                    // More than one box picks the plural format; zero or one uses the singular
                    // one. For example, a line with BoxIds of count 2 uses xboxes.
                    if(customerOrderLine.BoxIds.Count > 1)
                        itemDetailViewHolder.ItemTitle.Text = string.Format(itemDetailViewHolder.ItemTitle.Resources.GetString(Resource.String.xboxes), desc);
                    else
                        itemDetailViewHolder.ItemTitle.Text = string.Format(itemDetailViewHolder.ItemTitle.Resources.GetString(Resource.String.xbox), desc);
                    
                    // Only the entered quantity is rounded, to two decimals with decimal's default
                    // midpoint-to-even rule, so 2.345 shows as 2.34, while Qty is shown as stored.
                    itemDetailViewHolder.ItemSubtitle.Text = string.Format(itemDetailViewHolder.ItemTitle.Resources.GetString(Resource.String.plu_quantity), 
                        Math.Round(customerOrderLine.EnteredQty,2), customerOrderLine.Qty);
                    // The colour check uses the unrounded values, so an entered 1.999 against Qty
                    // 2 shows "2" but still gets the accent colour.
                    if (customerOrderLine.Qty == customerOrderLine.EnteredQty)
                    {
                        itemDetailViewHolder.ItemSubtitle.SetTextColor(new global::Android.Graphics.Color(ResourcesCompat.GetColor(itemDetailViewHolder.ItemSubtitle.Resources, Resource.Color.button_pressed, null)));
                    }
                    else
                    {
                        itemDetailViewHolder.ItemSubtitle.SetTextColor(new global::Android.Graphics.Color(ResourcesCompat.GetColor(itemDetailViewHolder.ItemSubtitle.Resources, Resource.Color.colorAccent, null)));
                    }

                    if (customerOrderLine.OutOfStock)
                    {
                        itemDetailViewHolder.ItemOutOfStock.Visibility = global::Android.Views.ViewStates.Visible;
                        itemDetailViewHolder.ItemOutOfStock.Text = string.Format(itemDetailViewHolder.ItemOutOfStock.Resources.GetString(Resource.String.customer_picking_out_of_stock)); 
                        itemDetailViewHolder.ItemOutOfStock.SetTextColor(new global::Android.Graphics.Color(ResourcesCompat.GetColor(itemDetailViewHolder.ItemOutOfStock.Resources, Resource.Color.colorAccent, null)));
                    }
                    else
                    {
                        itemDetailViewHolder.ItemOutOfStock.Visibility = global::Android.Views.ViewStates.Gone;
                    }

                    // Only an exactly empty string hides the comment row; any other value,
                    // whitespace included, is shown.
                    if (customerOrderLine.Comment != string.Empty)
                    {
                        itemDetailViewHolder.ItemComment.Visibility = global::Android.Views.ViewStates.Visible;
                        itemDetailViewHolder.ItemComment.Text = customerOrderLine.Comment;
                    }
                    else
                    {
                        itemDetailViewHolder.ItemComment.Visibility = global::Android.Views.ViewStates.Gone;
                    }
                }
            }
        }

        /// <summary>
        /// The click callback captures the row view made here, so the listener gets the line and
        /// the view it was clicked on.
        /// </summary>
        public override RecyclerView.ViewHolder OnCreateViewHolder(global::Android.Views.ViewGroup parent, int viewType)
        {
            var view = Presentation.Utils.Utils.ViewUtils.Inflate(global::Android.Views.LayoutInflater.From(parent.Context), Resource.Layout.item_customerorder_pickingline_item, parent, true);
            return new CustomerOrderItemDetailViewHolder(view, position =>
            {
                // A negative position means the holder is no longer bound to an adapter position,
                // so there is no line to report.
                if (position < 0)
                {
                    return;
                }

                itemClickedListener.Invoke(customerPickingOrderLines[position], view);
            });
        }
    }
}
