using Android.Content;
using Android.Util;

namespace MelriVik.Omni.GUIExtensions.Android.Widget.Button
{
    /// <summary>
    /// The app's filled action button, inflated from layout XML by its full class name.
    /// </summary>
    public class ColoredButton : global::Android.Widget.Button
    {
        public ColoredButton(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }
    }
}
