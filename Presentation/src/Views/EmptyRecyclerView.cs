/*
 * A RecyclerView that swaps visibility with an external EmptyView based on the adapter's item
 * count. Each SetAdapter moves one shared data observer from the old adapter to the new one and
 * checks the count immediately. After that, the observer's change, insert and remove notifications
 * trigger the same check.
 */
using System;
using Android.Content;
using Android.Util;
using Android.Views;
using AndroidX.RecyclerView.Widget;

namespace Presentation.Views
{
    public class EmptyRecyclerView : RecyclerView
    {
        private EmptyRecyclerViewDataObserver observer;

        /// <summary>
        /// Assigning this does not refresh visibility by itself. The swap happens only on the next
        /// SetAdapter or adapter notification.
        /// </summary>
        public View EmptyView { get; set; }

        /// <summary>
        /// Every constructor, including the JNI one, calls Init, so the observer exists before
        /// SetAdapter can run.
        /// </summary>
        protected EmptyRecyclerView(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
        {
            Init();
        }

        public EmptyRecyclerView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            Init();
        }

        public EmptyRecyclerView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Init();
        }

        public EmptyRecyclerView(Context context) : base(context)
        {
            Init();
        }

        void Init()
        {
            observer = new EmptyRecyclerViewDataObserver(CheckIfEmpty);
        }

        /// <summary>
        /// Does nothing while EmptyView or the adapter is null. With 0 items, EmptyView becomes
        /// Visible and the list Gone. With 3 items it is the reverse.
        /// </summary>
        void CheckIfEmpty()
        {
            if (this.EmptyView != null && this.GetAdapter() != null)
            {
                bool isEmpty = GetAdapter().ItemCount == 0;
                EmptyView.Visibility = isEmpty ? ViewStates.Visible : ViewStates.Gone;
                Visibility = isEmpty ? ViewStates.Gone : ViewStates.Visible;
            }
        }

        /// <summary>
        /// The old adapter is unregistered first so its later notifications stop toggling this
        /// view. The same observer instance is then reused for the new adapter.
        /// </summary>
        public override void SetAdapter(Adapter adapter)
        {
            var oldAdapter = GetAdapter();

            if (oldAdapter != null)
            {
                oldAdapter.UnregisterAdapterDataObserver(observer);
            }

            base.SetAdapter(adapter);

            if (adapter != null)
            {
                adapter.RegisterAdapterDataObserver(observer);
            }

            // Registering an observer raises no notification, so the count is checked here
            // directly. For a null adapter the check is a no-op, and both views keep their current
            // visibility.
            CheckIfEmpty();
        }

        /// <summary>
        /// Only the notifications that can change the item count are handled. Item-changed and
        /// moved notifications leave the count as it is.
        /// </summary>
        class EmptyRecyclerViewDataObserver : AdapterDataObserver
        {
            private Action checkIfEmptyAction;

            public EmptyRecyclerViewDataObserver(Action checkIfEmptyAction)
            {
                this.checkIfEmptyAction = checkIfEmptyAction;
            }

            public EmptyRecyclerViewDataObserver(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
            {
            }

            public override void OnChanged()
            {
                base.OnChanged();
                checkIfEmptyAction();
            }

            public override void OnItemRangeInserted(int positionStart, int itemCount)
            {
                base.OnItemRangeInserted(positionStart, itemCount);
                checkIfEmptyAction();
            }

            public override void OnItemRangeRemoved(int positionStart, int itemCount)
            {
                base.OnItemRangeRemoved(positionStart, itemCount);
                checkIfEmptyAction();
            }
        }
    }
}
