/*
 * Caches the title and subtitle text views of a lookup detail card for LookupDetailAdapter to
 * fill.
 */
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;

namespace Presentation.Adapters
{
    public class LookupDetailViewHolder : RecyclerView.ViewHolder
    {
        public TextView ItemTitle { get; private set; }
        public TextView ItemSubtitle { get; private set; }

        public LookupDetailViewHolder(View itemView) : base(itemView)
        {
            // ItemTitle is found under the layout id ItemName.
            ItemTitle = itemView.FindViewById<TextView>(Resource.Id.ItemName);
            ItemSubtitle = itemView.FindViewById<TextView>(Resource.Id.ItemSubtitle);
        }
    }
}
