/*
 * Lists menu tree nodes by caption in a RecyclerView and hands the tapped node to a callback. The
 * holder reports only its adapter position, and the adapter's lambda maps it back to the node in
 * the list given to SetItems. That list is kept by reference, and every row is redrawn on each
 * SetItems call.
 */
using AndroidX.RecyclerView.Widget;
using MelriVik.Omni.Domain.DataModel.Inventory.Menus;
using Presentation.Utils.Utils;
using System;
using System.Collections.Generic;
using Android.Views;
using Android.Widget;

namespace Presentation.Adapters
{
    public class ContextMenuAdapter : RecyclerView.Adapter
    {
        private Action<TreeNode> itemClickedListener;
        /// <summary>
        /// Stays null until SetItems runs. Meanwhile ItemCount returns 0, so binding and clicks
        /// never index it.
        /// </summary>
        private List<TreeNode> treeNodes;

        public ContextMenuAdapter(Action<TreeNode> itemClickedListener)
        {
            this.itemClickedListener = itemClickedListener;
        }

        public void SetItems(List<TreeNode> treeNodes)
        {
            this.treeNodes = treeNodes;
            NotifyDataSetChanged();
        }

        public override int ItemCount
        {
            get
            {
                if (treeNodes == null)
                {
                    return 0;
                }

                return treeNodes.Count;
            }
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            // RecyclerView binds only positions below ItemCount, so this index is in range. A null
            // node leaves the recycled row's old caption showing.
            var treeNode = treeNodes[position];
            if (treeNode != null && holder is ContextMenuViewHolder contextMenuViewHolder)
            {
                contextMenuViewHolder.ItemName.Text = treeNode.Caption;
            }
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            return new ContextMenuViewHolder(ViewUtils.Inflate(LayoutInflater.From(parent.Context), Resource.Layout.line_context_menu_item, parent, true),
                position =>
                {
                    // The position comes from the holder at click time. It can be NO_POSITION (-1)
                    // during layout changes, and then the click is ignored.
                    if (position < 0)
                    {
                        return;
                    }

                    var tempItem = treeNodes[position];
                    if (itemClickedListener != null && tempItem != null)
                    {
                        // Runs only for a non-null node and a set listener. The caption shown and
                        // the node passed come from the same list entry.
                        itemClickedListener(tempItem);
                    }
                });
        }
    }

   public class ContextMenuViewHolder : RecyclerView.ViewHolder, View.IOnClickListener
    {
        private Action<int> itemClicked;

        public TextView ItemName { get; private set; }

        public ContextMenuViewHolder(View itemView, Action<int> itemClicked) : base(itemView)
        {
            ItemName = itemView.FindViewById<TextView>(Resource.Id.txtItemName);
            this.itemClicked = itemClicked;
            itemView.SetOnClickListener(this);
        }

        public void OnClick(View v)
        {
            // AdapterPosition is read now rather than stored at bind time, so it follows items
            // that moved since the row was bound.
            itemClicked(AdapterPosition);
        }
    }
}
