/*
 * Lists InventoryItem records by description, shows the variant when there is one, and reports
 * taps. SetItems swaps the list and rebinds. OnCreateViewHolder builds the private ItemViewHolder
 * with a callback that maps the tapped adapter position to the item in the current list and passes
 * it to the constructor's listener. OnBindViewHolder fills only holders of that nested type.
 */
using System;
using System.Collections.Generic;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using MelriVik.Omni.Domain.DataModel.Inventory.Items;
using Presentation.Utils.Utils;

namespace Presentation.Adapters
{
    public class ItemAdapter : RecyclerView.Adapter
    {
        /// <summary>
        /// Receives the tapped InventoryItem; when it is null, taps are ignored.
        /// </summary>
        readonly Action<InventoryItem> itemClickedListener;
        List<InventoryItem> items;

        public ItemAdapter(Action<InventoryItem> itemClickedListener)
        {
            this.itemClickedListener = itemClickedListener;
        }

        public void SetItems(List<InventoryItem> items)
        {
            this.items = items;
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

                return items.Count;
            }
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            var item = items[position];

            if (holder is ItemViewHolder itemViewHolder && item != null)
            {
                itemViewHolder.ItemName.Text = item.Description;
                // Visibility is set in both branches, because a reused holder would otherwise keep
                // the previous row's state.
                if (item.Variant == null)
                {
                    itemViewHolder.ItemVariant.Visibility = ViewStates.Gone;
                }
                else
                {
                    itemViewHolder.ItemVariant.Visibility = ViewStates.Visible;
                    // The variant label is the variant object's ToString result.
                    itemViewHolder.ItemVariant.Text = item.Variant.ToString();
                }
            }
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            return new ItemViewHolder(ViewUtils.Inflate(LayoutInflater.From(parent.Context), Resource.Layout.ItemCard, parent, true), (position) =>
            {
                // A negative position returns before the list is indexed.
                if (position < 0)
                {
                    return;
                }

                var item = items[position];

                if (itemClickedListener != null && item != null)
                {
                    itemClickedListener(item);
                }
            });
        }

        /// <summary>
        /// A holder private to this adapter: only OnCreateViewHolder creates it, and only
        /// OnBindViewHolder's type check uses it.
        /// </summary>
        private class ItemViewHolder : RecyclerView.ViewHolder, View.IOnClickListener
        {
            readonly Action<int> itemClicked;

            public TextView ItemName { get; private set; }
            public TextView ItemVariant { get; private set; }

            public ItemViewHolder(View itemView, Action<int> itemClicked) : base(itemView)
            {
                // Locate and cache view references
                ItemName = itemView.FindViewById<TextView>(Resource.Id.ItemName);
                ItemVariant = itemView.FindViewById<TextView>(Resource.Id.ItemVariant);

                this.itemClicked = itemClicked;

                // The whole card is the click target; OnClick forwards the position to the
                // adapter's callback.
                itemView.SetOnClickListener(this);
            }

            public void OnClick(View v)
            {
                // AdapterPosition can be negative here; the callback checks for that.
                itemClicked(AdapterPosition);
            }
        }
    }
}
