/*
 * Lets the user find an inventory item by text search, list tap, camera scan or hardware scanner,
 * and opens the shared detail screen for it. Each search first tries the query as a barcode and
 * jumps straight to the detail screen on a known item; otherwise the first page of results fills
 * the list, and a scroll listener, attached only while the fragment is resumed, appends further
 * pages. A tapped item without a variant is reloaded by id, and if it has variants the variant
 * screen is opened for a result before the detail screen.
 */
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.Widget;
using AndroidX.Core.Content;
using AndroidX.Core.Graphics.Drawable;
using AndroidX.Fragment.App;
using AndroidX.RecyclerView.Widget;
using Infrastructure.BS;
using Presentation.Activities.LookupDetailScreen;
using Presentation.Adapters;
using Presentation.Models;
using Presentation.Utils;
using Presentation.Utils.Utils;
using ZXing.Mobile;
using MelriVik.Omni.Domain.DataModel.Base.Retail;
using MelriVik.Omni.Domain.DataModel.Inventory.Items;
using MelriVik.Omni.Domain.DataModel.Inventory.Barcode;
using MelriVik.Omni.Domain.DataModel.Inventory.Items.SpecialCase;
using ImageView = Android.Widget.ImageView;

namespace Presentation.Activities.Lookup
{
    public class ItemLookupFragment : AndroidX.Fragment.App.Fragment, SearchView.IOnQueryTextListener, View.IOnClickListener
    {
        /// <summary>
        /// Request code for the variant screen; OnActivityResult acts only on results carrying it.
        /// </summary>
        private const int VariantScreenRequestCode = 0;

        private List<InventoryItem> items;
        private ItemLookupAdapter adapter;
        private ItemModel itemModel;
        /// <summary>
        /// Holds the tapped item between ItemClicked, the variant screen's result and DisplayItem,
        /// which clears it once its values are in the intent.
        /// </summary>
        private InventoryItem selectedItem;
        private bool searchInProgress;
        /// <summary>
        /// Query behind the current list, reused by LoadMoreItems so following pages match the
        /// first.
        /// </summary>
        private string currentQuery = string.Empty;
        private ScrollListener listener;

        private RecyclerView itemLookupRecyclerView;
        private SearchView searchView;
        private View emptyView;

        private string locationCode;
        string cardView;

        public static ItemLookupFragment NewInstance()
        {
            return new ItemLookupFragment();
        }


        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            itemModel = new ItemModel(Activity);
            // Location and card view arguments are not used here beyond being forwarded to the
            // detail screen.
            locationCode = Arguments.GetString("LocationCode");
            cardView = Arguments.GetString("CardView");

            if (!AppData.UseDebugSettings(Activity))
            {
                Activity.Title = Arguments.GetString("Caption", string.Empty);
            }

            View layout = ViewUtils.Inflate(inflater, Resource.Layout.ItemLookupScreen, null, true);
            itemLookupRecyclerView = layout.FindViewById<RecyclerView>(Resource.Id.itemLookupRecyclerView);
            emptyView = layout.FindViewById(Resource.Id.emptyView);

            var emptyImage = layout.FindViewById<ImageView>(Resource.Id.emptyView_Image);
            ImageUtils.TintImage(emptyImage.Drawable, new Color(ContextCompat.GetColor(Activity, Resource.Color.tileBlue)));

            layout.FindViewById<TextView>(Resource.Id.EmptyView_Text).Text = GetString(Resource.String.Lbl_Item_none);

            itemLookupRecyclerView.SetLayoutManager(new LinearLayoutManager(Activity));
            itemLookupRecyclerView.HasFixedSize = true;
            itemLookupRecyclerView.AddItemDecoration(new DefaultItemDecoration(Activity));
            searchView = layout.FindViewById<SearchView>(Resource.Id.itemLookupSearchView);
            searchView.SetIconifiedByDefault(false);
            searchView.SetOnQueryTextListener(this);

            adapter = new ItemLookupAdapter(ItemClicked);
            itemLookupRecyclerView.SetAdapter(adapter);

            var barcodeButton = layout.FindViewById<ImageView>(Resource.Id.ivBarcode);
            // Gives the barcode button the same tint as the empty-state image.
            Drawable drawable = DrawableCompat.Wrap(barcodeButton.Drawable);
            DrawableCompat.SetTint(drawable, new Color(ContextCompat.GetColor(Activity, Resource.Color.tileBlue)));
            DrawableCompat.Unwrap(drawable);
            barcodeButton.SetOnClickListener(this);

            listener = new ScrollListener(LoadMoreItems);
            // Initial load with an empty query and no progress dialog; it still passes through the
            // barcode check in Search.
            Search(string.Empty, false);
            return layout;
        }

        public override void OnResume()
        {
            base.OnResume();
            // Hardware scans reach this fragment only between OnResume and OnPause, while it is
            // subscribed.
            AppData.SubscribeToScanner(BarcodeScannerOnBarcodeScanned);
            itemLookupRecyclerView.AddOnScrollListener(listener);
        }

        public override void OnPause()
        {
            itemLookupRecyclerView.RemoveOnScrollListener(listener);
            AppData.UnsubscribeToScanner(BarcodeScannerOnBarcodeScanned);
            base.OnPause();
        }

        private void BarcodeScannerOnBarcodeScanned(string code, BarcodeType type)
        {
            // Only hardware scanner input (reported as CODE128) is handled here.
            if (type == BarcodeType.CODE128)
            {
                HandleBarcodeScanned(code);
            }
        }

        private async void ItemClicked(InventoryItem item)
        {
            // A list entry without a variant is fetched again by id, and the fetched item decides
            // whether variants exist; an entry that already carries a variant is used as it is.
            if (item.Variant == null)
            {
                selectedItem = await itemModel.ItemGetByItemId(item.Id);
            }
            else
            {
                selectedItem = item;
            }

            // Example: an entry with no variant whose fetched item has variants opens the variant
            // screen, and the detail screen follows from OnActivityResult once a variant is
            // chosen; any other case shows details at once.
            if (item.Variant == null && selectedItem.HasVariants)
            {
                var intent = new Intent();
                intent.SetClass(Activity, typeof(VariantActivity));
                intent.PutExtra("ItemId", selectedItem.Id);
                StartActivityForResult(intent, VariantScreenRequestCode);
            }
            else
            {
                DisplayItem();
            }
        }

        public async void OnClick(View v)
        {
            switch (v.Id)
            {
                case Resource.Id.ivBarcode:
                    var options = new MobileBarcodeScanningOptions
                    {
                        PossibleFormats = CameraBarcodeScannerUtils.GetSupportedBarcodeFormats()
                    };

                    MobileBarcodeScanner.Initialize(Activity.Application);
                    var result = await new MobileBarcodeScanner().Scan(options);

                    // A null result or empty text leaves the screen unchanged.
                    if (result != null
                        && !string.IsNullOrEmpty(result.Text))
                    {
                        HandleBarcodeScanned(result.Text);
                    }

                    break;
            }
        }

        private void DisplayItem()
        {
            var intent = new Intent();
            intent.SetClass(Activity, typeof(LookupDetailActivity));
            intent.PutExtra("LookupType", 0);
            intent.PutExtra("EntityId", selectedItem.Id);
            intent.PutExtra("CardView", cardView);
            intent.PutExtra("LocationCode", locationCode);
            // The detail screen always receives a VariantId extra, an empty string when the item
            // has none.
            string variantId = string.Empty;
            if (selectedItem.Variant != null)
            {
                variantId = selectedItem.Variant.Id;
            }
            intent.PutExtra("VariantId", variantId);
            intent.PutExtra("Caption", selectedItem.Description);
            // Cleared here, so the next tap or variant result must set it again.
            selectedItem = null;

            StartActivity(intent);
        }

        private void HandleBarcodeScanned(string barcode)
        {
            // Empties the search box before opening details for the code; the detail screen is
            // given the barcode instead of an entity id and shows it as its caption.
            searchView.SetQuery(string.Empty, false);

            var intent = new Intent();
            intent.SetClass(Activity, typeof(LookupDetailActivity));
            intent.PutExtra("LookupType", 0);
            intent.PutExtra("CardView", cardView);
            intent.PutExtra("LocationCode", locationCode);
            intent.PutExtra("Barcode", barcode);
            intent.PutExtra("Caption", barcode);
            StartActivity(intent);
        }

        public bool OnQueryTextChange(string newText)
        {
            if (string.IsNullOrEmpty(newText))
            {
                Search(string.Empty, false);
            }
            else if (newText.EndsWith("\n"))
            {
                var barcode = newText.TrimEnd('\n');

                HandleBarcodeScanned(barcode);
                return true;
            }

            return false;
        }

        public bool OnQueryTextSubmit(string query)
        {
            searchView.ClearFocus();
            // Submitted searches show a progress dialog, unlike the initial load and the reload
            // after clearing the box.
            Search(query, true);

            return false;
        }

        private async void Search(string query, bool showProgressDialog)
        {
            // Requests made while a search is awaiting are dropped; the same flag also blocks
            // LoadMoreItems meanwhile.
            if (!searchInProgress)
            {
                searchInProgress = true;

                var barcodeResult = await itemModel.ItemGetByBarcode(query, false);
                // A query that resolves as a barcode to a real item, not null and not an
                // UnknownInventoryItem, opens that item's details and leaves the list and
                // currentQuery unchanged.
                if (barcodeResult?.Item != null && !(barcodeResult.Item is UnknownInventoryItem))
                {
                    HandleBarcodeScanned(query);
                }
                else
                {
                    // Otherwise page 0 of the text search is loaded and replaces the list.
                    var itemList = await itemModel.ItemSearch(query, false, 0, showProgressDialog);
                    if (itemList == null
                        || itemList.Count == 0)
                    {
                        itemLookupRecyclerView.Visibility = ViewStates.Gone;
                        emptyView.Visibility = ViewStates.Visible;
                    }
                    else
                    {
                        itemLookupRecyclerView.Visibility = ViewStates.Visible;
                        emptyView.Visibility = ViewStates.Gone;
                    }
                    items = itemList;
                    currentQuery = query;
                    adapter.SetItems(items);
                }
                searchInProgress = false;
            }
        }

        private async void LoadMoreItems()
        {
            // A list that is not a whole number of pages ended with a short page, so nothing more
            // is fetched; with a page size of 20, 35 items stop here while 40 go on.
            if (items.Count % AppData.PageSize != 0)
            {
                return;
            }

            if (!searchInProgress)
            {
                searchInProgress = true;

                // The next page index is the count of full pages already held: 40 items with a
                // page size of 20 request page 2.
                var moreItems = await itemModel.ItemSearch(currentQuery, false, items.Count / AppData.PageSize, false);
                // An empty or short page marks the end, so the adapter is told no more items can
                // be loaded.
                if (moreItems.Count == 0 || moreItems.Count != AppData.PageSize)
                {
                    adapter.CanLoadMoreItems = false;
                }

                // Pages are appended to the same list and the whole list is handed back to the
                // adapter.
                items.AddRange(moreItems);
                adapter.SetItems(items);
                searchInProgress = false;
            }
        }

        public override async void OnActivityResult(int requestCode, int resultCode, Intent data)
        {
            // Only an OK result from the variant screen continues; its VariantId is looked up for
            // the item in selectedItem, attached to it and shown through DisplayItem.
            if (requestCode == VariantScreenRequestCode && resultCode == (int)Result.Ok)
            {
                var variantId = data.Extras.GetString("VariantId");
                var clonedItem = selectedItem;
                VariantRegistration variant = await itemModel.VariantGetById(selectedItem.Id, variantId);
                clonedItem.Variant = variant;
                DisplayItem();
            }

            // The base handler runs for every result, whether handled here or not.
            base.OnActivityResult(requestCode, resultCode, data);
        }

    }
}
