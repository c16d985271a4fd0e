/*
 * Shows a searchable list of vendors. Tapping a vendor opens SelectDocumentActivity. That activity
 * receives the vendor's id and name together with the document settings read from the arguments at
 * creation, which are passed on unchanged. An empty-query search runs when the view is created and
 * again whenever the search text is cleared; typed text is searched only on submit. A
 * searchInProgress flag drops any search requested while another is pending, rather than queuing
 * it.
 */
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;

using AndroidX.AppCompat.Widget;
using AndroidX.Core.Content;
using AndroidX.RecyclerView.Widget;

using Presentation.Activities.Base;
using Presentation.Activities.SelectDocument;
using Presentation.Adapters;
using Presentation.Models;
using Presentation.Utils;
using Presentation.Utils.Utils;

using MelriVik.Omni.Domain.DataModel.Inventory.Documents;
using MelriVik.Omni.Domain.DataModel.Inventory.Items;
using System.Collections.Generic;

namespace Presentation.Activities.VendorDocument
{
    public class VendorDocumentFragment : InventoryFragment, SearchView.IOnQueryTextListener
    {
        /// <summary>
        /// Latest search result, which can be null when the search returns null.
        /// </summary>
        private List<Vendor> vendors;
        private VendorLookupAdapter adapter;
        private ItemModel itemModel;
        /// <summary>
        /// Set before the awaited search and cleared after it, so a submit made in between is
        /// ignored, not queued.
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

        public static VendorDocumentFragment NewInstance()
        {
            return new VendorDocumentFragment();
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            itemModel = new ItemModel(Activity);

            // Bundle.GetInt returns 0 for a missing key, so an absent extra becomes the enum's
            // zero value.
            valueType = (DocumentValueType)Arguments.GetInt("ValueType");
            documentProcessType = (DocumentProcessType)Arguments.GetInt("DocumentProcessType");
            locationCode = Arguments.GetString("LocationCode", "");
            documentType = (DocumentType)Arguments.GetInt("DocumentType");
            inputType = (DocumentInputType)Arguments.GetInt("InputType");
            // A missing flag reads as false.
            isReceivePO = Arguments.GetBoolean("IsReceivePO");
            if (!AppData.UseDebugSettings(Activity))
            {
                Activity.Title = Arguments.GetString("Caption", string.Empty);
            }

            View view = ViewUtils.Inflate(inflater, Resource.Layout.VendorDocumentLayout, null);

            itemLookupRecyclerView = view.FindViewById<RecyclerView>(Resource.Id.itemLookupRecyclerView);
            emptyView = view.FindViewById(Resource.Id.emptyView);
            ImageView emptyImageView = view.FindViewById<ImageView>(Resource.Id.emptyImageView);
            ImageUtils.TintImage(emptyImageView.Drawable, new Android.Graphics.Color(ContextCompat.GetColor(Activity, Resource.Color.huginnorange)));
            TextView emptyError = view.FindViewById<TextView>(Resource.Id.emptyError);
            emptyError.Text = GetString(Resource.String.emptyVendorSearch);
            itemLookupRecyclerView.SetLayoutManager(new LinearLayoutManager(Activity));
            itemLookupRecyclerView.HasFixedSize = true;
            itemLookupRecyclerView.AddItemDecoration(new DefaultItemDecoration(Activity));
            searchView = view.FindViewById<SearchView>(Resource.Id.searchView);
            searchView.SetIconifiedByDefault(false);
            searchView.SetOnQueryTextListener(this);
            // Clicks on a row come back through ItemClicked with the tapped vendor.
            adapter = new VendorLookupAdapter(ItemClicked);
            itemLookupRecyclerView.SetAdapter(adapter);

            // Goes through OnQueryTextSubmit so that the first load also clears focus from the
            // search box.
            OnQueryTextSubmit(string.Empty);

            return view;
        }

        /// <summary>
        /// Forwards every argument read at creation unchanged. The vendor's Id goes in "Value" and
        /// its Name becomes the next screen's caption.
        /// </summary>
        private void ItemClicked(Vendor vendor)
        {
            var intent = new Intent();
            intent.SetClass(Activity, typeof(SelectDocumentActivity));
            intent.PutExtra("LocationCode", locationCode);
            intent.PutExtra("ValueType", (int)valueType);
            intent.PutExtra("Value", vendor.Id);
            intent.PutExtra("DocumentProcessType", (int)documentProcessType);
            intent.PutExtra("DocumentType", (int)documentType);
            intent.PutExtra("InputType", (int)inputType);
            intent.PutExtra("IsReceivePO", isReceivePO);
            intent.PutExtra("Caption", vendor.Name);
            StartActivity(intent);
        }

        public bool OnQueryTextChange(string newText)
        {
            // Only clearing the box triggers a search. Partial text waits for submit.
            if (string.IsNullOrEmpty(newText))
            {
                OnQueryTextSubmit(string.Empty);
            }

            // Returning false leaves SearchView's default handling in place.
            return false;
        }

        public bool OnQueryTextSubmit(string query)
        {
            searchView.ClearFocus();
            // Runs asynchronously, so this returns before any results arrive.
            VendorSearch(query);
            return false;
        }

        private async void VendorSearch(string query)
        {
            if (!searchInProgress)
            {
                searchInProgress = true;
                List<Vendor> foundVendors = await itemModel.VendorSearch(query);
                // With no results, the list is hidden, leaving the search box and the empty view.
                if (foundVendors == null || foundVendors.Count == 0)
                {
                    searchView.Visibility = ViewStates.Visible;
                    itemLookupRecyclerView.Visibility = ViewStates.Gone;
                    emptyView.Visibility = ViewStates.Visible;
                }
                else
                {
                    // The search box stays visible in both branches; only the list and the empty
                    // view swap.
                    searchView.Visibility = ViewStates.Visible;
                    itemLookupRecyclerView.Visibility = ViewStates.Visible;
                    emptyView.Visibility = ViewStates.Gone;
                }

                // The adapter receives this same list reference, which may be null.
                vendors = foundVendors;
                adapter.SetItems(vendors);
                searchInProgress = false;
            }
        }
    }
}
