/*
 * Holds the views of one document line row, found once by id when the holder is built so binding
 * can set them directly. Taps on the overflow button go to a callback along with the row's adapter
 * position.
 */
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using System;

namespace Presentation.Adapters
{
    public class DocumentLineViewHolder : RecyclerView.ViewHolder, View.IOnClickListener
    {
        public TextView ItemName { get; private set; }
        public TextView ItemVariant { get; private set; }
        public TextView ItemLotNumber { get; private set; }
        public TextView ItemSerialNumber { get; private set; }
        public TextView ItemExpirationDate { get; private set; }
        public TextView ItemUnitOfMeasure { get; private set; }
        public TextView ItemTotalQty { get; private set; }
        public TextView ItemCurrentQty { get; private set; }
        public ImageButton OverflowMenu { get; private set; }

        /// <summary>
        /// Gets the tapped view and the row position; a null callback means taps are ignored.
        /// </summary>
        private Action<View, int> overflowClicked;

        public DocumentLineViewHolder(View itemView, Action<View, int> overflowClicked) : base(itemView)
        {
            ItemName = itemView.FindViewById<TextView>(Resource.Id.DocumentLineItemName);
            ItemVariant = itemView.FindViewById<TextView>(Resource.Id.itemVariantTextView);
            ItemLotNumber = itemView.FindViewById<TextView>(Resource.Id.DocumentLineLotNumber);
            ItemSerialNumber = itemView.FindViewById<TextView>(Resource.Id.DocumentLineSerialNumber);
            ItemExpirationDate = itemView.FindViewById<TextView>(Resource.Id.DocumentLineExpirationDate);
            ItemUnitOfMeasure = itemView.FindViewById<TextView>(Resource.Id.ItemUnitOfMeasure);
            ItemTotalQty = itemView.FindViewById<TextView>(Resource.Id.ItemTotalQty);
            ItemCurrentQty = itemView.FindViewById<TextView>(Resource.Id.ItemCurrentQty);
            OverflowMenu = itemView.FindViewById<ImageButton>(Resource.Id.OverflowMenuButton);

            this.overflowClicked = overflowClicked;

            // The holder is its own click listener, so OnClick receives the overflow button as v.
            OverflowMenu.SetOnClickListener(this);
        }

        public void OnClick(View v)
        {
            if (overflowClicked != null)
            {
                // AdapterPosition is read at tap time, so it reflects moves made since the row was
                // bound.
                overflowClicked(v, AdapterPosition);
            }
        }
    }
}
