/*
 * Shows a dialog containing a vertical scrolling list of strings. The dialog constructor inflates
 * its layout, sets up the RecyclerView with a linear layout manager and a divider decoration, then
 * attaches an adapter. The adapter starts with nineteen fixed labels, creates one view holder per
 * visible row and writes each string into both of that holder's text views. SetItems replaces the
 * backing list and forces a full rebind.
 */
using System.Collections.Generic;
using AndroidX.RecyclerView.Widget;
using Android.Views;
using MelriVik.Omni.GUIExtensions.Android.Dialog;
using MelriVik.Omni.GUIExtensions.Android.Widget.RecyclerView;
using Presentation.Utils.Utils;
using Android.Content;
using Android.Widget;

namespace Presentation.Dialogs
{
    public class ItemDetailAdapter : RecyclerView.Adapter
    {
        /// <summary>
        /// Backing list for the rows. It can become null through SetItems, and ItemCount treats
        /// that as an empty list.
        /// </summary>
        private List<string> items;

        public ItemDetailAdapter() : base()
        {
            items = new List<string> {"Item 1", "Item 2", "Item 3", "Item 4", "Item 5", "Item 6",
            "Item 7","Item 8", "Item 9", "Item 10", "Item 11", "Item 12", "Item 13", "Item 14",
            "Item 15", "Item 16", "Item 17", "Item 18", "Item 19"};
        }

        public void SetItems(List<string> items)
        {
            this.items = items;
            // Without this notification the RecyclerView would keep showing rows built from the
            // old list.
            this.NotifyDataSetChanged();
        }

        public override int ItemCount
        {
            get
            { 
                // A null list reports zero rows, so OnBindViewHolder is never asked to index into
                // it.
                if (items == null)
                    return 0;
                return items.Count;
            }
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            var model = items[position];

            // If the holder is not an ItemLookupViewHolder, the cast gives null and binding is
            // skipped.
            var vh = holder as ItemLookupViewHolder;

            if (model != null && vh != null)
            {
                vh.ItemName.Text = model;
                // Both views show the same string, so position 2 displays "Item 3" in the title
                // and the id.
                vh.Id.Text = model;
            }
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            return new ItemLookupViewHolder(ViewUtils.Inflate(LayoutInflater.From(parent.Context), Resource.Layout.CODEunitList, parent, true));
        }
    }

    public class ItemLookupViewHolder : RecyclerView.ViewHolder
    {
        public TextView ItemName { get; private set; }
        public TextView Id { get; private set; }

        /// <summary>
        /// The two text views are looked up once per holder, so binding does not have to search the
        /// view tree again.
        /// </summary>
        public ItemLookupViewHolder(View itemView)
            : base(itemView)
        {
            ItemName = itemView.FindViewById<TextView>(Resource.Id.title);
            Id = itemView.FindViewById<TextView>(Resource.Id.id);
        }
    }

    public sealed class ItemDetailDialog : AsyncDialog
    {
        public ItemDetailDialog(Context context)
            : base(context)
        {
            var currentView = ViewUtils.Inflate(LayoutInflater.From(context), Resource.Layout.CODEunitDetails, null, true);
            var groupedList = currentView.FindViewById<RecyclerView>(Resource.Id.groupedList);

            groupedList.SetLayoutManager(new LinearLayoutManager(context));
            // Declares that the list's size does not depend on adapter contents, so data changes
            // need not trigger a re-measure.
            groupedList.HasFixedSize = true;
            groupedList.AddItemDecoration(new DefaultItemDecoration(context.Resources.GetDimensionPixelSize(Resource.Dimension.recycler_divider_padding)));

            var adapter = new ItemDetailAdapter();
            groupedList.SetAdapter(adapter);

            SetView(currentView);
        }
    }
}
