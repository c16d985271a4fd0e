/*
 * Base fragment for inventory screens; its only addition is an overridable tablet background
 * color, read from the Tablet_BG resource through the host activity.
 */
using Android.Graphics;
using AndroidX.Core.Content;
using AndroidX.Fragment.App;

namespace Presentation.Activities.Base
{
    public class InventoryFragment : Fragment
    {
        public virtual Color TabletBackgroundColor
        {
            get { return new Color(ContextCompat.GetColor(Activity, Resource.Color.Tablet_BG)); }
        }
    }
}
