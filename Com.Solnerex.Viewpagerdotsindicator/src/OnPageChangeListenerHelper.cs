using System;
using AndroidX.ViewPager.Widget;

namespace Com.Solnerex.Viewpagerdotsindicator
{
    /// <summary>
    /// Listens to a ViewPager for its dots indicator and passes each newly selected page on.
    /// </summary>
    public class OnPageChangeListenerHelper : Java.Lang.Object, ViewPager.IOnPageChangeListener
    {
        readonly Action<int> pageSelected;

        public OnPageChangeListenerHelper(Action<int> pageSelected)
        {
            this.pageSelected = pageSelected;
        }

        public void OnPageSelected(int position)
        {
            pageSelected(position);
        }

        public void OnPageScrolled(int position, float positionOffset, int positionOffsetPixels)
        {
        }

        public void OnPageScrollStateChanged(int state)
        {
        }
    }
}
