/*
 * Lets the user build a list of at most two inventory items, then opens SelectDocumentActivity
 * with those items and the document settings received as arguments. Items arrive by text search
 * with paged loading, by typed barcodes ending in a linefeed, by the hardware scanner or by the
 * camera scanner, and every barcode route ends in HandleBarcodeScanned. One RecyclerView switches
 * between the search results adapter and the chosen-items adapter. Items with variants but no
 * chosen variant detour through VariantActivity, and selectedItem carries the item across that
 * round trip to OnActivityResult.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Android.Content;
using Android.Graphics;
using Android.OS;
using AndroidX.AppCompat.Widget;
using AndroidX.Core.Content;
using AndroidX.RecyclerView.Widget;
using Android.Views;
using AndroidX.Core.Graphics.Drawable;
using AndroidX.Fragment.App;
using Presentation.Utils.Utils;
using ZXing.Mobile;
using Presentation.Activities.Base;
using Presentation.Activities.Lookup; 
using Presentation.Activities.SelectDocument;
using Presentation.Adapters;
using Presentation.Models;
using Presentation.Utils;
using Infrastructure.BS;
using MelriVik.Omni.Domain.DataModel.Inventory.Barcode;
using MelriVik.Omni.Domain.DataModel.Inventory.Documents;
using MelriVik.Omni.Domain.DataModel.Inventory.Items;
using MelriVik.Omni.Domain.DataModel.Inventory.Items.SpecialCase;
using MelriVik.Omni.Domain.DataModel.Base.Retail;
using Android.Widget;
using SearchView = AndroidX.AppCompat.Widget.SearchView;
using ImageView = Android.Widget.ImageView;

namespace Presentation.Activities.ItemDocument
{
    public class ItemDocumentFragment : InventoryFragment, SearchView.IOnQueryTextListener, View.IOnClickListener
    {
        /// <summary>
        /// Request code matched in OnActivityResult to recognise the variant picker's reply.
        /// </summary>
        private const int VariantScreenRequestCode = 0;

        ItemModel itemModel;
        InventoryItem selectedItem;
        /// <summary>
        /// Set while a search or page load is awaiting; any further search or page load started
        /// meanwhile is dropped, not queued.
        /// </summary>
        bool searchInProgress;
        /// <summary>
        /// Query of the last completed search, reused by LoadMoreItems to fetch further pages.
        /// </summary>
        string currentQuery;
        ScrollListener listener;
        /// <summary>
        /// Search results shown so far, with all loaded pages appended; null when no search is
        /// active.
        /// </summary>
        List<InventoryItem> searchItems;
        /// <summary>
        /// Items chosen for the document, in selection order; AddToItemDocument caps the list at
        /// two.
        /// </summary>
        List<InventoryItem> itemDocumentItems = new List<InventoryItem>();
        ItemLookupAdapter itemLookupAdapter;
        ItemAdapter itemAdapter;
        RecyclerView itemListRecyclerView;
        SearchView searchView;

        /// <summary>
        /// Document settings read from Arguments and passed on unchanged to SelectDocumentActivity.
        /// </summary>
        DocumentInputType inputType;
        bool isReceivePO;
        private DocumentValueType valueType;
        string value;
        DocumentProcessType documentProcessType;
        string locationCode;

        public static ItemDocumentFragment NewInstance()
        {
            return new ItemDocumentFragment();
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            HasOptionsMenu = true;
            itemModel = new ItemModel(Activity);
            // Arguments come from the hosting activity's intent extras; a missing int reads as 0
            // and a missing string as empty.
            valueType = (DocumentValueType)Arguments.GetInt("ValueType");
            value = Arguments.GetString("Value","");
            documentProcessType = (DocumentProcessType)Arguments.GetInt("DocumentProcessType");
            locationCode = Arguments.GetString("LocationCode","");
            inputType = (DocumentInputType)Arguments.GetInt("InputType");
            isReceivePO = Arguments.GetBoolean("IsReceivePO");

            // With debug settings on, the activity keeps its default title.
            if (!AppData.UseDebugSettings(Activity))
            {
                Activity.Title = Arguments.GetString("Caption", string.Empty);
            }

            var view = ViewUtils.Inflate(inflater, Resource.Layout.ItemDocumentFragment, null);

            itemListRecyclerView = view.FindViewById<RecyclerView>(Resource.Id.itemLookupRecyclerView);
            itemListRecyclerView.SetLayoutManager(new LinearLayoutManager(Activity));
            itemListRecyclerView.HasFixedSize = true;
            itemListRecyclerView.AddItemDecoration(new DefaultItemDecoration(Activity));

            searchView = view.FindViewById<SearchView>(Resource.Id.documentSearchView);
            searchView.SetIconifiedByDefault(false);
            searchView.SetOnQueryTextListener(this);
					
            itemLookupAdapter = new ItemLookupAdapter(ItemLookupItemClicked);
            itemAdapter = new ItemAdapter(ItemDocumentItemClicked);

            var button = view.FindViewById<Button>(Resource.Id.DoneBtn);
            button.SetOnClickListener(this);

            itemListRecyclerView.SetAdapter(itemAdapter);

            var image = view.FindViewById<ImageView>(Resource.Id.cameraIcon);
            var drawable = DrawableCompat.Wrap(image.Drawable);
            DrawableCompat.SetTint(drawable, new Android.Graphics.Color(ContextCompat.GetColor(Activity, Resource.Color.application_accent)));
            DrawableCompat.Unwrap(drawable);
            image.SetOnClickListener(this);

            // The scroll listener is created here but is attached only between OnResume and
            // OnPause.
            listener = new ScrollListener(LoadMoreItems);

            ShowItemDocument();

            return view;
        }
        public override void OnResume()
        {
            base.OnResume();
            // Scanner and scroll callbacks are attached only while the fragment is resumed;
            // OnPause removes both in reverse order.
            AppData.SubscribeToScanner(BarcodeScanned);
            itemListRecyclerView.AddOnScrollListener(listener);
        }
        public override void OnPause()
        {
            itemListRecyclerView.RemoveOnScrollListener(listener);
            AppData.UnsubscribeToScanner(BarcodeScanned);
            base.OnPause();
        }
        void BarcodeScanned(string code, BarcodeType type)
        {
            // Only hardware scanner input (reported as CODE128) is handled here.
            if (type == BarcodeType.CODE128)
            {
                HandleBarcodeScanned(code);
            }
        }

        void ShowItemDocument()
        {
            // Points the shared RecyclerView back at the chosen items and forgets any pending
            // selection.
            itemAdapter.SetItems(itemDocumentItems);
            itemListRecyclerView.SetAdapter(itemAdapter);
            selectedItem = null;
        }

        async void ItemLookupItemClicked(InventoryItem item)
        {
            // The clicked search row's item is reloaded by Id, and that result is what gets
            // selected; a null result ignores the click.
            item = await itemModel.ItemGetByItemId(item.Id);
            if (item == null)
            {
                return;
            }
            ItemSelected(item);
        }
        void ItemDocumentItemClicked(InventoryItem item)
        {
        }

        void ItemSelected(InventoryItem item)
        {
            // Stored first because the variant branch returns before adding, and OnActivityResult
            // completes the add using this field.
            selectedItem = item;
            // Variants??
            if (item.HasVariants && item.Variant == null)
            {
                var intent = new Intent();
                intent.SetClass(Activity, typeof(VariantActivity));
                intent.PutExtra("ItemId", item.Id);
                StartActivityForResult(intent, VariantScreenRequestCode);
                return;
            }
            AddToItemDocument(item);
        }

        /// <summary>
        /// Handles the reply from VariantActivity: its VariantId extra is resolved to a variant,
        /// attached to the item saved in selectedItem, and the item is then added. Cancelled or
        /// other results add nothing.
        /// </summary>
        public override async void OnActivityResult(int requestCode, int resultCode, Intent data)
        {
            if (requestCode == VariantScreenRequestCode && resultCode == (int)Android.App.Result.Ok)
            {
                var variantId = data.Extras.GetString("VariantId");
                selectedItem.Variant = await itemModel.VariantGetById(selectedItem.Id, variantId);
                AddToItemDocument(selectedItem);
            }
            base.OnActivityResult(requestCode, resultCode, data);
        }

        void AddToItemDocument(InventoryItem item)
        {
            // At most two items are kept; a third selection is not added, but the list is still
            // redrawn.
            if (itemDocumentItems.Count < 2)
            {
                itemDocumentItems.Add(item);
            }
            ShowItemDocument();
        }

        /// <summary>
        /// Resets the search state and refocuses the search box so the next query or scan can be
        /// entered.
        /// </summary>
        public void ClearSearch()
        {
            searchItems = null;
            searchView.SetQuery(string.Empty, false);
            searchView.RequestFocus();
            selectedItem = null;
        }

        public bool OnQueryTextChange(string newText)
        {
            // Clearing the box returns the view to the chosen-items list.
            if (String.IsNullOrEmpty(newText))
            {
                ShowItemDocument();
            }

            // Check if enter is pressed which is the last char received in newText...if it is then we're doing search
            if (newText.EndsWith("\n"))
            {
                // Remove trailing linefeed
                var scannedBarcode = newText.TrimEnd('\n');
                // The text is treated as a barcode, not a search query, so "12345\n" looks up
                // barcode "12345". Returning true consumes the change.
                HandleBarcodeScanned(scannedBarcode);
                return true;
            }
            return false;
        }

        public bool OnQueryTextSubmit(string query)
        {
            // Clears focus from the box before searching; returning false leaves the SearchView's
            // default submit handling in place.
            searchView.ClearFocus();
            ItemSearch(query);
            return false;
        }

        async void ItemSearch(string query)
        {
            if (!searchInProgress)
            {
                searchInProgress = true;
                // The first page (index 0) replaces any earlier results, and the RecyclerView
                // switches to the results adapter.
                searchItems = await itemModel.ItemSearch(query, true, 0, true);
                currentQuery = query;
                itemLookupAdapter.SetItems(searchItems);
                itemListRecyclerView.SetAdapter(itemLookupAdapter);
                searchInProgress = false;
            }
        }

        async void LoadMoreItems()
        {
            // If the result count is not a whole multiple of the page size, the last page was
            // short and no more results exist. With a page size of 20, 40 items loads page 40 / 20
            // = 2, while 45 items stops here.
            if (searchItems == null || searchItems.Count % AppData.PageSize != 0)
            {
                return;
            }
            if (!searchInProgress)
            {
                searchInProgress = true;
                var moreSearchItems = await itemModel.ItemSearch(currentQuery, false, searchItems.Count / AppData.PageSize, false);
                // A short or empty page marks the end, so the adapter stops offering further
                // loads.
                if (moreSearchItems.Count == 0 || moreSearchItems.Count != AppData.PageSize)
                {
                    itemLookupAdapter.CanLoadMoreItems = false;
                }
                searchItems.AddRange(moreSearchItems);
                itemLookupAdapter.SetItems(searchItems);
                searchInProgress = false;
            }
        }

        public async void OnClick(View v)
        {
            switch (v.Id)
            {
                case (Resource.Id.DoneBtn):
                    // Needs at least one chosen item; with an empty list the button does nothing.
                    if(itemDocumentItems.Count == 0)
                    {
                        return;
                    }
                    var intent = new Intent();
                    intent.SetClass(Activity, typeof(SelectDocumentActivity));
                    intent.PutExtra("LocationCode", locationCode);
                    intent.PutExtra("ValueType", (int)valueType);
                    intent.PutExtra("Value", value);
                    intent.PutExtra("DocumentProcessType", (int)documentProcessType);
                    intent.PutExtra("InputType", (int)inputType);
                    intent.PutExtra("IsReceivePO", isReceivePO);
                    // The caption joins the item descriptions, so "Milk" and "Bread" give "Milk +
                    // Bread". The second item and its variant go in the ItemId2 and VariantId2
                    // extras.
                    var caption = itemDocumentItems[0].Description;

                    intent.PutExtra("ItemId", itemDocumentItems[0].Id);
                    if (itemDocumentItems[0].Variant != null)
                        intent.PutExtra("VariantId", itemDocumentItems[0].Variant.Id);

                    if(itemDocumentItems.Count > 1)
                    {
                        caption += " + " + itemDocumentItems[1].Description;
                        intent.PutExtra("ItemId2", itemDocumentItems[1].Id);
                        if (itemDocumentItems[1].Variant != null)
                            intent.PutExtra("VariantId2", itemDocumentItems[1].Variant.Id);
                    }

                    intent.PutExtra("Caption", caption);

                    StartActivity(intent);
                    break;
                case Resource.Id.cameraIcon:
                        // Camera scanning uses the formats supported by the app's barcode utility,
                        // and the scanner library is initialised with the application before a
                        // scanner is created.
                        MobileBarcodeScanningOptions options = new MobileBarcodeScanningOptions
                        {
                            PossibleFormats = CameraBarcodeScannerUtils.GetSupportedBarcodeFormats()
                        };
                        ZXing.Mobile.MobileBarcodeScanner.Initialize(Activity.Application);
                        var scanner = new ZXing.Mobile.MobileBarcodeScanner();

                    var result = await scanner.Scan(options);
                    
                    // A null result or one with empty text adds nothing.
                    if (result != null && !string.IsNullOrEmpty(result.Text))
                        {
                            HandleBarcodeScanned(result.Text);
                        }
                        break;
            }
        }

        /// <summary>
        /// Looks up the barcode and clears the search box in either case. A found item goes through
        /// ItemSelected. No item, or an UnknownInventoryItem, triggers vibration and two error
        /// tones separated by the tone generator's Delay, after a 200 ms pause.
        /// </summary>
        public async void HandleBarcodeScanned(string barcode)
        {
            var result = await itemModel.ItemGetByBarcode(barcode, true);
            ClearSearch();
            if (result?.Item == null || result?.Item is UnknownInventoryItem)
            {
                await Task.Delay(200);
                var toneGenerator = new ErrorToneGenerator();
                toneGenerator.Vibrate(Activity);
                await toneGenerator.PlaySoundAsync();
                await Task.Delay(toneGenerator.Delay);
                await toneGenerator.PlaySoundAsync();
            }
            else
            {
                ItemSelected(result.Item);
            }
        }
    }
}
