/*
 * Lists the customer orders of one picking area (the "Filter" argument), lets the user select
 * orders, and opens CustomerOrderLinkingOrdersActivity with the selected ids. Orders are fetched
 * from CustomerOrderModel on every OnResume and kept both in customerOrders and in
 * AppData.CustomerPickingHeaders. Selection lives in the Selected flag of those header objects.
 * When every header allows multiple-order picking, selecting anything shows a footer with totals
 * and a pick button. Otherwise any checkbox change opens the linking screen at once. Search
 * fetches again and filters by order id, and the sort choice is kept in preferences.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;
using MelriVik.Omni.Domain.DataModel.Inventory.CustomerOrders;
using MelriVik.Omni.GUIExtensions.Android.Dialog;
using Presentation.Activities.Base;
using Presentation.Activities.Menu;
using Presentation.Adapters;
using Presentation.Dialogs;
using Presentation.Models;
using Presentation.Utils;
using Presentation.Utils.Utils;
using AndroidX.RecyclerView.Widget;
using AndroidX.AppCompat.Widget;
using Android.Content;
using Presentation.Activities.CustomerOrderLinkingOrders;
using SearchView = AndroidX.AppCompat.Widget.SearchView;

namespace Presentation.Activities.CustomerOrders
{
    public class CustomerOrderFragment : InventoryFragment, View.IOnClickListener, SearchView.IOnQueryTextListener
    {
        private CustomerOrderModel customerOrderModel;
        /// <summary>
        /// The picking area, used both for fetching and as the "PickingArea" extra of the linking
        /// screen.
        /// </summary>
        private string filter;
        private RecyclerView customerOrderPickingRecyclerView;
        private List<CustomerOrderPickHeader> customerOrders;
        private CustomerOrderAdapter adapter;
        private CheckBox customerOrderCheckbox;
        private MelriVik.Omni.GUIExtensions.Android.Widget.Button.ColoredButton startPicking;
        private TextView totalWeight;
        private TextView boxesNeeded;
        private TextView totalItems;
        private LinearLayout totalBoxesBar;
        private SearchView searchView;
        /// <summary>
        /// Read from preferences when the view is created, defaulting to Number. A sort menu choice
        /// writes it back, so the choice survives restarts.
        /// </summary>
        private CustomerOrderSort sortOrder;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            customerOrderModel = new CustomerOrderModel(Context);
            HasOptionsMenu = true;

            if (!AppData.UseDebugSettings(Activity))
                Activity.Title = Arguments.GetString("Caption", string.Empty);

            var view = ViewUtils.Inflate(inflater, Resource.Layout.fragment_customerorder_pick, null);

            filter = Arguments.GetString("Filter");
            // Stored as an int in preferences and cast back to the enum.
            sortOrder = (CustomerOrderSort)PreferenceUtils.GetInt(Activity, "CustomerOrderSortOrder", (int)CustomerOrderSort.Number);

            customerOrderCheckbox = view.FindViewById<CheckBox>(Resource.Id.chboxBasket);
            customerOrderPickingRecyclerView = view.FindViewById<RecyclerView>(Resource.Id.customerOrder_recyclerView);
            totalWeight = view.FindViewById<TextView>(Resource.Id.tvCABasketTotalWeight);
            boxesNeeded = view.FindViewById<TextView>(Resource.Id.tvBoxesNeeded);
            totalItems = view.FindViewById<TextView>(Resource.Id.tvNoOfItems);
            totalBoxesBar = view.FindViewById<LinearLayout>(Resource.Id.linearLayoutBoxes);
            startPicking = view.FindViewById<MelriVik.Omni.GUIExtensions.Android.Widget.Button.ColoredButton>(Resource.Id.btnPick);
            startPicking.SetOnClickListener(this);

            searchView = view.FindViewById<SearchView>(Resource.Id.searchView);
            searchView.SetIconifiedByDefault(false);
            searchView.QueryHint = GetString(Resource.String.customerOrder_searchHint);
            searchView.SetOnQueryTextListener(this);

            customerOrderPickingRecyclerView.SetLayoutManager(new LinearLayoutManager(Activity));
            customerOrderPickingRecyclerView.HasFixedSize = true;
            customerOrderPickingRecyclerView.AddItemDecoration(new DefaultItemDecoration(Activity));

            adapter = new CustomerOrderAdapter(ItemClicked);
            customerOrderPickingRecyclerView.SetAdapter(adapter);

            return view;
        }

        public override void OnResume()
        {
            base.OnResume();
            // Fetches again on every resume, so the list is current when the user comes back from
            // the linking screen.
            LoadCustomerOrders();
        }

        private async void LoadCustomerOrders()
        {
            customerOrders = await customerOrderModel.CustomerOrderPickingHeadersGet(AppData.Terminal.Store.Id, AppData.Terminal.Id, filter);
            // After this assignment AppData.CustomerPickingHeaders and customerOrders are the same
            // list. UpdateFooter and ShouldLoadOrderLinkScreen read the AppData side.
            AppData.CustomerPickingHeaders = customerOrders;
            adapter.SetItems(customerOrders, sortOrder);
            UpdateFooter();
        }

        /// <summary>
        /// The flag is set on the header in customerOrders with the matching id; an unknown id is
        /// ignored.
        /// </summary>
        private void ItemClicked(string customerOrderId, bool selected)
        {
            var customerOrder = customerOrders.Find(x => x.Id == customerOrderId);
            if (customerOrder == null)
                return;
            customerOrder.Selected = selected;
            UpdateFooter();
            ShouldLoadOrderLinkScreen();

        }

        private void ShouldLoadOrderLinkScreen()
        {
            // If any header has PickMultipleOrder false, this runs on every checkbox change,
            // selecting or deselecting alike. It passes the ids selected at that moment.
            if (!AppData.CustomerPickingHeaders.TrueForAll(x => x.PickMultipleOrder))
            {
                var intent = new Intent();
                intent.SetClass(Activity, typeof(CustomerOrderLinkingOrdersActivity));
                intent.PutExtra("Ids", customerOrders.Where(x => x.Selected).Select(x => x.Id).ToArray());
                intent.PutExtra("PickingArea", filter);
                StartActivity(intent);
            }
        }

        private void UpdateFooter()
        {
            // When multiple-order picking is not allowed, the footer's visibility is left
            // untouched.
            if (AppData.CustomerPickingHeaders.TrueForAll(x => x.PickMultipleOrder))
            {
                if (customerOrders.Any(x => x.Selected))
                {
                    totalWeight.Visibility = ViewStates.Visible;
                    boxesNeeded.Visibility = ViewStates.Visible;
                    startPicking.Visibility = ViewStates.Visible;
                    totalItems.Visibility = ViewStates.Visible;
                    totalBoxesBar.Visibility = ViewStates.Visible;
                    CalculateBoxes();
                }
                else
                {
                    totalWeight.Visibility = ViewStates.Gone;
                    boxesNeeded.Visibility = ViewStates.Gone;
                    startPicking.Visibility = ViewStates.Gone;
                    totalItems.Visibility = ViewStates.Gone;
                    totalBoxesBar.Visibility = ViewStates.Gone;
                }
            }
        }

        private void CalculateBoxes()
        {
            // Volume is summed and shown as the number of boxes needed without rounding. For
            // example, volumes 1.5 and 2 show as 3.5.
            decimal volume = 0;
            decimal weight = 0;
            int customerOrderCount = 0;
            var customerOrdersSelected = customerOrders.Where(x => x.Selected);
            foreach (CustomerOrderPickHeader order in customerOrdersSelected)
            {
                volume += order.Volume;
                weight += order.Weight;
                // Adds each selected order's NoOfLines, so the items total is a line count.
                customerOrderCount += order.NoOfLines;
            }
            boxesNeeded.Text = string.Format(GetString(Resource.String.customerOrder_boxPluralNeeded), volume.ToString());
            // "N1" gives one decimal with group separators; 1234.56 becomes "1,234.6" under an
            // English culture.
            totalWeight.Text = string.Format(GetString(Resource.String.customerOrder_totalWeight), weight.ToString("N1"));
            totalItems.Text = string.Format(GetString(Resource.String.customerOrder_totalItems), customerOrderCount.ToString());
        }

        public void OnClick(View v)
        {
            if (v.Id == Resource.Id.btnPick)
            {
                var intent = new Intent();
                intent.SetClass(Activity, typeof(CustomerOrderLinkingOrdersActivity));
                // Ids are taken from the Selected flags at the moment of the click.
                intent.PutExtra("Ids", customerOrders.Where(x => x.Selected).Select(x => x.Id).ToArray());
                intent.PutExtra("PickingArea", filter);
                StartActivity(intent);
            }
        }

        public override void OnCreateOptionsMenu(IMenu menu, MenuInflater inflater)
        {
            inflater.Inflate(Resource.Menu.sort_menu_action_bar, menu);
            base.OnCreateOptionsMenu(menu, inflater);
        }

        /// <summary>
        /// Re-sorts the current customerOrders without fetching again.
        /// </summary>
        private void SetItems(CustomerOrderSort sortOrder)
        {
            adapter.SetItems(customerOrders, sortOrder);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                case Resource.Id.menu_Sort_CustomerOrderNumber:
                    PreferenceUtils.SetInt(Activity, "CustomerOrderSortOrder", (int)CustomerOrderSort.Number);
                    sortOrder = CustomerOrderSort.Number;
                    SetItems(sortOrder);
                    return true;
                case Resource.Id.menu_Sort_CustomerOrderWeight:
                    PreferenceUtils.SetInt(Activity, "CustomerOrderSortOrder", (int)CustomerOrderSort.Weight);
                    sortOrder = CustomerOrderSort.Weight;
                    SetItems(sortOrder);
                    return true;
                default:
                    return base.OnOptionsItemSelected(item);
            }
        }

        public bool OnQueryTextChange(string newText)
        {
            // Only clearing the query runs a search, which brings back the full list. Typed text
            // filters only on submit.
            if (string.IsNullOrEmpty(newText))
            {
                Search(string.Empty);
            }

            // Returning false leaves the SearchView's default handling in place.
            return false;
        }

        public bool OnQueryTextSubmit(string query)
        {
            searchView.ClearFocus();
            Search(query);

            return false;
        }

        private async void Search(string searchString)
        {
            // Fetches from the model again rather than filtering the list already held.
            var orders = await customerOrderModel.CustomerOrderPickingHeadersGet(AppData.Terminal.Store.Id, AppData.Terminal.Id, filter);
            // The id match ignores case, and an empty string matches every order. Each hit is
            // swapped for the object with the same id in customerOrders when one exists, so
            // Selected flags carry over. An order missing from customerOrders is still shown, but
            // ItemClicked ignores it because Find returns null.
            var results = orders.Where(x => x.Id.ToLower().Contains(searchString.ToLower()))
                .Select(x => customerOrders.Find(o => o.Id == x.Id) ?? x).ToList();

            // customerOrders itself is not replaced, so the footer totals and the pick button
            // still work on the full list.
            adapter.SetItems(results, sortOrder);
        }
    }
}
