/*
 * Lists Vendor records by name and reports the tapped vendor to a listener. SetItems swaps the
 * list and rebinds. Each VendorViewHolder gets a callback that maps its adapter position to the
 * Vendor in the current list.
 */
using Android.Views;
using AndroidX.RecyclerView.Widget;
using MelriVik.Omni.Domain.DataModel.Inventory.Items;
using Presentation.Utils.Utils;
using System;
using System.Collections.Generic;

namespace Presentation.Adapters
{
    public class VendorLookupAdapter : RecyclerView.Adapter
    {
        /// <summary>
        /// Receives the tapped Vendor; when it is null, taps do nothing.
        /// </summary>
        readonly Action<Vendor> itemClickedListener;
        List<Vendor> vendors;

        public VendorLookupAdapter(Action<Vendor> itemClickedListener)
        {
            this.itemClickedListener = itemClickedListener;
        }

        public void SetItems(List<Vendor> vendors)
        {
            this.vendors = vendors;
            NotifyDataSetChanged();
        }

        public override int ItemCount
        {
            get
            {
                if (vendors == null)
                {
                    return 0;
                }

                return vendors.Count;
            }
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            var item = vendors[position];

            if (holder is VendorViewHolder vendoreViewHolder && item != null)
            {
                // Only the vendor's Name is shown on the card.
                vendoreViewHolder.ItemName.Text = item.Name;
            }
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            return new VendorViewHolder(ViewUtils.Inflate(LayoutInflater.From(parent.Context), Resource.Layout.VendorLookupCard, parent, true), (position) =>
            {
                // A negative position returns before the list is indexed.
                if (position < 0)
                {
                    return;
                }

                var item = vendors[position];

                if (itemClickedListener != null && item != null)
                {
                    itemClickedListener(item);
                }
            });
        }
    }
}
