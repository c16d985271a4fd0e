/*
 * Shows a list of active documents in a RecyclerView, one name per row, and reports the tapped
 * document to a callback. SetItems swaps in the list and redraws everything. ItemCount, binding
 * and the click lookup all read that same field. The list is held by reference, not copied, so
 * changes the caller makes to it appear only after a redraw. Each holder passes its adapter
 * position at click time, and the adapter turns that position back into the document.
 */
using AndroidX.RecyclerView.Widget;
using System;
using System.Collections.Generic;
using Android.Views;
using Android.Widget;
using MelriVik.Omni.Domain.DataModel.Inventory.Documents;
using Presentation.Utils.Utils;

namespace Presentation.Adapters
{
    public class ActiveDocumentAdapter : RecyclerView.Adapter
    {
        private Action<ActiveDocumentValue> itemClickedListener;
        /// <summary>
        /// Null until SetItems is first called; ItemCount then reports 0, so no row is bound or
        /// clicked.
        /// </summary>
        private List<ActiveDocumentValue> activeDocuments;

        public ActiveDocumentAdapter(Action<ActiveDocumentValue> itemClickedListener)
        {
            this.itemClickedListener = itemClickedListener;
        }

        public void SetItems(List<ActiveDocumentValue> activeDocuments)
        {
            this.activeDocuments = activeDocuments;
            // Redraws every row, since the adapter is not told which entries changed.
            NotifyDataSetChanged();
        }

        public override int ItemCount
        {
            get
            {
                if (activeDocuments == null)
                {
                    return 0;
                }

                return activeDocuments.Count;
            }
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            // The position is in range because RecyclerView binds only positions below ItemCount.
            // A null entry leaves the recycled row's previous text in place.
            var activeDocument = activeDocuments[position];
            if (activeDocument != null && holder is ActiveDocumentViewHolder activeDocumentViewHolder)
            {
                activeDocumentViewHolder.ItemName.Text = activeDocument.Name;
            }
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            return new ActiveDocumentViewHolder(ViewUtils.Inflate(LayoutInflater.From(parent.Context), Resource.Layout.line_active_document_item, parent, true),
                position =>
                {
                    // The position comes from the holder at click time. NO_POSITION (-1) and
                    // null entries are ignored.
                    if (position < 0)
                    {
                        return;
                    }

                    var tempItem = activeDocuments[position];
                    if (itemClickedListener != null && tempItem != null)
                    {
                        itemClickedListener(tempItem);
                    }
                });
        }
    }

    public class ActiveDocumentViewHolder : RecyclerView.ViewHolder, View.IOnClickListener
    {
        private Action<int> itemClicked;

        public TextView ItemName { get; private set; }

        public ActiveDocumentViewHolder(View itemView, Action<int> itemClicked) : base(itemView)
        {
            ItemName = itemView.FindViewById<TextView>(Resource.Id.txtItemName);
            this.itemClicked = itemClicked;
            // The holder itself is the click listener, so a tap calls OnClick, which calls the
            // adapter's lambda with the current position.
            itemView.SetOnClickListener(this);
        }

        public void OnClick(View v)
        {
            itemClicked(AdapterPosition);
        }
    }
}
