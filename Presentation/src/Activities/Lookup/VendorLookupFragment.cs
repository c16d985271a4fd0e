/*
 * Shows a searchable vendor list and opens the shared detail screen for the tapped vendor. An
 * empty-query search fills the list once the view is built and again whenever the search box is
 * cleared, while submitted text runs a filtered search. VendorSearch swaps the adapter's items and
 * switches between the list and the empty-state view, and a flag stops a second search from
 * starting while one is awaiting.
 */
using System.Collections.Generic;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.Widget;
using AndroidX.Core.Content;
using AndroidX.RecyclerView.Widget;
using Presentation.Activities.Base;
using Presentation.Activities.LookupDetailScreen;
using Presentation.Adapters;
using Presentation.Models;
using Presentation.Utils;
using Presentation.Utils.Utils;
using MelriVik.Omni.Domain.DataModel.Inventory.Items;
using Android.Content;
using Android.Graphics;

namespace Presentation.Activities.Lookup
{
    public class VendorLookupFragment : InventoryFragment, SearchView.IOnQueryTextListener
    {
        private List<Vendor> vendors;
        private VendorLookupAdapter adapter;
        private ItemModel itemModel;
        /// <summary>
        /// True while a search awaits its result; requests arriving then are ignored rather than
        /// queued.
        /// </summary>
        private bool searchInProgress;

        private RecyclerView itemLookupRecyclerView;
        private SearchView searchView;
        private View emptyView;
        /// <summary>
        /// Taken from the arguments only to be forwarded to the detail screen.
        /// </summary>
        private string cardView;

        public static VendorLookupFragment NewInstance()
        {
            return new VendorLookupFragment();
        }


        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            itemModel = new ItemModel(Activity);
            cardView = Arguments.GetString("CardView");

            // Outside debug settings the caption argument sets the screen title.
            if (!AppData.UseDebugSettings(Activity))
            {
                Activity.Title = Arguments.GetString("Caption", string.Empty);
            }

            View layout = ViewUtils.Inflate(inflater, Resource.Layout.VendorLookupScreen, null, true);
            itemLookupRecyclerView = layout.FindViewById<RecyclerView>(Resource.Id.vendorLookupRecyclerView);
            emptyView = layout.FindViewById(Resource.Id.emptyView);

            var emptyImage = layout.FindViewById<ImageView>(Resource.Id.emptyView_Image);
            ImageUtils.TintImage(emptyImage.Drawable, new Color(ContextCompat.GetColor(Activity, Resource.Color.tileBlue)));

            layout.FindViewById<TextView>(Resource.Id.EmptyView_Text).Text = GetString(Resource.String.Lbl_vendor_none);

            itemLookupRecyclerView.SetLayoutManager(new LinearLayoutManager(Activity));
            itemLookupRecyclerView.HasFixedSize = true;
            itemLookupRecyclerView.AddItemDecoration(new DefaultItemDecoration(Activity));
            searchView = layout.FindViewById<SearchView>(Resource.Id.vendorLookupSearchView);
            searchView.SetIconifiedByDefault(false);
            searchView.SetOnQueryTextListener(this);

            adapter = new VendorLookupAdapter(ItemClicked);
            itemLookupRecyclerView.SetAdapter(adapter);

            // Runs the empty-query search so the list is populated before any input.
            OnQueryTextSubmit(string.Empty);
            return layout;
        }

        private void ItemClicked(Vendor vendor)
        {
            var intent = new Android.Content.Intent();
            intent.SetClass(Activity, typeof(LookupDetailActivity));
            // LookupType 1 marks the id as a vendor for the detail screen; the item lookup sends 0
            // and the customer lookup 2.
            intent.PutExtra("LookupType", 1);
            intent.PutExtra("EntityId", vendor.Id);
            intent.PutExtra("CardView", cardView);
            intent.PutExtra("Caption", vendor.Name);
            StartActivity(intent);
        }

        /// <summary>
        /// Only clearing the box searches from here; other keystrokes wait for submit, and
        /// returning false keeps the SearchView's default handling.
        /// </summary>
        public bool OnQueryTextChange(string newText)
        {
            if (string.IsNullOrEmpty(newText))
            {
                OnQueryTextSubmit(string.Empty);
            }

            return false;
        }

        public bool OnQueryTextSubmit(string query)
        {
            // Takes focus off the search field before searching.
            searchView.ClearFocus();
            VendorSearch(query);
            return false;
        }

        private async void VendorSearch(string query)
        {
            if (!searchInProgress)
            {
                searchInProgress = true;

                var list = await itemModel.VendorSearch(query);
                // A null or empty list shows the empty-state view in place of the list; any
                // entries show the list.
                if (list == null || list.Count == 0)
                {
                    itemLookupRecyclerView.Visibility = ViewStates.Gone;
                    emptyView.Visibility = ViewStates.Visible;
                }
                else
                {
                    itemLookupRecyclerView.Visibility = ViewStates.Visible;
                    emptyView.Visibility = ViewStates.Gone;
                }
                // The stored list and the adapter get the result on either branch.
                vendors = list;
                adapter.SetItems(vendors);

                searchInProgress = false;
            }
        }
    }
}
