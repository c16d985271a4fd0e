/*
 * Customer lookup screen for starting a document: it reads document settings from its Arguments,
 * searches customers through CustomerModel and shows either the results or an empty-state view.
 * Picking a customer opens SelectDocumentActivity with the same settings, the customer's Id as
 * Value and its name as Caption. A search runs on submit or when the query is cleared, and one
 * requested while another is still running is dropped.
 */
using Android.OS;
using Android.Views;
using AndroidX.RecyclerView.Widget;
using Presentation.Utils;
using System;
using System.Collections.Generic;
using AndroidX.AppCompat.Widget;
using MelriVik.Omni.Domain.DataModel.Inventory.Customers;
using Presentation.Adapters;
using Android.Content;
using Presentation.Models;
using MelriVik.Omni.Domain.DataModel.Inventory.Documents;
using Presentation.Activities.Base;
using Presentation.Activities.SelectDocument;

namespace Presentation.Activities.CustomerDocument
{
    public class CustomerDocumentFragment : InventoryFragment, SearchView.IOnQueryTextListener
    {
        private List<Customer> customers;
        private CustomerLookupAdapter adapter;
        private CustomerModel customerModel;
        /// <summary>
        /// Guards CustomerSearch against overlapping requests.
        /// </summary>
        private bool searchInProgress = false;
        private RecyclerView itemLookupRecyclerView;
        private SearchView searchView;
        private View emptyView;
        private DocumentInputType inputType;
        private bool isReceivePO;
        private DocumentValueType valueType;
        private DocumentProcessType documentProcessType;
        private string locationCode;
        private DocumentType documentType;

        public static CustomerDocumentFragment NewInstance()
        {
            return new CustomerDocumentFragment();
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            customerModel = new CustomerModel(Activity);
            // Enum settings arrive as ints, and a missing key becomes the enum value 0.
            valueType = (DocumentValueType)Arguments.GetInt("ValueType", 0);
            documentProcessType = (DocumentProcessType)Arguments.GetInt("DocumentProcessType", 0);
            locationCode = Arguments.GetString("LocationCode", "");
            documentType = (DocumentType)Arguments.GetInt("DocumentType", 0);
            inputType = (DocumentInputType)Arguments.GetInt("InputType", 0);
            isReceivePO = Arguments.GetBoolean("IsReceivePO", false);
            // The title comes from the Caption argument, except when debug settings are on.
            if (!AppData.UseDebugSettings(Activity))
            {
                Activity.Title = Arguments.GetString("Caption", string.Empty);
            }

            View view = Utils.Utils.ViewUtils.Inflate(inflater, Resource.Layout.Search_Layout, null, true);
            itemLookupRecyclerView = view.FindViewById<RecyclerView>(Resource.Id.listView);
            emptyView = view.FindViewById(Resource.Id.emptyLayout);
            Android.Widget.ImageView emptyImage = view.FindViewById<Android.Widget.ImageView>(Resource.Id.emptyImage);
            Android.Widget.TextView emptyText = view.FindViewById<Android.Widget.TextView>(Resource.Id.emptyListTxt);
            // Tints the empty-state icon with the customer icon colour and labels it for
            // customers.
            Utils.Utils.ImageUtils.TintImage(emptyImage.Drawable, new Android.Graphics.Color(AndroidX.Core.Content.ContextCompat.GetColor(Activity, Resource.Color.customerIcon)));
            emptyText.Text = GetString(Resource.String.NoCustomersFound);

            itemLookupRecyclerView.SetLayoutManager(new LinearLayoutManager(Activity));
            itemLookupRecyclerView.HasFixedSize = true;
            itemLookupRecyclerView.AddItemDecoration(new DefaultItemDecoration(Activity));
            searchView = view.FindViewById<SearchView>(Resource.Id.searchView);
            searchView.SetIconifiedByDefault(false);
            searchView.SetOnQueryTextListener(this);

            adapter = new CustomerLookupAdapter(ItemClicked);
            itemLookupRecyclerView.SetAdapter(adapter);

            // Runs an initial search with an empty query so results are loaded as soon as the view
            // is created.
            OnQueryTextSubmit(string.Empty);

            return view;
        }

        /// <summary>
        /// Forwards every setting received in Arguments unchanged, adding the customer's Id as
        /// Value and its name as the next screen's Caption.
        /// </summary>
        private void ItemClicked(Customer customer)
        {
            Intent intent = new Intent();
            intent.SetClass(Activity, typeof(SelectDocumentActivity));
            intent.PutExtra("LocationCode", locationCode);
            intent.PutExtra("ValueType", (int)valueType);
            intent.PutExtra("Value", customer.Id);
            intent.PutExtra("DocumentProcessType", (int)documentProcessType);
            intent.PutExtra("DocumentType", (int)documentType);
            intent.PutExtra("InputType", (int)inputType);
            intent.PutExtra("IsReceivePO", isReceivePO);
            intent.PutExtra("Caption", customer.Name);
            StartActivity(intent);
        }

        /// <summary>
        /// Typing alone does not search; only clearing the box re-runs the empty query. Returning
        /// false leaves the SearchView's default handling in place.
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
            // Clears focus from the search box before the search starts.
            searchView.ClearFocus();
            CustomerSearch(query);

            return false; // Do not consume, so views further down in the responder chain can also receive this event
        }

        /// <summary>
        /// Async void, so callers continue before results arrive. A query issued while a search is
        /// running is ignored rather than queued, so the list keeps the earlier results.
        /// </summary>
        public async void CustomerSearch(string query)
        {
            if (!searchInProgress)
            {
                searchInProgress = true;
                List<Customer> results = await customerModel.CustomerSearch(query);

                // Null or empty results swap the list for the empty view, and the adapter is still
                // given that null or empty list.
                if (results == null || results.Count == 0)
                {
                    itemLookupRecyclerView.Visibility = ViewStates.Gone;
                    emptyView.Visibility = ViewStates.Visible;
                }
                else
                {
                    itemLookupRecyclerView.Visibility = ViewStates.Visible;
                    emptyView.Visibility = ViewStates.Gone;
                }

                // Keeps the latest results in the field as well as handing them to the adapter.
                customers = results;
                adapter.SetItems(customers);
                searchInProgress = false;
            }
        }
    }
}
