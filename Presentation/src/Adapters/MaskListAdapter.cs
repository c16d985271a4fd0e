/*
 * Lists Mask records with their description and journal line count. Each card has two tap targets:
 * the card body and an overflow button. OnCreateViewHolder gives MaskViewHolder one callback for
 * each. Both map the adapter position to the Mask in the current list and pass it to the matching
 * constructor listener; the overflow callback also passes the tapped button view.
 */
using System;
using System.Collections.Generic;
using Android.Views;
using AndroidX.RecyclerView.Widget;
using MelriVik.Omni.Domain.DataModel.Inventory.Masks;
using Presentation.Utils.Utils;

namespace Presentation.Adapters
{
    class MaskListAdapter : RecyclerView.Adapter
    {
        readonly Action<Mask> itemClickedListener;
        /// <summary>
        /// Receives the clicked overflow view along with its Mask.
        /// </summary>
        readonly Action<View, Mask> overflowClickedListener;
        List<Mask> mask;

        public MaskListAdapter(Action<Mask> itemClickedListener, Action<View, Mask> overflowClickedListener)
        {
            this.itemClickedListener = itemClickedListener;
            this.overflowClickedListener = overflowClickedListener;
        }

        public void SetMasks(List<Mask> mask)
        {
            this.mask = mask;
            NotifyDataSetChanged();
        }

        public override int ItemCount
        {
            get
            {
                if (mask == null)
                {
                    return 0;
                }

                return mask.Count;
            }
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            var item = mask[position];

            if (holder is MaskViewHolder itemViewHolder && item != null)
            {
                itemViewHolder.ItemTitle.Text = item.Description;
                // Places Journal.NumberOfJournalLines into the localized
                // label_journal_lines_with_placeholder template.
                itemViewHolder.ItemSubtitle.Text = String.Format(itemViewHolder.ItemSubtitle.Context.Resources.GetString(Resource.String.label_journal_lines_with_placeholder), item.Journal.NumberOfJournalLines);
            }
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            return new MaskViewHolder(ViewUtils.Inflate(LayoutInflater.From(parent.Context), Resource.Layout.MaskCard, parent, true), (position) =>
            {
                if (position < 0)
                {
                    return;
                }

                // Reads the list held at tap time.
                var item = mask[position];

                if (itemClickedListener != null && item != null)
                {
                    itemClickedListener(item);
                }

            }, (overflowView, position) => {

                // The overflow path has the same negative-position check as the card path.
                if (position < 0)
                {
                    return;
                }

                var item = mask[position];

                if (overflowClickedListener != null && item != null)
                {
                    overflowClickedListener(overflowView, item);
                }

            });
        }
    }
}
