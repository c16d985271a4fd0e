/*
 * Serves one TakingImageFragment page per entry in SharedImage.PictureInfos, so that list must be
 * set before the pager asks for Count.
 */
using Android.OS;
using AndroidX.Fragment.App;
using System.Linq;

namespace Presentation.Activities.Picture
{
    class PictureAdapter : FragmentPagerAdapter
    {
        public PictureAdapter(FragmentManager fm) : base(fm)
        {
        }

        public override int Count
        {
            get
            {
                return SharedImage.PictureInfos.Count();
            }
        }

        public override Fragment GetItem(int position)
        {
            // Each call builds a new page that keeps its list index in its arguments.
            return new TakingImageFragment(position);
        }

    }
}
