/*
 * Shows an ASN document's boxes and lines and lets the user receive them by scanning barcodes, by
 * typing into a search field, or by picking items from a search list. The document comes in
 * through the fragment arguments. LoadDocument may offer a locally stored copy; otherwise it
 * fetches the lines, and UpdateDocumentList fills the adapter. Camera scans, search text ending in
 * a newline, and picks from the item list all run through HandleBarcodeScanned or
 * HandleItemBarcodeScanned, then ProcessItemVariant, ProcessItem and ProcessItemQty, which add
 * quantity either directly through the service or through a line dialog. Fields such as
 * selectedItem, selectedBarcodeLookupResult and selectedBox keep context across a variant screen
 * round trip or a popup, and needsToSave records unsaved edits for GoBack.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Util;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.App;
using AndroidX.AppCompat.Widget;
using AndroidX.Core.Content;
using AndroidX.Core.Graphics.Drawable;
using AndroidX.RecyclerView.Widget;
using Java.Lang;
using MelriVik.Omni.Domain.DataModel.Base.Retail;
using MelriVik.Omni.Domain.DataModel.Base.Setup;
using MelriVik.Omni.Domain.DataModel.Inventory.AsnDocuments;
using MelriVik.Omni.Domain.DataModel.Inventory.Barcode;
using MelriVik.Omni.Domain.DataModel.Inventory.Documents;
using MelriVik.Omni.Domain.DataModel.Inventory.Items;
using MelriVik.Omni.Domain.DataModel.Inventory.Items.SpecialCase;
using MelriVik.Omni.Domain.Services.Inventory.AsnDocuments;
using MelriVik.Omni.GUIExtensions.Android.Dialog;
using Presentation.Activities.Base;
using Presentation.Activities.Lookup;
using Presentation.Adapters;
using Presentation.Dialogs;
using Presentation.Models;
using Presentation.Utils;
using Presentation.Utils.Utils;
using ZXing.Mobile;
using Math = System.Math;
using AlertDialog = AndroidX.AppCompat.App.AlertDialog;
using PopupMenu = AndroidX.AppCompat.Widget.PopupMenu;
using SearchView = AndroidX.AppCompat.Widget.SearchView;
using ImageView = Android.Widget.ImageView;

namespace Presentation.Activities.AsnDocumentDetail
{
    /// <summary>
    /// The search view reports query changes and submits to this fragment, the scan icon reports
    /// clicks to it, and the box popup menu reports item clicks to it.
    /// </summary>
    public class AsnDocumentDetailFragment : InventoryFragment, SearchView.IOnQueryTextListener, View.IOnClickListener, PopupMenu.IOnMenuItemClickListener
    {
        /// <summary>
        /// Marks the variant picker's result so OnActivityResult can tell it apart from other
        /// activity results.
        /// </summary>
        private const int VariantScreenRequestCode = 0;
        /// <summary>
        /// Used by LoadMoreItems both to work out the next page index and to detect the last page;
        /// for example, 100 loaded items give 100 / 50 = page 2.
        /// </summary>
        private const int SearchPageSize = 50;

        private AsnDocumentService asnDocumentService;
        private AsnDocumentModel asnDocumentModel;
        private ItemModel itemModel;

        private AsnDocumentLineDialog documentLineDialog;
        /// <summary>
        /// Invoked by OnMenuItemClick for a menu item whose id is 0, with the item's title as its
        /// argument, and cleared right after so it runs at most once.
        /// </summary>
        private Action<string> selectedMenuItemAction;

        /// <summary>
        /// Set when a box's popup opens and read and cleared when one of the box menu actions is
        /// chosen.
        /// </summary>
        private AsnDocumentBox selectedBox;
        /// <summary>
        /// Holds the item while the variant screen is open; OnActivityResult reads it and then
        /// clears it together with selectedBarcodeLookupResult.
        /// </summary>
        private InventoryItem selectedItem;
        private BarcodeLookupResult selectedBarcodeLookupResult;
        /// <summary>
        /// Accumulated search results. It is set to null whenever UpdateDocumentList redraws the
        /// document, which also stops LoadMoreItems from paging.
        /// </summary>
        private List<InventoryItem> searchItems;

        private RecyclerView documentLineRecyclerView;
        private SearchView searchView;
        private AsnDocumentDetailAdapter adapter;
        private ItemLookupAdapter itemLookupAdapter;
        private TextView lineCount;
        private TextView itemCount;
        private AsnDocument document;

        /// <summary>
        /// Set to true by every UpdateDocumentList call and by line edits, and cleared only after a
        /// successful save, so GoBack prompts until the document is stored.
        /// </summary>
        private bool needsToSave;
        /// <summary>
        /// True when the user chose the locally stored copy; OnCreateOptionsMenu uses it to pick
        /// the menu that includes a save action.
        /// </summary>
        private bool isLocal;
        /// <summary>
        /// Guards ItemSearch and LoadMoreItems so only one search request runs at a time; a query
        /// that arrives while one is running is ignored.
        /// </summary>
        private bool searchInProgress;
        /// <summary>
        /// The text of the last free-text search, reused by LoadMoreItems to fetch further pages of
        /// the same query.
        /// </summary>
        private string currentQuery;

        private ScrollListener listener;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // The models and the service are created again each time the view is created.
            asnDocumentService = new AsnDocumentService();
            asnDocumentModel = new AsnDocumentModel(Activity);
            itemModel = new ItemModel(Activity);
            HasOptionsMenu = true;
            // The arguments must carry an AsnDocumentParcelable under "Document"; the as cast
            // gives null for any other type, and reading Document from it would then fail.
            var asnDocumentParcelable = Arguments.GetParcelable("Document") as AsnDocumentParcelable;
            document = asnDocumentParcelable.Document;

            View rootView = ViewUtils.Inflate(inflater, Resource.Layout.fragment_asn_document_detail, null, true);
            documentLineRecyclerView = rootView.FindViewById<RecyclerView>(Resource.Id.asnDocumentLineRecyclerView);
            searchView = rootView.FindViewById<SearchView>(Resource.Id.asnSearchView);
            searchView.SetIconifiedByDefault(false);
            searchView.SetOnQueryTextListener(this);

            lineCount = rootView.FindViewById<TextView>(Resource.Id.asnLineCount);
            itemCount = rootView.FindViewById<TextView>(Resource.Id.asnItemCount);

            var imageView = rootView.FindViewById<ImageView>(Resource.Id.asnScanImage);
            // The scan icon is wrapped, tinted with the primary color and unwrapped, so it shows
            // the primary color.
            var scanButtonDrawable = DrawableCompat.Wrap(imageView.Drawable);
            DrawableCompat.SetTint(scanButtonDrawable, new Color(ContextCompat.GetColor(Activity, Resource.Color.primaryColor)));
            DrawableCompat.Unwrap(scanButtonDrawable);
            imageView.SetOnClickListener(this);

            documentLineRecyclerView.SetLayoutManager(new LinearLayoutManager(Activity));
            documentLineRecyclerView.HasFixedSize = true;
            documentLineRecyclerView.AddItemDecoration(new DefaultItemDecoration(Activity));

            // The scroll listener calls LoadMoreItems, and it is attached only between OnResume
            // and OnPause.
            listener = new ScrollListener(LoadMoreItems);

            // The three callbacks handle a tap on a box, a tap on a line and a tap on a box's
            // expand control.
            adapter = new AsnDocumentDetailAdapter(AsnBoxClicked, AsnLineClicked, ExpandMenuClicked);
            itemLookupAdapter = new ItemLookupAdapter(ItemLookupItemClicked);

            // The document adapter is shown by default; ItemSearch swaps in itemLookupAdapter, and
            // clearing the query swaps it back.
            documentLineRecyclerView.SetAdapter(adapter);

            // LoadDocument is async void, so the view is returned before the document lines have
            // loaded.
            LoadDocument(document.Id);

            return rootView;
        }

        public override void OnResume()
        {
            base.OnResume();
            documentLineRecyclerView.AddOnScrollListener(listener);
        }

        public override void OnPause()
        {
            documentLineRecyclerView.RemoveOnScrollListener(listener);
            base.OnPause();
        }

        public override async void OnActivityResult(int requestCode, int resultCode, Intent data)
        {
            // The picked variant is attached to the item stored in selectedItem by
            // ProcessItemVariant. Processing then continues as if the scan had carried the
            // variant. The barcode lookup result from the original scan is passed on here.
            if (requestCode == VariantScreenRequestCode && resultCode == (int) Result.Ok)
            {
                var itemVariant = data.Extras.GetString("VariantId");
                // The variant is fetched and attached before ProcessItem runs, so the line
                // matching in ProcessItem can compare variant ids.
                selectedItem.Variant = await itemModel.VariantGetById(selectedItem.Id, itemVariant);
                ProcessItem(selectedItem, selectedBarcodeLookupResult);
            }
            // Both selection fields are cleared after every result, including a cancelled one, so
            // a later result cannot reuse this item.
            selectedItem = null;
            selectedBarcodeLookupResult = null;
            base.OnActivityResult(requestCode, resultCode, data);
        }

        public override void OnCreateOptionsMenu(IMenu menu, MenuInflater inflater)
        {
            base.OnCreateOptionsMenu(menu, inflater);

            // Until a document exists no menu is inflated.
            if (document == null)
            {
                return;
            }

            // A local copy gets a menu with save, delete and send; a document loaded from the
            // server gets only send and delete.
            if (isLocal)
            {
                inflater.Inflate(Resource.Menu.save_delete_send, menu);
            }
            else
            {
                inflater.Inflate(Resource.Menu.send_delete, menu);
            }
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                case Resource.Id.action_clear:
                    var dialog = new AlertDialog.Builder(Activity);
                    dialog.SetMessage(Resource.String.confirm_clear_asn_document);
                    dialog.SetPositiveButton(Resource.String.YES, (sender, args) =>
                    {
                        // The lines are cleared and then fetched again through
                        // LoadDocumentLines(null, ...), which finishes the activity if no lines
                        // come back.
                        document.ClearDocument();
                        LoadDocumentLines(null, false);
                        needsToSave = true;
                    });
                    dialog.SetNegativeButton(Resource.String.NO, (sender, args) => { });
                    dialog.Show();
                    break;
                case Resource.Id.action_delete:
                    DeleteWithConfirmation();
                    break;
                case Resource.Id.action_save:
                    SaveDocument();
                    break;
                case Resource.Id.action_send:
                // Both send actions go through the same confirmation and send path.
                case Resource.Id.action_send_delete:
                    SendDocumentWithConfirmation();
                    break;
            }

            // The base result is returned whichever action was handled.
            return base.OnOptionsItemSelected(item);
        }

        private async void SaveDocument()
        {
            // If the save fails, needsToSave stays true, so GoBack will still ask about saving.
            var saved = await asnDocumentModel.DocumentSave(document);
            if (saved)
            {
                needsToSave = false;
            }
        }

        private async void DeleteWithConfirmation()
        {
            var dialog = new InventoryDialog(Activity);
            dialog.SetMessage(Resource.String.confirm_delete_asn_document).SetPositiveButton(Resource.String.YES).SetNegativeButton(Resource.String.NO);
            var result = await dialog.Show();

            if (result == InventoryDialog.PosDialogResult.Positive)
            {
                // The activity closes only when the delete reports success; on failure the user
                // stays on the document.
                var deleted = await asnDocumentModel.DeleteDocument(document);
                if (deleted)
                {
                    Activity.Finish();
                }
            }
        }

        private async void SendDocumentWithConfirmation()
        {
            // The confirmation text is always the posting message, whichever send action was
            // chosen.
            int confirmationMessage = 0;
            confirmationMessage = Resource.String.confirm_send_posting_asn_document;

            var dialog = new InventoryDialog(Activity);
            dialog.SetMessage(confirmationMessage).SetPositiveButton(Resource.String.YES).SetNegativeButton(Resource.String.NO);
            var result = await dialog.Show();

            if (result == InventoryDialog.PosDialogResult.Positive)
            {
                var sent = await asnDocumentModel.SendDocument(document);
                if (sent)
                {
                    Activity.Finish();
                }
            }
        }

        void AsnLineClicked(AsnDocumentLine documentLine)
        {
            // The line dialog opens in Edit mode, and its result is handled by EditDocumentLine.
            documentLineDialog = new AsnDocumentLineDialog(documentLine, document, AsnDocumentLineDialog.DocumentLineMode.Edit, EditDocumentLine, 1);

            documentLineDialog.Show(Activity);
        }

        void AsnBoxClicked(AsnDocumentBox box, View view)
        {
            // The tapped box is remembered so OnMenuItemClick knows which box the chosen action
            // applies to.
            selectedBox = box;
            var popup = new PopupMenu(Activity, view);
            popup.SetOnMenuItemClickListener(this);
            popup.Inflate(Resource.Menu.asn_document_box_menu);
            popup.Show();
        }

        void ExpandMenuClicked(string boxNumber)
        {
            // Toggling goes through UpdateDocumentList, so expanding or collapsing a box also sets
            // needsToSave and clears the search field.
            document.ToggleExpandBox(boxNumber);
            UpdateDocumentList();
        }

        /// <summary>
        /// The first call, with checkLocal true, asks whether to use a stored local copy. Yes loads
        /// that copy and marks the document local. No calls LoadDocument again with checkLocal
        /// false to load from the server. Any other dialog result loads nothing.
        /// </summary>
        private async void LoadDocument(string documentId, bool checkLocal = true)
        {
            if (checkLocal)
            {
                var localDocument = await asnDocumentModel.GetLocalDocument(documentId);
                if (localDocument != null)
                {
                    var dialog = new InventoryDialog(Activity);
                    dialog.SetMessage(Resource.String.confirm_local_asn_document).SetPositiveButton(Resource.String.YES).SetNegativeButton(Resource.String.NO);
                    var result = await dialog.Show();

                    if (result == InventoryDialog.PosDialogResult.Positive)
                    {
                        LoadDocumentLines(localDocument, false);
                        isLocal = true;
                        (Activity as InventoryActivity)?.InvalidateOptionsMenu();
                    }
                    else if (result == InventoryDialog.PosDialogResult.Negative)
                    {
                        LoadDocument(documentId, false);
                    }
                }
                else
                {
                    // With no local copy, loading falls straight through to the server path.
                    LoadDocument(documentId, false);
                }
            }
            else
            {
                // Loads lines from the server into the document that came with the arguments and
                // marks it as not local.
                LoadDocumentLines(null, true);
                isLocal = false;
                (Activity as InventoryActivity)?.InvalidateOptionsMenu();
            }
        }

        /// <summary>
        /// The document parameter hides the field, so this.document is used wherever the field is
        /// meant.
        /// </summary>
        private async void LoadDocumentLines(AsnDocument document = null, bool goBackOnFail = false)
        {
            if (document == null)
            {
                var documentLines = await asnDocumentModel.AsnDocumentLineGet(this.document.Id);
                // A null or empty line list closes the activity.
                if (documentLines == null || documentLines.Count == 0)
                {
                    Activity.Finish();
                    return;
                }
                // The fetched lines replace the lines of the document that came with the
                // arguments.
                this.document.Lines = documentLines;
            }
            else
            {
                // A local copy replaces the whole document, including its lines.
                this.document = document;
            }

            UpdateDocumentList();
        }

        public bool OnMenuItemClick(IMenuItem item)
        {
            switch (item.ItemId)
            {
                // Each box action uses selectedBox and then clears it.
                case Resource.Id.action_asn_box_received:
                    MarkBoxReceived(selectedBox.BoxNumber);
                    selectedBox = null;
                    break;
                case Resource.Id.action_asn_box_not_received:
                    MarkBoxNotReceived(selectedBox.BoxNumber);
                    selectedBox = null;
                    break;
                case Resource.Id.action_asn_confirm_qty:
                    // Confirming quantity sets Full trust on every line of the box;
                    // HandleBarcodeScanned then refuses to mark that box received when its number
                    // is scanned.
                    foreach (var line in document.Lines.Where(x => x.BoxNo == selectedBox.BoxNumber))
                    {
                        line.TrustLevel = AsnTrushLevel.Full;
                    }
                    selectedBox = null;
                    UpdateDocumentList();
                    break;
                // Items with id 0 are dispatched to the pending selectedMenuItemAction, if there
                // is one.
                case 0:
                    if (selectedMenuItemAction != null)
                    {
                        var selectedText = item.TitleFormatted.ToString();
                        selectedMenuItemAction(selectedText);
                        selectedMenuItemAction = null;
                    }
                    break;
            }

            return true;
        }

        private void MarkBoxReceived(string boxNumber)
        {
            document.MarkBoxReceived(boxNumber);
            UpdateDocumentList();
        }

        private void MarkBoxNotReceived(string boxNumber)
        {
            document.MarkBoxNoxReceived(boxNumber);
            UpdateDocumentList();
        }

        public bool OnQueryTextChange(string newText)
        {
            // Text ending in a newline is treated as a finished scan: the newline is trimmed, the
            // rest is handled as a barcode, and true is returned.
            if (newText.EndsWith("\n"))
            {
                string result = newText.TrimEnd('\n');
                HandleBarcodeScanned(result);
                return true;
            }
            // Clearing the query restores the document adapter in place of the search results.
            if (string.IsNullOrEmpty(newText))
            {
                documentLineRecyclerView.SetAdapter(adapter);
            }

            return false;
        }

        /// <summary>
        /// On submit the query is first tried as a barcode and then used as a free-text search.
        /// </summary>
        public bool OnQueryTextSubmit(string query)
        {
            searchView.ClearFocus();
            ItemSearch(query);
            return false;
        }

        private async void ItemSearch(string query)
        {
            if (!searchInProgress)
            {
                searchInProgress = true;

                var barcodeLookupResult = await itemModel.ItemGetByBarcode(query, false);

                // A known item found by barcode is processed at once; otherwise a free-text search
                // for page 0 replaces the list with the results.
                if (barcodeLookupResult?.Item != null && !(barcodeLookupResult.Item is UnknownInventoryItem))
                {
                    HandleItemBarcodeScanned(barcodeLookupResult);
                }
                else
                {
                    searchItems = await itemModel.ItemSearch(query, false, 0, true);
                    currentQuery = query;
                    itemLookupAdapter.SetItems(searchItems);
                    documentLineRecyclerView.SetAdapter(itemLookupAdapter);
                }

                searchInProgress = false;
            }
        }

        private async void LoadMoreItems()
        {
            // More results are requested only when the count is an exact multiple of the page
            // size. For example, 50 items request page 1, while 73 items mean the last page has
            // already arrived.
            if (searchItems == null || searchItems.Count % SearchPageSize != 0)
            {
                return;
            }

            if (!searchInProgress)
            {
                searchInProgress = true;

                var items = await itemModel.ItemSearch(currentQuery, false, searchItems.Count / SearchPageSize, false);
                // A page shorter than SearchPageSize, or an empty one, marks the end, and the
                // adapter stops offering to load more.
                if (items.Count == 0 || items.Count != SearchPageSize)
                {
                    itemLookupAdapter.CanLoadMoreItems = false;
                }
                searchItems.AddRange(items);
                itemLookupAdapter.SetItems(searchItems);

                searchInProgress = false;
            }
        }

        public async void OnClick(View v)
        {
            if (v.Id == Resource.Id.asnScanImage)
            {
                MobileBarcodeScanningOptions options = new MobileBarcodeScanningOptions();
                options.PossibleFormats = CameraBarcodeScannerUtils.GetSupportedBarcodeFormats();

                // The scanner is initialized with the application before an instance is created.
                MobileBarcodeScanner.Initialize(Activity.Application);

                var scanner = new MobileBarcodeScanner();
                var result = await scanner.Scan(options);
                // A cancelled scan or one with empty text is ignored.
                if (result != null && !string.IsNullOrEmpty(result.Text))
                {
                    HandleBarcodeScanned(result.Text);
                }
            }
        }

        private async void ItemLookupItemClicked(InventoryItem item)
        {
            // The barcode from the search row is kept because the item is fetched again by id. It
            // is put back only when both the fetched item and the barcode are non-null.
            var barcode = item.Barcode;
            item = await itemModel.ItemGetByItemId(item.Id);
            if (item != null && barcode != null)
            {
                item.Barcode = barcode;
            }
            if (item == null || item is UnknownInventoryItem)
            {
                return;
            }
            ProcessItemVariant(item);
        }

        private async void HandleBarcodeScanned(string resultText)
        {
            // Box numbers are recognized only while the document's trust level is None; at any
            // other level every scan is treated as an item barcode.
            if (document.TrustLevel == AsnTrushLevel.None)
            {
                // Scanned text equal to some line's BoxNo is taken as a box scan rather than an
                // item scan.
                if (document.Lines.Any(x => x.BoxNo == resultText))
                {
                    // The trust level of the scanned box's lines is checked. A Full level blocks
                    // marking the box received and shows a mismatch message instead.
                    if (document.Lines.Where(x => x.BoxNo == resultText).Any(x => x.TrustLevel == AsnTrushLevel.Full))
                    {
                        var dialog = new AsyncDialog(Activity);
                        dialog.SetMessage(Resource.String.asn_document_quantity_does_not_match);
                        dialog.SetPositiveButton(Resource.String.OK);
                        await dialog.Show();
                    }
                    else
                    {
                        MarkBoxReceived(resultText);
                    }
                }
                else
                {
                    HandleItemBarcodeScanned(resultText);
                }
            }
            else
            {
                HandleItemBarcodeScanned(resultText);
            }
        }

        private async void HandleItemBarcodeScanned(string barcode)
        {
            var barcodeLookupResult = await itemModel.ItemGetByBarcode(barcode, true);
            // The search field is cleared after the lookup, so the next scan starts with an empty
            // query.
            searchView.SetQuery(string.Empty, false);
            HandleItemBarcodeScanned(barcodeLookupResult);
        }

        public async void HandleItemBarcodeScanned(BarcodeLookupResult barcodeLookupResult)
        {
            // For a missing or unknown item the user gets error feedback: a 200 ms pause, a
            // vibration, and then the tone twice with toneGenerator.Delay between the two plays.
            if (barcodeLookupResult?.Item == null || barcodeLookupResult.Item is UnknownInventoryItem)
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
                ProcessItemVariant(barcodeLookupResult.Item, barcodeLookupResult);
            }
        }

        private void ProcessItemVariant(InventoryItem item, BarcodeLookupResult barcodeLookupResult = null)
        {
            // A line dialog that is still open is completed with its current or default value
            // before the new scan is processed, so a quick second scan does not leave it pending.
            if (documentLineDialog != null && !documentLineDialog.IsDismissed())
            {
                documentLineDialog.SelectCurrentOrDefaultValue();
                documentLineDialog = null;
            }
            selectedItem = item;
            selectedBarcodeLookupResult = barcodeLookupResult;
            // An item that has variants but no chosen variant goes to VariantActivity; processing
            // continues in OnActivityResult with the stored item and lookup result.
            if (item.HasVariants && item.Variant == null)
            {
                Intent intent = new Intent();
                intent.SetClass(Activity, typeof(VariantActivity));
                intent.PutExtra("ItemId", item.Id);
                StartActivityForResult(intent, VariantScreenRequestCode);
                return;
            }
            ProcessItem(item, barcodeLookupResult);
        }

        private void ProcessItem(InventoryItem item, BarcodeLookupResult barcodeLookupResult = null)
        {
            // DateTime.MinValue stands for no expiration date, so a scan without a GS1 date
            // matches only lines whose ExpirationDate is also MinValue.
            var expirationDate = DateTime.MinValue;
            var lotNumber = string.Empty;

            if (barcodeLookupResult is Gs1BarcodeResult gs1BarcodeResult)
            {
                if (gs1BarcodeResult.ExpirationDate.HasValue)
                {
                    expirationDate = gs1BarcodeResult.ExpirationDate.Value;
                }
                lotNumber = gs1BarcodeResult.LotNumber;
            }

            // A line matches when the item id is equal, the variant is equal whenever the scan has
            // one, the unit of measure is equal whenever the barcode names one, the lots are equal
            // or both empty, and the expiration dates are equal.
            var asnLine = document.Lines.Where(line =>
                line.Item.Id == item.Id &&
                (item.Variant == null || (line.Item.Variant != null && line.Item.Variant.Id == item.Variant.Id)) &&
                (item.Barcode == null || string.IsNullOrEmpty(item.Barcode.UnitOfMeasureId) || line.UnitOfMeasure.Id == item.GetCurrentUom().Id) &&
                ((string.IsNullOrEmpty(line.BatchLot) && string.IsNullOrEmpty(lotNumber)) || line.BatchLot == lotNumber) &&
                line.ExpirationDate == expirationDate).ToList();

            // With no matching line, a new line is added with an empty box number and addToList
            // set to true.
            if (asnLine.Count == 0)
            {
                ProcessItemQty(item, string.Empty, true, barcodeLookupResult);
            }
            else if (asnLine.Count > 1)
            {
                // When several lines match, the user picks a box from a single-choice list, with
                // the first box preselected.
                var boxNumbers = asnLine.Select(x => x.BoxNo).ToArray();
                new AlertDialog.Builder(Activity)
                    .SetSingleChoiceItems(boxNumbers, 0, (sender, args) => { })
                    .SetPositiveButton(Resource.String.OK, (sender, args) =>
                    {
                        var dialog = (AlertDialog)sender;
                        dialog.Dismiss();
                        // The checked position indexes into boxNumbers, which has the same order
                        // as the list shown.
                        var selectedIndex = dialog.ListView.CheckedItemPosition;
                        ProcessItemQty(item, boxNumbers[selectedIndex], false, barcodeLookupResult);
                    })
                    .Show();
            }
            else
            {
                ProcessItemQty(item, asnLine[0].BoxNo, false, barcodeLookupResult);
            }
        }

        void ProcessItemQty(InventoryItem item, string boxNumber, bool addToList, BarcodeLookupResult barcodeLookupResult)
        {
            // For EachScan and Normal, a mask quantity above zero is added directly, a GS1 result
            // opens the dialog with its lot and date and a quantity of 1, and any other scan opens
            // the dialog with AsnQuickScanQty as its value for Normal or 1 for EachScan.
            if (AppData.Terminal.AsnQuantityMethod == AsnQuantityMethod.EachScan || AppData.Terminal.AsnQuantityMethod == AsnQuantityMethod.Normal)
            {
                if (barcodeLookupResult is BarcodeMaskLookupResult barcodeMaskLookupResult && barcodeMaskLookupResult.Qty > 0)
                {
                    asnDocumentService.AddItemToDocument(document, item, boxNumber, barcodeMaskLookupResult.Qty);
                    UpdateDocumentList();
                }
                else if (barcodeLookupResult is Gs1BarcodeResult gs1BarcodeResult)
                {
                    documentLineDialog = new AsnDocumentLineDialog(item, boxNumber, document, AsnDocumentLineDialog.DocumentLineMode.New, addToList, AddDocumentLine, 1, gs1BarcodeResult);
                    documentLineDialog.Show(Activity);
                }
                else
                {
                    if (AppData.Terminal.AsnQuantityMethod == AsnQuantityMethod.Normal)
                    {
                        documentLineDialog = new AsnDocumentLineDialog(item, boxNumber, document, AsnDocumentLineDialog.DocumentLineMode.New, addToList, AddDocumentLine, AppData.Terminal.AsnQuickScanQty);
                    }
                    else
                    {
                        documentLineDialog = new AsnDocumentLineDialog(item, boxNumber, document, AsnDocumentLineDialog.DocumentLineMode.New, addToList, AddDocumentLine, 1);
                    }
                    documentLineDialog.Show(Activity);
                }
            }
            else
            {
                // Any other quantity method adds without a dialog: a mask quantity above zero is
                // used as is, and otherwise AsnQuickScanQty is added, with the GS1 lot and
                // expiration date when present.
                if (barcodeLookupResult is BarcodeMaskLookupResult barcodeMaskLookupResult && barcodeMaskLookupResult.Qty > 0)
                {
                    asnDocumentService.AddItemToDocument(document, item, boxNumber, barcodeMaskLookupResult.Qty);
                }
                else if (barcodeLookupResult is Gs1BarcodeResult gs1BarcodeResult)
                {
                    asnDocumentService.AddItemToDocument(document, item, boxNumber, AppData.Terminal.AsnQuickScanQty, gs1BarcodeResult.LotNumber, gs1BarcodeResult.ExpirationDate);
                }
                else
                {
                    asnDocumentService.AddItemToDocument(document, item, boxNumber, AppData.Terminal.AsnQuickScanQty);
                }
                UpdateDocumentList();
            }
        }

        /// <summary>
        /// Callback for the dialog in New mode; the GS1 lot and expiration date are passed to the
        /// service only when the scan carried them.
        /// </summary>
        void AddDocumentLine(string documentLineId, InventoryItem item, string boxNumber, bool addToList, decimal qty, Gs1BarcodeResult gs1BarcodeResult)
        {
            if (gs1BarcodeResult == null)
            {
                asnDocumentService.AddItemToDocument(document, item, boxNumber, qty);
            }
            else
            {
                asnDocumentService.AddItemToDocument(document, item, boxNumber, qty, gs1BarcodeResult.LotNumber, gs1BarcodeResult.ExpirationDate);
            }
            UpdateDocumentList();
        }

        /// <summary>
        /// Callback for the dialog in Edit mode. It changes only EnteredQty and refreshes the
        /// adapter and footer without going through UpdateDocumentList, so the search state is left
        /// alone.
        /// </summary>
        void EditDocumentLine(string documentLineId, InventoryItem item, string boxNumber, bool addToList, decimal qty, Gs1BarcodeResult gs1BarcodeResult)
        {
            var line = document.Lines.FirstOrDefault(x => x.Id == documentLineId);
            if (line != null)
            {
                line.EnteredQty = qty;
                adapter.NotifyDataSetChanged();
                UpdateFooterInformation();
                needsToSave = true;
            }
        }

        /// <summary>
        /// Resets search results and the query, puts focus back on the search field so the next
        /// scan lands there, redraws the document, and marks it as needing a save.
        /// </summary>
        void UpdateDocumentList()
        {
            searchItems = null;
            searchView.SetQuery(string.Empty, false);
            searchView.RequestFocus();
            adapter.SetItems(document);
            UpdateFooterInformation();
            needsToSave = true;
        }

        void UpdateFooterInformation()
        {
            if (document == null)
            {
                return;
            }

            // The line count shows 0 when Lines is null.
            lineCount.Text = string.Format(GetString(Resource.String.LabelAsnDocumentListLineCount), document.Lines?.Count ?? 0);

            // Both totals are rounded to two decimals before they are compared; for example, 9.999
            // and 10 both become 10.00 and count as equal, which shows green.
            var totalNumberOfItems = Math.Round(document.NumberOfItems, 2);
            var totalQty = Math.Round(document.TotalQtyWithAddedLines, 2);
            itemCount.Text = string.Format(GetString(Resource.String.LabelAsnDocumentListItemCount), totalNumberOfItems, totalQty);

            if (totalNumberOfItems == totalQty)
            {
                itemCount.SetTextColor(new Color(ContextCompat.GetColor(Activity, Resource.Color.lightGreen)));
            }
            else
            {
                itemCount.SetTextColor(new Color(ContextCompat.GetColor(Activity, Resource.Color.lightRed)));
            }
        }

        /// <summary>
        /// The caller supplies the navigation action. It runs directly when there is nothing to
        /// save. Yes saves and goes back only if the save succeeds, No goes back without saving,
        /// and Cancel stays on the document.
        /// </summary>
        public async void GoBack(Action goBack)
        {
            if (document == null || !needsToSave)
            {
                goBack();
                return;
            }

            var dialog = new InventoryDialog(Activity);
            dialog.SetMessage(Resource.String.confirm_save_asn_document).SetPositiveButton(Resource.String.YES).SetNegativeButton(Resource.String.NO).SetNeutralButton(Resource.String.CANCEL);
            var result = await dialog.Show();

            if (result == InventoryDialog.PosDialogResult.Positive)
            {
                var saved = await asnDocumentModel.DocumentSave(document);
                if (saved)
                {
                    goBack();
                }
            }
            else if (result == InventoryDialog.PosDialogResult.Negative)
            {
                goBack();
            }
        }
    }
}
