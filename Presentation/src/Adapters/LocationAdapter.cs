/*
 * Lists locations by name in a RecyclerView and returns the tapped location through a callback.
 * The list from SetItems is kept by reference, and every row is redrawn on each call. On a tap a
 * holder reports its current adapter position, and the adapter's lambda resolves it to the
 * location.
 */
using AndroidX.RecyclerView.Widget;
using MelriVik.Omni.Domain.DataModel.Inventory.Locations;
using Presentation.Utils.Utils;
using System;
using System.Collections.Generic;
using Android.Views;
using Android.Widget;

namespace Presentation.Adapters
{
    public class LocationAdapter : RecyclerView.Adapter
    {
        private Action<Location> itemClickedListener;
        /// <summary>
        /// Null until SetItems; ItemCount returns 0 in that case, so no row is bound.
        /// </summary>
        private List<Location> locations;

        public LocationAdapter(Action<Location> itemClickedListener)
        {
            this.itemClickedListener = itemClickedListener;
        }

        public void SetItems(List<Location> locations)
        {
            this.locations = locations;
            NotifyDataSetChanged();
        }

        public override int ItemCount
        {
            get
            {
                if (locations == null)
                {
                    return 0;
                }

                return locations.Count;
            }
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            var location = locations[position];
            // Only a non-null location rewrites the row's text. For a null entry the recycled view
            // keeps whatever name it showed before.
            if (location != null && holder is LocationViewHolder locationViewHolder)
            {
                locationViewHolder.ItemName.Text = location.Name;
            }
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            // Each created holder gets its own lambda, all closing over this adapter. They read
            // locations at tap time, so a list swapped in by SetItems is used at once.
            return new LocationViewHolder(ViewUtils.Inflate(LayoutInflater.From(parent.Context), Resource.Layout.line_location_item, parent, true), 
                position =>
                {
                    // The position is read at click time. NO_POSITION (-1) and null entries are
                    // ignored.
                    if (position < 0)
                    {
                        return;
                    }

                    var tempItem = locations[position];
                    if (itemClickedListener != null && tempItem != null)
                    {
                        itemClickedListener(tempItem);
                    }
                });
        }
    }

    public class LocationViewHolder : RecyclerView.ViewHolder, View.IOnClickListener
    {
        private Action<int> itemClicked;

        public TextView ItemName { get; private set; }

        public LocationViewHolder(View itemView, Action<int> itemClicked) : base(itemView)
        {
            ItemName = itemView.FindViewById<TextView>(Resource.Id.txtItemName);
            this.itemClicked = itemClicked;
            itemView.SetOnClickListener(this);
        }

        public void OnClick(View v)
        {
            // AdapterPosition reflects moves since binding, which keeps the lookup aligned with
            // the current list.
            itemClicked(AdapterPosition);
        }
    }
    
}
