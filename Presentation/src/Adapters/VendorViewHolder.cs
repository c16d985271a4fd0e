/*
 * Holds the name view of a vendor card and passes card taps to VendorLookupAdapter as the adapter
 * position.
 */
using System;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;

namespace Presentation.Adapters
{
    public class VendorViewHolder : RecyclerView.ViewHolder, View.IOnClickListener
    {
        readonly Action<int> itemClicked;

        public TextView ItemName { get; private set; }

        public VendorViewHolder(View itemView, Action<int> itemClicked) : base(itemView)
        {
            // Locate and cache view references
            ItemName = itemView.FindViewById<TextView>(Resource.Id.ItemName);

            this.itemClicked = itemClicked;

            itemView.SetOnClickListener(this);
        }

        public void OnClick(View v)
        {
            // The position can be negative; the adapter's callback checks for that.
            itemClicked(AdapterPosition);
        }
    }
}
