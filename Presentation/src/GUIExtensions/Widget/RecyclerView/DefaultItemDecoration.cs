/*
 * Gives every item except the one at adapter position 0 a top gap of the given pixel size; for
 * example, with a space of 8, three items get tops of 0, 8 and 8.
 */
using Android.Graphics;
using Android.Views;
using AndroidRecyclerView = AndroidX.RecyclerView.Widget.RecyclerView;

namespace MelriVik.Omni.GUIExtensions.Android.Widget.RecyclerView
{
    /// <summary>
    /// Puts the given space, in pixels, above every item except the first.
    /// </summary>
    public class DefaultItemDecoration : AndroidRecyclerView.ItemDecoration
    {
        private readonly int space;

        public DefaultItemDecoration(int space)
        {
            this.space = space;
        }

        public override void GetItemOffsets(Rect outRect, View view, AndroidRecyclerView parent, AndroidRecyclerView.State state)
        {
            // The base call zeroes the rectangle, so only the top offset is ever set.
            base.GetItemOffsets(outRect, view, parent, state);
            if (parent.GetChildAdapterPosition(view) != 0)
            {
                outRect.Top = space;
            }
        }
    }
}
