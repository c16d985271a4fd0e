/*
 * Holds a mask card's views and routes its taps. This holder is the click listener for both the
 * card and its overflow button. OnClick chooses the callback by the clicked view's id and passes
 * the current adapter position.
 */
using System;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;

namespace Presentation.Adapters
{
    public class MaskViewHolder : RecyclerView.ViewHolder, View.IOnClickListener
    {
        readonly Action<int> itemClicked;
        /// <summary>
        /// Gets the clicked view as well as the position.
        /// </summary>
        readonly Action<View, int> overflowClicked;

        public TextView ItemTitle { get; private set; }
        public TextView ItemSubtitle { get; private set; }
        public ImageButton ItemOverflow { get; private set; }

        public MaskViewHolder(View itemView, Action<int> itemClicked, Action<View, int> overflowClicked) : base(itemView)
        {
            ItemTitle = itemView.FindViewById<TextView>(Resource.Id.ItemTitle);
            ItemSubtitle = itemView.FindViewById<TextView>(Resource.Id.ItemSubtitle);
            ItemOverflow = itemView.FindViewById<ImageButton>(Resource.Id.ItemOverflow);

            this.itemClicked = itemClicked;
            this.overflowClicked = overflowClicked;

            // Both registrations lead to the same OnClick, which tells them apart by view id.
            ItemOverflow.SetOnClickListener(this);
            itemView.SetOnClickListener(this);
        }

        public void OnClick(View v)
        {
            // A view with the overflow button's id selects the overflow callback; any other view
            // goes to itemClicked.
            if (v.Id == Resource.Id.ItemOverflow)
            {
                overflowClicked(v, AdapterPosition);
            }
            else
            {
                itemClicked(AdapterPosition);
            }
        }
    }
}
