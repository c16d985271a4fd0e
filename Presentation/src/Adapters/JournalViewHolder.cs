/*
 * Holds the views of one journal row, found once by id when the holder is built so binding can set
 * them directly. Taps on the row's overflow button go to a callback with the row's current adapter
 * position.
 */
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using System;

namespace Presentation.Adapters
{
    public class JournalViewHolder : RecyclerView.ViewHolder, View.IOnClickListener
    {
        public TextView ItemTitle { get; private set; }
        public TextView ItemVariant { get; private set; }
        public TextView ItemLotNumber { get; private set; }
        public TextView ItemSerialNumber { get; private set; }
        public TextView ItemExpirationDate { get; private set; }
        public TextView ItemSubtitle { get; private set; }
        public TextView ItemQty { get; private set; }
        public ImageView ItemImage { get; private set; }
        public ImageButton ItemOverflowButton { get; private set; }

        /// <summary>
        /// Gets the tapped view and the row's adapter position; the adapter resolves that position
        /// to a line.
        /// </summary>
        private Action<View, int> overflowClicked;

        public JournalViewHolder(View itemView, Action<View, int> overflowClicked) : base(itemView)
        {
            ItemTitle = itemView.FindViewById<TextView>(Resource.Id.ItemNameTextView);
            ItemVariant = itemView.FindViewById<TextView>(Resource.Id.ItemVariantTextView);
            ItemLotNumber = itemView.FindViewById<TextView>(Resource.Id.itemLotNumberTextView);
            ItemSerialNumber = itemView.FindViewById<TextView>(Resource.Id.itemSerialNumberTextView);
            ItemExpirationDate = itemView.FindViewById<TextView>(Resource.Id.itemExpirationDate);
            ItemSubtitle = itemView.FindViewById<TextView>(Resource.Id.ItemSubtitle);
            ItemQty = itemView.FindViewById<TextView>(Resource.Id.ItemQuantity);
            ItemImage = itemView.FindViewById<ImageView>(Resource.Id.itemImageView);

            this.overflowClicked = overflowClicked;

            ItemOverflowButton = itemView.FindViewById<ImageButton>(Resource.Id.ItemOverflowButton);
            // The holder listens for its own clicks, and OnClick receives the tapped view.
            ItemOverflowButton.SetOnClickListener(this);
        }

        public void OnClick(View v)
        {
            if (v.Id == Resource.Id.ItemOverflowButton) // If the specific ImageButton is clicked.
            {
                // AdapterPosition is read at tap time, so it reflects moves made since the row was
                // bound.
                overflowClicked(v, AdapterPosition);
            }
        }
    }
}
