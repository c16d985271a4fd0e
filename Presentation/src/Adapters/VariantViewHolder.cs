/*
 * Holds the single name view of a variant card and forwards card taps to the adapter's callback as
 * the adapter position.
 */
using System;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;

namespace Presentation.Adapters
{
    public class VariantViewHolder : RecyclerView.ViewHolder, View.IOnClickListener
    {
        readonly Action<int> itemClicked;

        public TextView ItemName { get; private set; }

        public VariantViewHolder(View itemView, Action<int> itemClicked) : base(itemView)
        {
            ItemName = itemView.FindViewById<TextView>(Resource.Id.ItemName);

            this.itemClicked = itemClicked;

            itemView.SetOnClickListener(this);
        }

        public void OnClick(View v)
        {
            // The position can be negative; VariantAdapter's callback drops that case.
            itemClicked(AdapterPosition);
        }
    }
}
