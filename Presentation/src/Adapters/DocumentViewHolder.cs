/*
 * Holds the views of one document card and turns a tap anywhere on the card into a call that
 * carries the card's current adapter position. DocumentAdapter supplies that call and maps the
 * position back to a Document.
 */
using System;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;

namespace Presentation.Adapters
{
    public class DocumentViewHolder : RecyclerView.ViewHolder, View.IOnClickListener
    {
        /// <summary>
        /// Receives a position rather than an item, so the adapter resolves the item when the tap
        /// happens.
        /// </summary>
        readonly Action<int> itemClicked;

        public TextView ItemName { get; private set; }
        public TextView ItemNumber { get; private set; }
        public TextView ItemItems { get; private set; }
        public TextView ItemQtyLeft { get; private set; }
        public TextView ItemExpectedDate { get; private set; }

        public DocumentViewHolder(View itemView, Action<int> itemClicked) : base(itemView)
        {
            // The views are looked up once here and reused by every later bind of this holder.
            ItemName = itemView.FindViewById<TextView>(Resource.Id.ItenName);
            ItemNumber = itemView.FindViewById<TextView>(Resource.Id.ItemNumber);
            ItemItems = itemView.FindViewById<TextView>(Resource.Id.ItemItems);
            ItemQtyLeft = itemView.FindViewById<TextView>(Resource.Id.ItemQtyLeft);
            ItemExpectedDate = itemView.FindViewById<TextView>(Resource.Id.ItemExpectedDate);

            this.itemClicked = itemClicked;

            // Makes this holder the card's click listener, so taps on the card run OnClick.
            itemView.SetOnClickListener(this);
        }

        /// <summary>
        /// AdapterPosition can be -1 while the list is being relaid out; the adapter's callback
        /// ignores it.
        /// </summary>
        public void OnClick(View v)
        {
            itemClicked(AdapterPosition);
        }
    }
}
