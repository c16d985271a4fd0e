/*
 * Holds the views of one row in the item detail list and passes a tap on the row to the adapter's
 * callback as the row's position.
 */
using System;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;

namespace Presentation.Activities.CustomerOrderItemDetail
{
    public class CustomerOrderItemDetailViewHolder : RecyclerView.ViewHolder, View.IOnClickListener
    {
        public TextView ItemTitle { get; private set; }
        public TextView ItemSubtitle { get; private set; }
        public TextView ItemComment { get; private set; }
        public TextView ItemOutOfStock { get; private set; }
        /// <summary>
        /// Callback from the adapter that gets the position of the tapped row.
        /// </summary>
        private Action<int> itemClicked;

        public CustomerOrderItemDetailViewHolder(View itemView, Action<int> itemClicked) : base(itemView)
        {
            ItemTitle = itemView.FindViewById<TextView>(Resource.Id.title);
            ItemSubtitle = itemView.FindViewById<TextView>(Resource.Id.subtitle);
            ItemComment = itemView.FindViewById<TextView>(Resource.Id.comment);
            ItemOutOfStock = itemView.FindViewById<TextView>(Resource.Id.outOfStock);
            this.itemClicked = itemClicked;

            itemView.SetOnClickListener(this);
        }

        public void OnClick(View v)
        {
            // AdapterPosition is read when the tap happens, so it reflects the row's current place
            // in the list.
            this.itemClicked(AdapterPosition);
        }
    }
}
