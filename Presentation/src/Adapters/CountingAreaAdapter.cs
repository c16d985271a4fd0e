/*
 * Lists counting areas in a RecyclerView, each row showing the area name through a formatted
 * string resource, and passes the tapped area to a callback. SetItems keeps the caller's list by
 * reference and redraws every row. On a tap the holder reports its adapter position, and the
 * adapter looks the area up in that list.
 */
using AndroidX.RecyclerView.Widget;
using MelriVik.Omni.Domain.DataModel.Inventory.Masks;
using Presentation.Utils.Utils;
using System;
using System.Collections.Generic;
using Android.Views;
using Android.Widget;

namespace Presentation.Adapters
{
    public class CountingAreaAdapter : RecyclerView.Adapter
    {
        private Action<CountingArea> itemClickedListener;
        /// <summary>
        /// Null before the first SetItems call, which ItemCount turns into zero rows.
        /// </summary>
        private List<CountingArea> countingAreas;

        public CountingAreaAdapter(Action<CountingArea> itemClickedListener)
        {
            this.itemClickedListener = itemClickedListener;
        }

        public void SetItems(List<CountingArea> countingAreas)
        {
            this.countingAreas = countingAreas;
            NotifyDataSetChanged();
        }

        public override int ItemCount
        {
            get
            {
                if (countingAreas == null)
                {
                    return 0;
                }

                return countingAreas.Count;
            }
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            var countingArea = countingAreas[position];
            if (countingArea != null && holder is CountingAreaViewHolder countingAreaViewHolder)
            {
                // The mask_area resource is used as a format pattern with the area name as its
                // first argument, so the resource decides the wording around the name. The context
                // comes from the row's own view.
                countingAreaViewHolder.ItemName.Text = string.Format(countingAreaViewHolder.ItemName.Context.GetString(Resource.String.mask_area), countingArea.AreaName);
            }
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            return new CountingAreaViewHolder(ViewUtils.Inflate(LayoutInflater.From(parent.Context), Resource.Layout.line_counting_area_item, parent, true),
                position =>
                {
                    // A click arriving with NO_POSITION (-1) is ignored. Null entries are
                    // skipped, and so are clicks when there is no listener.
                    if (position < 0)
                    {
                        return;
                    }

                    var tempItem = countingAreas[position];
                    if (itemClickedListener != null && tempItem != null)
                    {
                        itemClickedListener(tempItem);
                    }
                });
        }
    }

    public class CountingAreaViewHolder : RecyclerView.ViewHolder, View.IOnClickListener
    {
        private Action<int> itemClicked;

        public TextView ItemName { get; private set; }

        public CountingAreaViewHolder(View itemView, Action<int> itemClicked) : base(itemView)
        {
            // This holder looks up txtAreaName, unlike the other list rows. The
            // line_counting_area_item layout must provide that id, or ItemName is null and binding
            // throws.
            ItemName = itemView.FindViewById<TextView>(Resource.Id.txtAreaName);
            this.itemClicked = itemClicked;
            itemView.SetOnClickListener(this);
        }

        public void OnClick(View v)
        {
            // AdapterPosition is read at tap time, so the lookup uses the row's current place in
            // the list.
            itemClicked(AdapterPosition);
        }
    }
}
