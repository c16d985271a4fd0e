/*
 * Shows LookupLine records as read-only cards with a title and a description. SetItems swaps the
 * list and rebinds, and no tap handling is attached.
 */
using Android.Views;
using AndroidX.RecyclerView.Widget;
using MelriVik.Omni.Domain.DataModel.Inventory.Lookups;
using Presentation.Utils.Utils;
using System.Collections.Generic;

namespace Presentation.Adapters
{
    public class LookupDetailAdapter : RecyclerView.Adapter
    {
        /// <summary>
        /// Null until SetItems is first called; ItemCount reports 0 until then.
        /// </summary>
        List<LookupLine> items;

        public LookupDetailAdapter()
        {
        }

        public void SetItems(List<LookupLine> items)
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

            // Rows whose entry is null keep whatever text the reused holder already shows.
            if (holder is LookupDetailViewHolder lookupItemViewHolder && item != null)
            {
                lookupItemViewHolder.ItemTitle.Text = item.Title;
                lookupItemViewHolder.ItemSubtitle.Text = item.Description;
            }
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            // Each card is wrapped in a LookupDetailViewHolder, which caches its two text views.
            return new LookupDetailViewHolder(ViewUtils.Inflate(LayoutInflater.From(parent.Context), Resource.Layout.LookupDetailCard, parent, true));
        }
    }
}
