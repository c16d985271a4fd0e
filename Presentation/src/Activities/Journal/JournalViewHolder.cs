/*
 * Finds the row's child views once, when the holder is built, so binding can set text and
 * visibility without searching the view tree again. The holder registers itself as the overflow
 * button's click listener. On a click it passes the clicked view and its current adapter position
 * to the callback given by the adapter, which turns that position into a line.
 */
using System;
using AndroidX.RecyclerView.Widget;
using Android.Views;
using Android.Widget;

namespace Presentation.Activities.Journal
{
    /// <summary>
    /// Row view for one journal line. It reports overflow clicks with the row's current adapter
    /// position.
    /// </summary>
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
        /// <summary>
        /// A plain view whose background the adapter sets to mark counted lines in cycle counts.
        /// </summary>
        public View Counted { get; private set; }

        public ImageButton ItemOverflowButton { get; private set; }

        /// <summary>
        /// Must not be null, because OnClick calls it without checking.
        /// </summary>
        private Action<View, int> overflowClicked;

        public JournalViewHolder(View itemView, Action<View, int> overflowClicked) : base(itemView)
        {
            ItemTitle = itemView.FindViewById<TextView>(Resource.Id.textViewItemTitle);
            ItemVariant = itemView.FindViewById<TextView>(Resource.Id.textViewItemVariant);
            ItemLotNumber = itemView.FindViewById<TextView>(Resource.Id.textViewItemLotNumber);
            ItemSerialNumber = itemView.FindViewById<TextView>(Resource.Id.textViewItemSerialNumber);
            ItemExpirationDate = itemView.FindViewById<TextView>(Resource.Id.textViewItemExpirationDate);
            ItemSubtitle = itemView.FindViewById<TextView>(Resource.Id.textViewItemSubtitle);
            ItemQty = itemView.FindViewById<TextView>(Resource.Id.textViewItemQty);
            ItemImage = itemView.FindViewById<ImageView>(Resource.Id.imageViewItem);            this.overflowClicked = overflowClicked;            Counted = itemView.FindViewById(Resource.Id.viewCounted);            ItemOverflowButton = itemView.FindViewById<ImageButton>(Resource.Id.buttonItemOverflow);
            // Only this button has the holder as its listener, so OnClick sees clicks from it
            // alone.
            ItemOverflowButton.SetOnClickListener(this);
        }

        public void OnClick(View v)
        {
            // The id check keeps the callback limited to the overflow button even if the holder is
            // later registered on other views.
            if (v.Id == Resource.Id.buttonItemOverflow)
            {
                // AdapterPosition can be NoPosition (-1) while the layout is being updated, and
                // that value is passed through unchanged; the adapter's callback ignores it.
                overflowClicked(v, AdapterPosition);
            }
        }
    }
}
