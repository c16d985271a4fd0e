/*
 * Shows a paged list of items with a trailing progress row while more pages may exist. SetItems
 * replaces the list and compares its size with AppData.PageSize to set CanLoadMoreItems. While
 * that flag is true, ItemCount adds one extra position and GetItemViewType marks it as type 1.
 * OnCreateViewHolder builds an ItemLookupProgressViewHolder for type 1, and OnBindViewHolder
 * leaves that row unbound. Type 0 rows show description and id and report taps through
 * ItemLookupViewHolder.
 */
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using MelriVik.Omni.Domain.DataModel.Inventory.Items;
using Presentation.Utils;
using Presentation.Utils.Utils;
using System;
using System.Collections.Generic;

namespace Presentation.Adapters
{
    public class ItemLookupAdapter : RecyclerView.Adapter
    {
        readonly Action<InventoryItem> itemClickedListener;
        List<InventoryItem> items;
        /// <summary>
        /// Also publicly settable, so a caller can hide the progress row; SetItems overwrites it
        /// when the count is at or below PageSize.
        /// </summary>
        public bool CanLoadMoreItems { get; set; }

        public ItemLookupAdapter(Action<InventoryItem> itemClickedListener)
        {
            this.itemClickedListener = itemClickedListener;
        }

        public void SetItems(List<InventoryItem> items)
        {
            this.items = items;

            // A full page suggests more may follow and a short page marks the end. With PageSize
            // 20, 20 items set the flag to true and 12 set it to false; a count above 20 leaves it
            // unchanged.
            if (items.Count == AppData.PageSize)
            {
                CanLoadMoreItems = true;
            } else if (items.Count < AppData.PageSize)
            {
                CanLoadMoreItems = false;
            }

            NotifyDataSetChanged();
        }

        public override int ItemCount
        {
            get
            {
                if (items == null)
                {
                    return 0;
                }

                if (CanLoadMoreItems)
                {
                    // Adds a slot for the progress row; for example, 20 items give 21 positions.
                    return items.Count + 1;
                } else
                {
                    return items.Count;
                }
            }
        }

        public override int GetItemViewType(int position)
        {
            // Only the last position, and only while more can load, is type 1; in the 21-position
            // example that is index 20.
            if (CanLoadMoreItems && position == ItemCount - 1)
            {
                return 1;
            } else
            {
                return 0;
            }
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            // The progress row has no data behind it; skipping it keeps items[20] from being read
            // when there are 20 entries.
            if (GetItemViewType(position) == 0)
            {
                var item = items[position];

                if (holder is ItemLookupViewHolder itemLookupViewHolder && item != null)
                {
                    itemLookupViewHolder.ItemName.Text = item.Description;
                    itemLookupViewHolder.Id.Text = item.Id;
                }
            }
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            RecyclerView.ViewHolder itemLookupViewHolder = null;
            if (viewType == 0)
            {
                itemLookupViewHolder = new ItemLookupViewHolder(ViewUtils.Inflate(LayoutInflater.From(parent.Context), Resource.Layout.ItemLookupCard, parent, true), (position) =>
                {
                    if (position < 0)
                    {
                        return;
                    }

                    // Type 0 positions always fall inside the items list, because the footer
                    // holder has no click callback.
                    var item = items[position];

                    if (itemClickedListener != null && item != null)
                    {
                        itemClickedListener(item);
                    }
                });
            } else
            {
                // Any view type other than 0 gets the progress card.
                itemLookupViewHolder = new ItemLookupProgressViewHolder(ViewUtils.Inflate(LayoutInflater.From(parent.Context), Resource.Layout.ProgressCard, parent, true));
            }

            return itemLookupViewHolder;
        }
    }

    /// <summary>
    /// Row holder for lookup items: caches the name and id views and sends card taps to the adapter
    /// as the adapter position.
    /// </summary>
    public class ItemLookupViewHolder : RecyclerView.ViewHolder, View.IOnClickListener
    {
        readonly Action<int> itemClicked;

        public TextView ItemName { get; private set; }
        public TextView Id { get; private set; }

        public ItemLookupViewHolder(View itemView, Action<int> itemClicked) : base(itemView)
        {
            ItemName = itemView.FindViewById<TextView>(Resource.Id.ItemName);
            Id = itemView.FindViewById<TextView>(Resource.Id.ItemId);

            this.itemClicked = itemClicked;

            itemView.SetOnClickListener(this);
        }

        public void OnClick(View v)
        {
            itemClicked(AdapterPosition);
        }
    }

    /// <summary>
    /// Holds no view references; the progress card shows as inflated.
    /// </summary>
    public class ItemLookupProgressViewHolder : RecyclerView.ViewHolder
    {
        public ItemLookupProgressViewHolder(View itemView) : base(itemView) { }
    }
}
