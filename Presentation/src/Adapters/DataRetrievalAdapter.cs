/*
 * Shows a list of DataSync records as cards in a RecyclerView, without click handling. A caller
 * passes a list to SetDataSyncs, which keeps it and asks the view to rebind. ItemCount reports the
 * list size, OnCreateViewHolder inflates a DataRetrievalCard inside a DataRetrievalViewHolder, and
 * OnBindViewHolder copies the record at each position into that holder's text views.
 */
using System.Collections.Generic;
using Android.Views;
using AndroidX.RecyclerView.Widget;
using MelriVik.Omni.Domain.DataModel.Inventory.DataSyncs;
using Presentation.Utils.Utils;

namespace Presentation.Adapters
{
    class DataRetrievalAdapter : RecyclerView.Adapter
    {
        /// <summary>
        /// Keeps the list given to SetDataSyncs by reference; it is null until the first call, and
        /// ItemCount reports 0 until then.
        /// </summary>
        List<DataSync> dataSyncs;

        public DataRetrievalAdapter() { }

        public void SetDataSyncs(List<DataSync> dataSyncs)
        {
            this.dataSyncs = dataSyncs;
            // Rebinds every row, because the new list can differ from the old one in any way.
            NotifyDataSetChanged();
        }

        public override int ItemCount
        {
            get
            {
                if (dataSyncs == null)
                {
                    return 0;
                }

                return dataSyncs.Count;
            }
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            var item = dataSyncs[position];

            if (holder is DataRetrievalViewHolder dataRetrievalViewHolder && item != null)
            {
                dataRetrievalViewHolder.ItemTitle.Text = item.Id;
                if (item.CreateDate.HasValue)
                {
                    // "g" formats with the current culture's short date and short time; the text
                    // is set only when a create date exists.
                    dataRetrievalViewHolder.ItemUpdateTime.Text = item.CreateDate.Value.ToString("g");
                }
                // Shows progress as Count/TotalCount; for example, 3 and 10 give "3/10".
                dataRetrievalViewHolder.ItemCount.Text = item.Count.ToString() + "/" + item.TotalCount.ToString();
                dataRetrievalViewHolder.ItemUpdateType.Text = item.DataUpdateType.ToString();
            }
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            return new DataRetrievalViewHolder(ViewUtils.Inflate(LayoutInflater.From(parent.Context), Resource.Layout.DataRetrievalCard, parent, true));
        }
    }
}
