using System.Collections.Generic;
using Android.Content;
using Android.Util;
using Android.Widget;
using AndroidX.ViewPager.Widget;

namespace Com.Solnerex.Viewpagerdotsindicator
{
    /// <summary>
    /// Dots under a ViewPager: one dot per page of its adapter, the dot of the current page
    /// selected. The dots follow the pager's page changes once SetViewPager attached it.
    /// </summary>
    public class WormDotsIndicator : BaseDotsIndicator
    {
        readonly List<ImageView> dotViews = new List<ImageView>();
        ViewPager viewPager;
        OnPageChangeListenerHelper pageChangeListener;
        int selectedPage;

        public WormDotsIndicator(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        /// <summary>
        /// Hides the binding's SetViewPager, which only calls into Java. Attaching again (to the
        /// same pager with a new adapter, or to another pager) replaces the earlier listener.
        /// </summary>
        public new void SetViewPager(ViewPager viewPager)
        {
            if (this.viewPager != null)
                this.viewPager.RemoveOnPageChangeListener(pageChangeListener);
            this.viewPager = viewPager;
            pageChangeListener = BuildOnPageChangedListener();
            viewPager.AddOnPageChangeListener(pageChangeListener);
            selectedPage = viewPager.CurrentItem;
            UpdateDots();
        }

        /// <summary>
        /// The adapter may have gained or lost pages since the last change, so the dots are
        /// matched to its count before the selection is shown.
        /// </summary>
        void UpdateDots()
        {
            int count = viewPager.Adapter == null ? 0 : viewPager.Adapter.Count;
            while (dotViews.Count < count)
                AddDot(dotViews.Count);
            while (dotViews.Count > count)
                RemoveDot(dotViews.Count - 1);
            for (int i = 0; i < dotViews.Count; i++)
                RefreshDotColor(i);
        }

        public override void AddDot(int index)
        {
            var dot = new ImageView(Context);
            dotViews.Insert(index, dot);
            AddView(dot, index);
        }

        public override void RemoveDot(int index)
        {
            RemoveView(dotViews[index]);
            dotViews.RemoveAt(index);
        }

        public override void RefreshDotColor(int index)
        {
            dotViews[index].Selected = index == selectedPage;
        }

        public override OnPageChangeListenerHelper BuildOnPageChangedListener()
        {
            return new OnPageChangeListenerHelper(position =>
            {
                selectedPage = position;
                UpdateDots();
            });
        }

        public override Type GetType()
        {
            return Type.Worm;
        }
    }
}
