using Android.Graphics.Drawables;
using Android.Widget;

namespace MelriVik.Omni.GUIExtensions.Android.Utils
{
    public static class ImageViewExtensions
    {
        /// <summary>
        /// Replaces the image view's picture with the given drawable.
        /// </summary>
        public static void CrossfadeImage(this ImageView imageView, Drawable drawable)
        {
            imageView.SetImageDrawable(drawable);
        }
    }
}
