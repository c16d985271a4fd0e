/*
 * Lists the locations that match the text in a search box. Tapping one opens
 * SelectDocumentActivity with the document settings received as arguments, using the tapped
 * location's Id as Value and its Name as the caption. A search runs once when the view is created
 * and again whenever the box is cleared or a query is submitted. LocationSearch switches between
 * the list and an empty-state view depending on whether anything came back, and searchInProgress
 * drops any search started while another is still awaiting.
 */
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.Widget;
using AndroidX.Core.Content;
using AndroidX.Fragment.App;
using AndroidX.RecyclerView.Widget;
using Presentation.Activities.Base;
using Presentation.Activities.SelectDocument;
using Presentation.Adapters;
using Presentation.Models;
using Presentation.Utils;
using MelriVik.Omni.Domain.DataModel.Inventory.Locations;
using MelriVik.Omni.Domain.DataModel.Inventory.Documents;
using Presentation.Utils.Utils;
using SearchView = AndroidX.AppCompat.Widget.SearchView;

namespace Presentation.Activities.LocationDocument
{
    public class LocationDocumentFragment : InventoryFragment, SearchView.IOnQueryTextListener
    {
        /// <summary>
        /// Last search result as passed to the adapter; may be null when the model returns none.
        /// </summary>
        List<Location> locations;
        LocationAdapter adapter;
        LocationModel locationModel;
        private bool searchInProgress;
        RecyclerView itemLookupRecyclerView;
        SearchView searchView;
        View emptyView;
        /// <summary>
        /// Document settings read from Arguments in OnCreateView and forwarded unchanged by
        /// ItemClicked.
        /// </summary>
        private DocumentInputType inputType;
        bool isReceivePO;
        private DocumentValueType valueType;
        DocumentProcessType documentProcessType;
        string locationCode;
        DocumentType documentType;

        public static LocationDocumentFragment NewInstance()
        {
            return new LocationDocumentFragment();
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            locationModel = new LocationModel(Activity);
            // A missing int argument reads as 0 and a missing string as empty.
            valueType = (DocumentValueType)Arguments.GetInt("ValueType");
            documentProcessType = (DocumentProcessType)Arguments.GetInt("DocumentProcessType");
            locationCode = Arguments.GetString("LocationCode","");
            documentType = (DocumentType) Arguments.GetInt("DocumentType");
            inputType = (DocumentInputType)Arguments.GetInt("InputType");
            isReceivePO = Arguments.GetBoolean("IsReceivePO");

            if (!AppData.UseDebugSettings(Activity))
            {
                Activity.Title = Arguments.GetString("Caption", string.Empty);
            }

            var view = ViewUtils.Inflate(inflater, Resource.Layout.LocationDocumentFragment, null);

            itemLookupRecyclerView = view.FindViewById<RecyclerView>(Resource.Id.itemLookupRecyclerView);
            // Empty-state view with an accent-tinted icon and the nothing-found message, shown by
            // LocationSearch when no location comes back.
            emptyView = view.FindViewById(Resource.Id.emptyView);
            var image = view.FindViewById<ImageView>(Resource.Id.icon);
            ImageUtils.TintImage(image.Drawable, new Color(ContextCompat.GetColor(Activity, Resource.Color.application_accent)));
            var textView = view.FindViewById<TextView>(Resource.Id.emptyViewText);
            textView.Text = GetString(Resource.String.Nothing_found);

            itemLookupRecyclerView.SetLayoutManager(new LinearLayoutManager(Activity));
            itemLookupRecyclerView.HasFixedSize = true;
            itemLookupRecyclerView.AddItemDecoration(new DefaultItemDecoration(Activity));

            searchView = view.FindViewById<SearchView>(Resource.Id.SearchBarSearchView);
            searchView.SetIconifiedByDefault(false);
            searchView.SetOnQueryTextListener(this);

            adapter = new LocationAdapter(ItemClicked);

            itemLookupRecyclerView.SetAdapter(adapter);

            // Runs the first search with an empty query so that a list loads before the user
            // types.
            OnQueryTextSubmit(string.Empty);

            return view;
        }

        void ItemClicked(Location locations)
        {
            // Value and Caption come from the tapped location, while LocationCode is still the one
            // received as an argument, not the tapped location's.
            var intent = new Intent();
            intent.SetClass(Activity, typeof(SelectDocumentActivity));
            intent.PutExtra("LocationCode", locationCode);
            intent.PutExtra("ValueType", (int)valueType);
            intent.PutExtra("Value", locations.Id);
            intent.PutExtra("DocumentProcessType", (int)documentProcessType);
            intent.PutExtra("DocumentType", (int)documentType);
            intent.PutExtra("InputType", (int)inputType);
            intent.PutExtra("IsReceivePO", isReceivePO);
            intent.PutExtra("Caption", locations.Name);

            StartActivity(intent);
        }

        public bool OnQueryTextChange(string newText)
        {
            // Clearing the box reruns the empty-query search to restore the initial list;
            // returning false leaves the SearchView's own handling in place.
            if (String.IsNullOrEmpty(newText))
            {
                OnQueryTextSubmit(string.Empty);
            }

            return false;
        }

        public bool OnQueryTextSubmit(string query)
        {
            // Clears focus from the box before searching; the search runs asynchronously and this
            // method returns at once.
            searchView.ClearFocus();
            LocationSearch(query);

            return false;
        }

        async void LocationSearch(string query)
        {
            // A search requested while another is still awaiting is dropped rather than queued.
            if (!searchInProgress)
            {
                searchInProgress = true;
                var locations = await locationModel.LocationSearch(query);
                // A null or empty result hides the list and shows the empty view; any location
                // found shows the list instead.
                if (locations == null || locations.Count == 0) // No items found
                {
                    itemLookupRecyclerView.Visibility = ViewStates.Gone;
                    emptyView.Visibility = ViewStates.Visible;
                }
                else
                {
                    itemLookupRecyclerView.Visibility = ViewStates.Visible;
                    emptyView.Visibility = ViewStates.Gone;
                }
                // The field and the adapter take the result even when it is null or empty.
                this.locations = locations;
                adapter.SetItems(this.locations);
                searchInProgress = false;
            }
        }

    }
}
