/*
 * Adds a standard_space gap above every list row except the one at adapter position 0, giving even
 * spacing between rows without a leading gap.
 */
using Android.Content;
using Android.Graphics;
using Android.Views;
using AndroidX.RecyclerView.Widget;

namespace Presentation.Adapters
{
    public class DefaultItemDecoration : RecyclerView.ItemDecoration
    {
        int space;

        public DefaultItemDecoration(Context context)
        {
            // Resolved once, in pixels for the device's density.
            space = context.Resources.GetDimensionPixelSize(Resource.Dimension.standard_space);
        }

        public override void GetItemOffsets(Rect outRect, View view, RecyclerView parent, RecyclerView.State state)
        {
            base.GetItemOffsets(outRect, view, parent, state);

            if (parent.GetChildAdapterPosition(view) != 0)
            {
                outRect.Top = space;
            }
        }
    }
}
