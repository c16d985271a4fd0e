/*
 * Looks up the four text views of a data-retrieval card once, when the holder is created.
 * DataRetrievalAdapter can then fill them on every bind without searching the view tree again.
 */
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;

namespace Presentation.Adapters
{
    public class DataRetrievalViewHolder : RecyclerView.ViewHolder
    {

        public TextView ItemTitle { get; private set; }
        public TextView ItemUpdateTime { get; private set; }
        public TextView ItemCount { get; private set; }
        public TextView ItemUpdateType { get; private set; }

        /// <summary>
        /// Each FindViewById returns null if the inflated card has no view with that id.
        /// </summary>
        public DataRetrievalViewHolder(View itemView) : base(itemView)
        {
            ItemTitle = itemView.FindViewById<TextView>(Resource.Id.ItemTitle);
            ItemUpdateTime = itemView.FindViewById<TextView>(Resource.Id.ItemUpdateTime);
            ItemCount = itemView.FindViewById<TextView>(Resource.Id.ItemCount);
            ItemUpdateType = itemView.FindViewById<TextView>(Resource.Id.ItemUpdateType);
        }
    }
}
