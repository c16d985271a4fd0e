/*
 * Shows a searchable list of customers and opens the shared detail screen for the one tapped. An
 * empty-query search fills the list as soon as the view is built, and clearing the search box
 * repeats it, while submitted text runs a filtered search. Every search goes through
 * CustomerSearch, which swaps the adapter's items and switches between the list and an empty-state
 * view. A boolean flag keeps a second search from starting while one is still awaiting its result.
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
using MelriVik.Omni.Domain.DataModel.Inventory.Customers;
using MelriVik.Omni.Domain.DataModel.Inventory.Items;
using Android.Content;
using Android.Graphics;

namespace Presentation.Activities.Lookup
{
    public class CustomerLookupFragment : InventoryFragment, SearchView.IOnQueryTextListener
    {
        private List<Customer> customers;
        private CustomerLookupAdapter adapter;
        private CustomerModel customerModel;
        /// <summary>
        /// Set while a search awaits its result; a search requested meanwhile is dropped, not
        /// queued.
        /// </summary>
        private bool searchInProgress;

        private RecyclerView itemLookupRecyclerView;
        private SearchView searchView;
        private View emptyView;

        /// <summary>
        /// Read from the fragment arguments and only forwarded to the detail screen.
        /// </summary>
        private string cardView;

        public static CustomerLookupFragment NewInstance()
        {
            return new CustomerLookupFragment();
        }


        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            customerModel = new CustomerModel(Activity);
            cardView = Arguments.GetString("CardView");

            // The caption argument becomes the screen title unless debug settings are on, in which
            // case the title is left as it is.
            if (!AppData.UseDebugSettings(Activity))
            {
                Activity.Title = Arguments.GetString("Caption", string.Empty);
            }

            View layout = ViewUtils.Inflate(inflater, Resource.Layout.CustomerLookupScreen, null, true);
            itemLookupRecyclerView = layout.FindViewById<RecyclerView>(Resource.Id.customerLookupRecyclerView);
            emptyView = layout.FindViewById(Resource.Id.emptyView);

            var emptyImage = layout.FindViewById<ImageView>(Resource.Id.emptyView_Image);
            ImageUtils.TintImage(emptyImage.Drawable, new Color(ContextCompat.GetColor(Activity, Resource.Color.tileBlue)));

            layout.FindViewById<TextView>(Resource.Id.EmptyView_Text).Text = GetString(Resource.String.Lbl_Customer_none);

            itemLookupRecyclerView.SetLayoutManager(new LinearLayoutManager(Activity));
            itemLookupRecyclerView.HasFixedSize = true;
            itemLookupRecyclerView.AddItemDecoration(new DefaultItemDecoration(Activity));
            searchView = layout.FindViewById<SearchView>(Resource.Id.customerLookupSearchView);
            searchView.SetIconifiedByDefault(false);
            searchView.SetOnQueryTextListener(this);

            adapter = new CustomerLookupAdapter(ItemClicked);
            itemLookupRecyclerView.SetAdapter(adapter);

            // Fills the list before the user types anything, by running the empty-query search.
            OnQueryTextSubmit(string.Empty);
            return layout;
        }

        private void ItemClicked(Customer customer)
        {
            var intent = new Android.Content.Intent();
            intent.SetClass(Activity, typeof(LookupDetailActivity));
            // Tells the detail screen which kind of entity the id refers to; customers use 2 here,
            // while the vendor lookup sends 1 and the item lookup 0.
            intent.PutExtra("LookupType", 2);
            intent.PutExtra("EntityId", customer.Id);
            intent.PutExtra("CardView", cardView);
            intent.PutExtra("Caption", customer.Name);
            StartActivity(intent);
        }

        /// <summary>
        /// Only a cleared box triggers a search here, restoring the empty-query results; other
        /// edits wait for submit, and returning false leaves the event to the SearchView's own
        /// handling.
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
            // Drops focus from the search field before the search starts.
            searchView.ClearFocus();
            CustomerSearch(query);
            return false;
        }

        public async void CustomerSearch(string query)
        {
            if (!searchInProgress)
            {
                searchInProgress = true;

                var customerList = await customerModel.CustomerSearch(query);
                // A null or empty result hides the list and shows the empty-state view; any other
                // result does the reverse.
                if (customerList == null
                    || customerList.Count == 0)
                {
                    itemLookupRecyclerView.Visibility = ViewStates.Gone;
                    emptyView.Visibility = ViewStates.Visible;
                }
                else
                {
                    itemLookupRecyclerView.Visibility = ViewStates.Visible;
                    emptyView.Visibility = ViewStates.Gone;
                }
                // The result replaces the stored list and is handed to the adapter on both
                // branches.
                customers = customerList;
                adapter.SetItems(customers);

                searchInProgress = false;
            }
        }
    }
}
