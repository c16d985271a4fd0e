/*
 * Lists VariantRegistration entries by their ToString text and reports the tapped entry to a
 * listener. SetItems swaps the list and rebinds. The click callback resolves the adapter position
 * against the list held at tap time.
 */
using System;
using System.Collections.Generic;
using Android.Views;
using AndroidX.RecyclerView.Widget;
using MelriVik.Omni.Domain.DataModel.Base.Retail;
using Presentation.Utils.Utils;

namespace Presentation.Adapters
{
    public class VariantAdapter : RecyclerView.Adapter
    {
        /// <summary>
        /// Receives the tapped VariantRegistration; when it is null, taps are ignored.
        /// </summary>
        readonly Action<VariantRegistration> itemClickedListener;
        List<VariantRegistration> variants;

        public VariantAdapter(Action<VariantRegistration> itemClickedListener)
        {
            this.itemClickedListener = itemClickedListener;
        }

        public void SetItems(List<VariantRegistration> variants)
        {
            this.variants = variants;
            NotifyDataSetChanged();
        }

        public override int ItemCount
        {
            get
            {
                if (variants == null)
                {
                    return 0;
                }

                return variants.Count;
            }
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            var item = variants[position];

            if (holder is VariantViewHolder itemViewHolder && item != null)
            {
                // The label comes entirely from the registration's ToString.
                itemViewHolder.ItemName.Text = item.ToString();
            }
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            return new VariantViewHolder(ViewUtils.Inflate(LayoutInflater.From(parent.Context), Resource.Layout.VariantCard, parent, true), (position) =>
            {
                // NO_POSITION (-1), a null entry or a missing listener makes the tap do nothing.
                if (position < 0)
                {
                    return;
                }

                // Indexes the list as it is when the tap happens.
                var item = variants[position];

                if (itemClickedListener != null && item != null)
                {
                    itemClickedListener(item);
                }
            });
        }
    }
}
