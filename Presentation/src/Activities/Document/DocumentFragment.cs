/*
 * Android fragment that shows one inventory document's lines and lets the user change their
 * quantities, then save, send, post or delete the document. OnCreateView reads the fragment
 * arguments and loads the document in one of three ways: local copy only, search, or server with
 * an optional prompt to use a saved copy. Each way ends in LoadDocumentLines, which stores the
 * document, filters its lines and fills the list. Scans, camera reads, typed queries and lookup
 * taps all run through ProcessItemVariant, ProcessItem and ProcessItemQty. These add lines
 * directly or through DocumentLineDialog, and a variant choice may first take a detour through
 * VariantActivity and OnActivityResult. The needsToSave flag records unsaved edits so GoBack can
 * offer to save, and OnResume and OnPause add and remove the scanner, scroll and broadcast hooks
 * as a pair.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.App;
using AndroidX.AppCompat.Widget;
using AndroidX.Core.Content;
using AndroidX.Core.Graphics.Drawable;
using AndroidX.RecyclerView.Widget;
using Infrastructure.BS;
using MelriVik.Omni.Domain.DataModel.Base.Retail;
using MelriVik.Omni.Domain.DataModel.Inventory.Barcode;
using MelriVik.Omni.Domain.DataModel.Inventory.Documents;
using MelriVik.Omni.Domain.DataModel.Inventory.Documents.SpecialCase;
using MelriVik.Omni.Domain.DataModel.Inventory.Items;
using MelriVik.Omni.Domain.DataModel.Inventory.Items.SpecialCase;
using MelriVik.Omni.Domain.DataModel.Inventory.Utils;
using Presentation.Activities.Base;
using Presentation.Activities.Lookup;
using Presentation.Adapters;
using Presentation.Dialogs;
using Presentation.Models;
using Presentation.Utils;
using Presentation.Utils.Utils;
using ZXing.Mobile;
using Fragment = AndroidX.Fragment.App.Fragment;
using SearchView = AndroidX.AppCompat.Widget.SearchView;
using PopupMenu = AndroidX.AppCompat.Widget.PopupMenu;
using AlertDialog = AndroidX.AppCompat.App.AlertDialog;
using static Presentation.Dialogs.DocumentLineDialog;
using Result = ZXing.Result;
using ImageView = Android.Widget.ImageView;

namespace Presentation.Activities.Document
{
    using Document = MelriVik.Omni.Domain.DataModel.Inventory.Documents.Document;

    /// <summary>
    /// The fragment is its own listener for the search box, the filter spinner, the line popup
    /// menu, the barcode button and the activity's broadcasts, so those callbacks are all methods
    /// of this class.
    /// </summary>
    public class DocumentFragment : InventoryFragment,
        SearchView.IOnQueryTextListener,
        AdapterView.IOnItemSelectedListener,
        PopupMenu.IOnMenuItemClickListener,
        View.IOnClickListener,
        IBroadcastObserver
    {
        /// <summary>
        /// Request code passed to StartActivityForResult for VariantActivity and checked again in
        /// OnActivityResult to know the result is a variant choice.
        /// </summary>
        const int VariantScreenRequestCode = 0;

        /// <summary>
        /// The most recently opened line dialog. Before a new dialog replaces it, an undismissed
        /// one is told to SelectCurrentOrDefaultValue.
        /// </summary>
        DocumentLineDialog documentLineDialog;
        /// <summary>
        /// Set when a line's overflow menu opens and read once, then cleared, in OnMenuItemClick.
        /// </summary>
        DocumentLine selectedDocumentLine;

        /// <summary>
        /// Taken from the "InputType" argument, default 0. It decides the line filtering, the
        /// footer text and whether the filter spinner is shown.
        /// </summary>
        DocumentInputType inputType;
        /// <summary>
        /// True for a document that is posted rather than sent. It hides the search box, changes
        /// the menu and changes the confirmation text.
        /// </summary>
        bool documentPost;
        string locationCode;
        bool isReceivePO;

        /// <summary>
        /// Set by every change to lines or quantities and cleared only by a successful
        /// SaveDocument. GoBack asks to save while it is true.
        /// </summary>
        bool needsToSave;
        Document document;

        DocumentLineAdapter documentLineAdapter;
        ItemLookupAdapter itemLookupAdapter;

        DocumentModel documentModel;
        ItemModel itemModel;
        /// <summary>
        /// True when the shown document came from the local store. OnCreateOptionsMenu then uses
        /// the saved-document menu.
        /// </summary>
        bool isLocal;

        /// <summary>
        /// Item, input method and barcode result kept while VariantActivity is open, so
        /// OnActivityResult can continue with them.
        /// </summary>
        InventoryItem selectedItem;
        DocumentLineInputMethod selectedInputMethod;
        BarcodeLookupResult selectedBarcodeLookupResult;

        /// <summary>
        /// Kept in the same order as filterNames. The spinner position indexes both lists, so
        /// reordering one without the other maps a label to the wrong filter.
        /// </summary>
        List<InventoryAppSettings.DocumentFilter> documentFilters;
        List<string> filterNames;

        /// <summary>
        /// Current filter. It persists across reloads and only matters when inputType is Count.
        /// </summary>
        InventoryAppSettings.DocumentFilter filter = InventoryAppSettings.DocumentFilter.All;

        /// <summary>
        /// Guard shared by ItemSearch and LoadMoreItems so only one search request runs at a time;
        /// calls made while it is set are dropped.
        /// </summary>
        bool searchInProgress;
        string currentQuery;
        ScrollListener listener;
        /// <summary>
        /// Pages of lookup results collected so far. LoadDocumentLines resets it to null, which
        /// stops LoadMoreItems from paging.
        /// </summary>
        List<InventoryItem> searchItems;
        
        RecyclerView documentLineRecyclerView;
        SearchView searchView;
        Spinner documentFilterSpinner;
        View searchViewContainer;
        View emptyView;
        TextView lineCount;
        TextView itemCount;

        public static DocumentFragment NewInstance()
        {
            return new DocumentFragment();
        }

        /// <summary>
        /// Models are created first because the loading call at the end of this method uses them.
        /// Missing arguments fall back to empty strings, false or input type 0.
        /// </summary>
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            documentModel = new DocumentModel(Activity);
            itemModel = new ItemModel(Activity);
            HasOptionsMenu = true;

            // Get passed arguments
            var documentId = Arguments.GetString("DocumentId", string.Empty);
            var documentNumber = Arguments.GetString("DocumentNumber", string.Empty);
            this.inputType = (DocumentInputType) Arguments.GetInt("InputType", 0);
            locationCode = Arguments.GetString("LocationCode", string.Empty);
            isReceivePO = Arguments.GetBoolean("IsReceivePO", false);
            var localOnly = Arguments.GetBoolean("LocalOnly", false);
            var isSearch = Arguments.GetBoolean("IsSearch", false);
            documentPost = Arguments.GetBoolean("DocumentPost", false);

            // The caption is used as the activity title only when debug settings are off.
            if (!AppData.UseDebugSettings(Activity))
            {
                Activity.Title = Arguments.GetString("Caption", string.Empty);
            }

            // Init respective views
            var view = ViewUtils.Inflate(inflater, Resource.Layout.fragment_document_list, null);

            lineCount = view.FindViewById<TextView>(Resource.Id.documentLineCount);
            itemCount = view.FindViewById<TextView>(Resource.Id.documentItemCount);

            documentLineRecyclerView = view.FindViewById<RecyclerView>(Resource.Id.documentLinesRecycler);
            emptyView = view.FindViewById(Resource.Id.emptyList);
            
            var emptyListImage = view.FindViewById<ImageView>(Resource.Id.emptyListImg);
            ImageUtils.TintImage(emptyListImage.Drawable, new Color(ContextCompat.GetColor(Activity, Resource.Color.appPrimaryColor)));

            documentLineRecyclerView.SetLayoutManager(new LinearLayoutManager(Activity));
            documentLineRecyclerView.HasFixedSize = true;
            documentLineRecyclerView.AddItemDecoration(new DefaultItemDecoration(Activity));

            searchViewContainer = view.FindViewById(Resource.Id.searchViewContainer);
            searchView = view.FindViewById<SearchView>(Resource.Id.searchView);
            searchView.SetIconifiedByDefault(false);
            searchView.SetOnQueryTextListener(this);

            documentFilters = new List<InventoryAppSettings.DocumentFilter>
            {
                InventoryAppSettings.DocumentFilter.All,
                InventoryAppSettings.DocumentFilter.InProgress,
                InventoryAppSettings.DocumentFilter.Remaining
            };

            filterNames = new List<string>
            {
                GetString(Resource.String.ListFilterAll),
                GetString(Resource.String.ListFilterInProgress),
                GetString(Resource.String.ListFilterRemaining)
            };

            documentFilterSpinner = view.FindViewById<Spinner>(Resource.Id.filterCountSpinner);
            var adapter = new ArrayAdapter(Activity, Android.Resource.Layout.SimpleSpinnerItem, filterNames);
            adapter.SetDropDownViewResource(Android.Resource.Layout.SimpleSpinnerDropDownItem);
            documentFilterSpinner.Adapter = adapter;

            // The adapter gets the input type, the inverse of documentPost and the callback that
            // opens a line's popup menu.
            documentLineAdapter = new DocumentLineAdapter(inputType, !documentPost, DocumentOverflowMenuClicked);
            itemLookupAdapter = new ItemLookupAdapter(ItemLookupItemClicked);

            // The filter spinner is shown only for Count because LoadDocumentLines applies the
            // filter only in that mode.
            documentFilterSpinner.Visibility = inputType == DocumentInputType.Count ? ViewStates.Visible : ViewStates.Gone;

            var searchButton = view.FindViewById<ImageView>(Resource.Id.documentBtnBarcode);
            // The icon is wrapped, tinted with the primary colour, then unwrapped, so the tint
            // applies through DrawableCompat on every API level.
            Drawable searchWrappedDrawable = DrawableCompat.Wrap(searchButton.Drawable);
            DrawableCompat.SetTint(searchWrappedDrawable, new Color(ContextCompat.GetColor(Activity, Resource.Color.appPrimaryColor)));
            DrawableCompat.Unwrap(searchWrappedDrawable);
            searchButton.SetOnClickListener(this);

            // Calls LoadMoreItems while scrolling. It is attached in OnResume and detached in
            // OnPause.
            listener = new ScrollListener(LoadMoreItems);
            
            // LocalOnly wins over IsSearch. If neither is set, LoadDocument checks for a saved
            // copy first.
            if (localOnly)
            {
                LoadLocalDocument(documentId);
            }
            else if (isSearch)
            {
                DocumentSearch(documentId);
            }
            else
            {
                LoadDocument(documentId, documentNumber);    
            }
            return view;
        }

        public override void OnResume()
        {
            base.OnResume();
            // Registering as an observer is what lets BroadcastReceived close the activity when
            // loading fails.
            if (Activity is InventoryActivity) (Activity as InventoryActivity)?.AddObserver(this);
            // Subscribed while resumed so hardware scans reach BarcodeScanned only while this
            // fragment is visible. OnPause undoes these steps in reverse order.
            AppData.SubscribeToScanner(BarcodeScanned);
            documentLineRecyclerView.AddOnScrollListener(listener);
        }

        public override void OnPause()
        { 
            documentLineRecyclerView.RemoveOnScrollListener(listener);
            AppData.UnsubscribeToScanner(BarcodeScanned);
            if (Activity is InventoryActivity) (Activity as InventoryActivity)?.RemoveObserver(this);
            base.OnPause();
        }

        /// <summary>
        /// Shows the locally stored document, marks it local and rebuilds the options menu so
        /// OnCreateOptionsMenu picks the saved-document menu. If the lookup returns null,
        /// LoadDocumentLines keeps whatever document was already held.
        /// </summary>
        async void LoadLocalDocument(string documentId)
        {
            LoadDocumentLines(await documentModel.GetLocalDocument(documentId));
            isLocal = true;
            (Activity as InventoryActivity)?.InvalidateOptionsMenu();
        }

        /// <summary>
        /// Looks up a document for this terminal and input type. When nothing is found it sends the
        /// finish broadcast, which BroadcastReceived turns into closing the activity.
        /// </summary>
        async void DocumentSearch(string documentId)
        {
            Document localDocument = await documentModel.DocumentSearch(documentId, AppData.Terminal.Id, inputType);

            if (localDocument == null)
            {
                BroadcastUtils.SendBroadcast(Activity, "Com.Melrivik.Omni.Pos.FinishActivity");
            }
            else
            {
                LoadDocumentLines(localDocument);
                isLocal = false;
                (Activity as InventoryActivity)?.InvalidateOptionsMenu();
            }
        }

        /// <summary>
        /// This runs in two passes. With checkLocal true it asks for a saved copy: if there is none
        /// it calls itself with checkLocal false, and if there is one the user chooses between the
        /// saved copy and a fresh load. With checkLocal false it makes the same request with an
        /// extra false argument and closes the activity if nothing usable comes back.
        /// </summary>
        async void LoadDocument(string documentId, string documentNumber, bool checkLocal = true)
        {
            if (checkLocal)
            {
                Document localDocument = await documentModel.GetDocument(documentId, documentNumber, (AppData.Terminal.Store)?.Id, AppData.Terminal.Id, inputType, locationCode, isReceivePO);

                if (localDocument == null || localDocument is UnknownDocument)
                {
                    LoadDocument(documentId, documentNumber, false);
                }
                else
                {
                    InventoryDialog inventoryDialog = new InventoryDialog(Activity);
                    inventoryDialog.SetMessage(Resource.String.LoadLocalQuestion)
                                   .SetPositiveButton(Resource.String.Yes)
                                   .SetNegativeButton(Resource.String.No);
                    InventoryDialog.PosDialogResult result = await inventoryDialog.Show();
                    // Only Yes and No are handled. Any other dialog result leaves the screen
                    // without a document.
                    switch (result)
                    {
                        case InventoryDialog.PosDialogResult.Positive:
                            LoadDocumentLines(localDocument);
                            isLocal = true;
                            (Activity as InventoryActivity)?.InvalidateOptionsMenu();
                            break;
                        case InventoryDialog.PosDialogResult.Negative:
                            LoadDocument(documentId, documentNumber, false);
                            break;
                    }
                }
            }
            else
            {
                Document newDocument = await documentModel.GetDocument(documentId, documentNumber, (AppData.Terminal.Store)?.Id, AppData.Terminal.Id, inputType, locationCode, isReceivePO, false);

                // A null or UnknownDocument means there is nothing to show, so the activity is
                // closed through the same finish broadcast.
                if (newDocument == null || newDocument is UnknownDocument)
                {
                    BroadcastUtils.SendBroadcast(Activity, "Com.Melrivik.Omni.Pos.FinishActivity");
                }
                else
                {
                    LoadDocumentLines(newDocument);
                    isLocal = false;
                    (Activity as InventoryActivity)?.InvalidateOptionsMenu();
                }
            }
        }

        /// <summary>
        /// Hardware scans of any type other than CODE128 are ignored.
        /// </summary>
        void BarcodeScanned(string code, BarcodeType type)
        {
            if (type == BarcodeType.CODE128)
            {
                HandleBarcodeScanned(code);
            }
        }

        /// <summary>
        /// A null argument keeps the current document, so callers can pass the field itself to
        /// redraw. Each call also clears the search state and switches the list back from lookup
        /// results to document lines.
        /// </summary>
        void LoadDocumentLines(Document document)
        {
            if (document != null)
            {
                this.document = document;
            }

            // The stored filter is selected before the listener is attached, and only on the first
            // load, so later reloads neither reassign the listener nor reset the spinner.
            if (documentFilterSpinner.OnItemSelectedListener == null) // Needed when items are selected programmatically
            {
                documentFilterSpinner.SetSelection(documentFilters.IndexOf(filter));
                documentFilterSpinner.OnItemSelectedListener = this;
            }

            searchItems = null;
            searchView.SetQuery(string.Empty, false);
            searchView.RequestFocus();
            documentLineRecyclerView.SetAdapter(documentLineAdapter);

            // No document or an UnknownDocument shows the empty view and hides both the list and
            // the search box.
            if (this.document == null || this.document is UnknownDocument)
            {
                documentLineRecyclerView.Visibility = ViewStates.Gone;
                searchViewContainer.Visibility = ViewStates.Gone;
                emptyView.Visibility = ViewStates.Visible;
            }
            else
            {
                documentLineRecyclerView.Visibility = ViewStates.Visible;
                emptyView.Visibility = ViewStates.Gone;

                // Post documents hide the search box, so no lines can be added to them from here.
                searchViewContainer.Visibility = documentPost ? ViewStates.Gone : ViewStates.Visible;

                List<DocumentLine> lines = null;
                UpdateFooterInformation();
                // In Count mode, All shows every line. InProgress shows lines that are partly
                // entered: with Qty 10, EnteredQty 4 is shown, while 0 or 10 is not. Remaining
                // shows lines with EnteredQty 0.
                if (inputType == DocumentInputType.Count)
                {
                    if (filter == InventoryAppSettings.DocumentFilter.All)
                    {
                        lines = document.DocumentLines;
                    }
                    else if (filter == InventoryAppSettings.DocumentFilter.InProgress)
                    {
                        lines = new List<DocumentLine>();
                        foreach (var line in document.DocumentLines)
                        {
                            if (line.EnteredQty > 0 && line.EnteredQty != line.Qty)
                            {
                                lines.Add(line);
                            }
                        }
                    }
                    else if (filter == InventoryAppSettings.DocumentFilter.Remaining)
                    {
                        lines = new List<DocumentLine>();
                        foreach (var line in document.DocumentLines)
                        {
                            if (line.EnteredQty == 0)
                            {
                                lines.Add(line);
                            }
                        }
                    }
                }
                else if (inputType == DocumentInputType.QuickScan)
                {
                    lines = new List<DocumentLine>();
                    foreach (var line in document.DocumentLines)
                    {
                        if (line.EnteredQty > 0)
                        {
                            lines.Add(line);
                        }
                    }
                }
                else if (inputType == DocumentInputType.DocumentAdd)
                {
                    lines = document.DocumentLines;
                }
                else
                {
                    lines = document.DocumentLines;
                }
                
                // The adapter gets the chosen lines together with the document's line field
                // definitions.
                documentLineAdapter.SetItems(lines, document.DocumentLineFields);
            }
        }

        /// <summary>
        /// Refreshes the counts under the list. Count mode shows the total line count and counted
        /// items against the total, both rounded to 2 decimals. For example, 12.004 against 12
        /// rounds to 12.00 and 12.00 and is shown green; any difference is shown red. Input types
        /// other than the three handled keep the previous text.
        /// </summary>
        void UpdateFooterInformation()
        {
            if (document == null)
            {
                return;
            }

            if (inputType == DocumentInputType.Count)
            {
                lineCount.Text = string.Format(GetString(Resource.String.LinesCount),
                    document.DocumentLines?.Count ?? 0);
                
                decimal numberOfEnteredItems = System.Math.Round(document.NumberOfItems, 2);
                decimal totalQty = System.Math.Round(document.TotalQtyWithAddedLines, 2);
                itemCount.Text = string.Format(GetString(Resource.String.ItemsCounted), numberOfEnteredItems, totalQty);
                if (numberOfEnteredItems == totalQty)
                {
                    itemCount.SetTextColor(new Color(ContextCompat.GetColor(Activity, Resource.Color.green_success)));
                }
                else
                {
                    itemCount.SetTextColor(new Color(ContextCompat.GetColor(Activity, Resource.Color.red_warning)));
                }
            }
            else if (inputType == DocumentInputType.QuickScan)
            {
                // QuickScan counts only lines with an entered quantity, which matches the lines it
                // lists.
                lineCount.Text = string.Format(GetString(Resource.String.LinesCount), document.DocumentLines?.Count(_ => _.EnteredQty > 0) ?? 0);
                itemCount.Text = string.Format(GetString(Resource.String.ItemsScanned), document.NumberOfItems);
            }
            else if (inputType == DocumentInputType.DocumentAdd) 
            {
                lineCount.Text = string.Format(GetString(Resource.String.LinesCount), document.DocumentLines?.Count ?? 0);
                itemCount.Text = string.Format(GetString(Resource.String.ItemsScanned), document.NumberOfItems);
            }
        }

        /// <summary>
        /// Called from the spinner; it stores the filter and rebuilds the list with it.
        /// </summary>
        void SetFilter(InventoryAppSettings.DocumentFilter filter)
        {
            this.filter = filter;
            LoadDocumentLines(document);
        }

        /// <summary>
        /// Stores the tapped line for OnMenuItemClick and shows the line popup menu with this
        /// fragment as its click listener.
        /// </summary>
        void DocumentOverflowMenuClicked(View view, DocumentLine documentLine)
        {
            selectedDocumentLine = documentLine;
            PopupMenu menu = new PopupMenu(Activity, view);
            menu.Inflate(Resource.Menu.document_line);
            menu.SetOnMenuItemClickListener(this);
            menu.Show();
        }

        public bool OnMenuItemClick(IMenuItem item)
        {
            // The field is copied to a local and cleared so each menu use reads it once. The
            // delete lambda uses the local copy, which stays valid after the field is cleared.
            DocumentLine selectedDocumentLine = this.selectedDocumentLine;
            this.selectedDocumentLine = null;
            switch (item.ItemId)
            {
                case Resource.Id.deleteLine:
                    AlertDialog.Builder builder = new AlertDialog.Builder(Activity);
                    builder.SetTitle(selectedDocumentLine.Item.Description);
                    builder.SetMessage(Resource.String.DeleteDocumentLineQuestion);
                    builder.SetNegativeButton(Resource.String.No, (sender, args) => { });
                    // A line with Qty 0 is removed from the document and the list rebuilt. Any
                    // other line stays and only has its EnteredQty reset to 0. Either way the
                    // footer is refreshed and the document marked unsaved.
                    builder.SetPositiveButton(Resource.String.Yes, (sender, args) =>
                    {
                        // Lines with qty>0 cannot be deleted
                        if (selectedDocumentLine.Qty == 0)
                        {
                            document.DocumentLines.Remove(selectedDocumentLine);
                            LoadDocumentLines(document);
                        }
                        else
                        {
                            selectedDocumentLine.EnteredQty = 0;
                            documentLineAdapter.NotifyDataSetChanged();
                        }
                        UpdateFooterInformation();
                        needsToSave = true;
                    });
                    builder.Show();
                    break;
                case Resource.Id.editLine:
                    // An edit dialog that is still open is told to SelectCurrentOrDefaultValue
                    // before the new edit dialog replaces it.
                    if (documentLineDialog != null && !documentLineDialog.IsDismissed())
                    {
                        documentLineDialog.SelectCurrentOrDefaultValue();
                    }

                    // The edit dialog opens on the line's own input method and reports back
                    // through EditDocumentLine.
                    documentLineDialog = new DocumentLineDialog(selectedDocumentLine,
                                                                document,
                                                                selectedDocumentLine.InputMethod,
                                                                DocumentLineMode.Edit,
                                                                EditDocumentLine,
                                                                1);
                    documentLineDialog.Show(Activity);
                    break;
            }
            return false;
        }

        /// <summary>
        /// Scans with the camera through ZXing, limited to the formats CameraBarcodeScannerUtils
        /// returns. A cancelled scan or empty text does nothing. Unlike hardware scans, there is no
        /// CODE128 check here.
        /// </summary>
        public async void OnClick(View v)
        {
            if (v.Id == Resource.Id.documentBtnBarcode)
            {
                var options = new MobileBarcodeScanningOptions
                {
                    PossibleFormats = CameraBarcodeScannerUtils.GetSupportedBarcodeFormats()
                };
                MobileBarcodeScanner.Initialize(Activity.Application);
                var scanner = new MobileBarcodeScanner();
                Result result = await scanner.Scan(options);
                if (result != null && !string.IsNullOrEmpty(result.Text))
                {
                    HandleBarcodeScanned(result.Text);
                }
            }
        }

        /// <summary>
        /// The barcode of the tapped search result is saved before the item is fetched again by Id
        /// and then put back, so ProcessItem can still match lines by the barcode's unit of
        /// measure. An UnknownInventoryItem stops processing.
        /// </summary>
        async  void ItemLookupItemClicked(InventoryItem item)
        {
            Barcode searchedBarcode = item.Barcode;

            // Barcode complete info is needed for further functionality
            item = await itemModel.ItemGetByItemId(item.Id);
            if (item != null && searchedBarcode != null)
            {
                item.Barcode = searchedBarcode;
            }
            if (item is UnknownInventoryItem)
            {
                return;
            }
            ProcessItemVariant(item, DocumentLineInputMethod.ListLookup);
        }

        /// <summary>
        /// Text ending in a newline is treated as a complete barcode, so "12345\n" is handed on as
        /// "12345" and the event is consumed. Clearing the box switches the list back to the
        /// document lines.
        /// </summary>
        public bool OnQueryTextChange(string newText)
        {
            if (newText.EndsWith("\n"))
            {
                string gtin = newText.TrimEnd('\n');
                HandleBarcodeScanned(gtin);
                return true;
            }

            if (string.IsNullOrEmpty(newText))
            {
                documentLineRecyclerView.SetAdapter(documentLineAdapter);
            }

            return false;
        }

        /// <summary>
        /// Submitting closes the keyboard by clearing focus and runs ItemSearch, which tries the
        /// text as a barcode first.
        /// </summary>
        public bool OnQueryTextSubmit(string query)
        {
            searchView.ClearFocus();
            ItemSearch(query);
            return false;
        }

        /// <summary>
        /// Callback given to DocumentLineDialog for new lines; its signature matches
        /// EditDocumentLine so either can be passed to the dialog. GS1 lot, serial and expiration
        /// data go to the model only when a GS1 result is present.
        /// </summary>
        async void AddDocumentLine(string documentLineId, InventoryItem item, DocumentLineInputMethod inputMethod, bool addToList, decimal qty, Gs1BarcodeResult gs1BarcodeResult)
        {
            DocumentLine documentLine = null;
            if (gs1BarcodeResult == null)
            {
                documentLine = await documentModel.DocumentAddItem(document, item, inputMethod, qty);
            }
            else
            {
                documentLine = await documentModel.DocumentAddItem(document, item, inputMethod, qty, gs1BarcodeResult.LotNumber, gs1BarcodeResult.SerialNumber, gs1BarcodeResult.ExpirationDate);
            }
            UpdateDocumentList(documentLine);
        }

        /// <summary>
        /// Callback for edit dialogs. It replaces EnteredQty with the entered value rather than
        /// adding to it, refreshes the list and footer, marks the document unsaved and moves the
        /// line to the top. An Id that matches no line does nothing.
        /// </summary>
        void EditDocumentLine(string documentLineId, InventoryItem item, DocumentLineInputMethod inputMethod, bool addToList, decimal qty, Gs1BarcodeResult gs1BarcodeResult)
        {
            DocumentLine lineToChange = document.DocumentLines.FirstOrDefault(_ => _.Id == documentLineId);
            if (lineToChange != null)
            {
                lineToChange.EnteredQty = qty;
                documentLineAdapter.NotifyDataSetChanged();
                UpdateFooterInformation();
                needsToSave = true;
                MovingDocumentLineToTopWhenScanned(lineToChange);
            }
        }

        /// <summary>
        /// Moves the line with the same Id to the front of document.DocumentLines, so [A, B, C]
        /// with C becomes [C, A, B]. The line must be in the list, because FindIndex gives -1
        /// otherwise and RemoveAt then throws. The adapter is not refreshed here.
        /// </summary>
        private void MovingDocumentLineToTopWhenScanned(DocumentLine documentLine)
        {
            var lineToChange = document.DocumentLines.FirstOrDefault(_ => _.Id == documentLine.Id);
            int newLineToTop = document.DocumentLines.FindIndex(_ => _.Id == documentLine.Id);
            document.DocumentLines.RemoveAt(newLineToTop);
            document.DocumentLines.Insert(0, lineToChange);
        }

        /// <summary>
        /// The query is first tried as a barcode. A known item is handled like a scan. Otherwise a
        /// text search fills the lookup adapter, which replaces the document lines in the list, and
        /// currentQuery is kept for LoadMoreItems.
        /// </summary>
        async void ItemSearch(string query)
        {
            if (!searchInProgress)
            {
                searchInProgress = true;
                BarcodeLookupResult barcodeLookupResult = await itemModel.ItemGetByBarcode(query);
                if (barcodeLookupResult != null && barcodeLookupResult.Item != null && !(barcodeLookupResult.Item is UnknownInventoryItem))
                {
                    HandleBarcodeScanned(barcodeLookupResult);
                }
                else
                {
                    searchItems = await itemModel.ItemSearch(query);
                    currentQuery = query;
                    itemLookupAdapter.SetItems(searchItems);
                    documentLineRecyclerView.SetAdapter(itemLookupAdapter);
                }
                searchInProgress = false;
            }
        }

        /// <summary>
        /// Pages are requested only while every page so far was full. With a PageSize of 20, 40
        /// items ask for page 2 and 35 items stop. An empty list also passes, because 0 % PageSize
        /// is 0, and asks for page 0. A short or empty page turns paging off in the adapter.
        /// </summary>
        async void LoadMoreItems()
        {
            if (searchItems == null || ((searchItems.Count % AppData.PageSize) != 0)) // Page count hardcoded in backend
            {
                return;
            }
            if (!searchInProgress)
            {
                searchInProgress = true;
                List<InventoryItem> moreItems = await itemModel.ItemSearch(currentQuery, false, searchItems.Count / AppData.PageSize, false);
                if (moreItems.Count == 0 || moreItems.Count != AppData.PageSize)
                {
                    itemLookupAdapter.CanLoadMoreItems = false;
                }
                searchItems.AddRange(moreItems);
                itemLookupAdapter.SetItems(searchItems);
                searchInProgress = false;
            }
        }
        
        void ProcessItemVariant(InventoryItem item, DocumentLineInputMethod inputMethod, BarcodeLookupResult barcodeLookupResult = null)
        {
            // An open dialog is told to SelectCurrentOrDefaultValue and forgotten before the next
            // item is handled.
            if (documentLineDialog != null && !documentLineDialog.IsDismissed())
            {
                documentLineDialog.SelectCurrentOrDefaultValue();
                documentLineDialog = null;
            }

            // The item, input method and barcode lookup result are kept in fields because the
            // variant choice comes back later through OnActivityResult.
            selectedItem = item;
            selectedInputMethod = inputMethod;
            selectedBarcodeLookupResult = barcodeLookupResult;

            // In case item has variants, but no default variant has been found, user must choose one before proceeding
            if (item.HasVariants && item.Variant == null)
            {
                var intent = new Intent();
                intent.SetClass(Activity, typeof(VariantActivity));
                intent.PutExtra("ItemId", item.Id);
                StartActivityForResult(intent, VariantScreenRequestCode);
            }
            else
            {
                ProcessItem(item, inputMethod, barcodeLookupResult);
            }
        }

        /// <summary>
        /// Continues with the stored item only when the variant screen returned Ok: the chosen
        /// variant is fetched by Id and ProcessItem resumes with the stored input method and
        /// barcode result. selectedItem is cleared on every result, so a cancelled choice drops the
        /// pending item.
        /// </summary>
        public override async void OnActivityResult(int requestCode, int resultCode, Intent data)
        {
            if (requestCode == VariantScreenRequestCode && resultCode == (int)Android.App.Result.Ok)
            {
                string variantId = data.Extras.GetString("VariantId");
                selectedItem.Variant = await itemModel.VariantGetById(selectedItem.Id, variantId); 
                ProcessItem(selectedItem, selectedInputMethod, selectedBarcodeLookupResult);
            }
            selectedItem = null;
            base.OnActivityResult(requestCode, resultCode, data);
        }

        /// <summary>
        /// Looks for a line with the same item Id. If the item has a variant, the line's variant
        /// must match too, and if the barcode has a unit of measure Id, the line's unit must equal
        /// the item's current unit. The result only sets addToList: a V2 scan against a V1 line
        /// finds no match and passes true.
        /// </summary>
        void ProcessItem(InventoryItem item, DocumentLineInputMethod inputMethod, BarcodeLookupResult barcodeLookupResult = null)
        {
            DocumentLine documentLine = document.DocumentLines.FirstOrDefault(line =>
            {
                if (line.Item.Id == item.Id)
                {
                    if (item.Variant == null || (line.Item.Variant != null && line.Item.Variant.Id == item.Variant.Id))
                    {
                        if (item.Barcode == null || string.IsNullOrEmpty(item.Barcode.UnitOfMeasureId) || line.UnitOfMeasure.Id == item.GetCurrentUom(document).Id)
                        {
                            return true;
                        }
                    }
                }
                return false;
            });
            if (documentLine == null)
            {
                ProcessItemQty(item, inputMethod, true, barcodeLookupResult);
            }
            else
            {
                ProcessItemQty(item, inputMethod, false, barcodeLookupResult);
            }
        }

        /// <summary>
        /// Prompt and QuickScanned documents open a dialog unless a mask barcode carries a
        /// quantity, which is added directly. QuickScanned dialogs start at document.QuickScanQty.
        /// A GS1 result always gets a dialog starting at 1 that carries its data. All other
        /// quantity methods add directly: a mask quantity above 0, otherwise QuickScanQty with GS1
        /// details when present.
        /// </summary>
        async void ProcessItemQty(InventoryItem item, DocumentLineInputMethod inputMethod, bool addToList, BarcodeLookupResult barcodeLookupResult)
        {
            if (document.QuantityMethod == DocumentQuantityMethod.Prompt || document.QuantityMethod == DocumentQuantityMethod.QuickScanned)
            {
                // A plain barcode, or a mask barcode whose quantity is 0, is treated the same as
                // having no barcode result, so the user is asked for the quantity.
                if ((barcodeLookupResult == null) || !(barcodeLookupResult is BarcodeMaskLookupResult || barcodeLookupResult is Gs1BarcodeResult) || 
                    (barcodeLookupResult is BarcodeMaskLookupResult maskWithoutQty && maskWithoutQty.Qty == 0))
                {
                    // If inputMethod == DocumentLineInputMethod.HHScanner, barcode is not present, but was scanned
                    if (document.QuantityMethod == DocumentQuantityMethod.QuickScanned)
                    {
                        documentLineDialog = new DocumentLineDialog(item, document, inputMethod, DocumentLineMode.New, addToList, AddDocumentLine, document.QuickScanQty);
                    }
                    else
                    {
                        documentLineDialog = new DocumentLineDialog(item, document, inputMethod, DocumentLineMode.New, addToList, AddDocumentLine);
                    }
                    documentLineDialog.Show(Activity);
                }
                else
                {
                    DocumentLine resultedLine = null;
                    if (barcodeLookupResult is BarcodeMaskLookupResult maskResult)
                    {
                        resultedLine = await documentModel.DocumentAddItem(document, item, inputMethod, maskResult.Qty);
                    }
                    else if (barcodeLookupResult is Gs1BarcodeResult gs1BarcodeResult)
                    {
                        documentLineDialog = new DocumentLineDialog(item, document, inputMethod, DocumentLineMode.New, addToList, AddDocumentLine, 1, gs1BarcodeResult);
                        documentLineDialog.Show(Activity);
                    }
                    // For the GS1 case resultedLine is still null here, so this only redraws and
                    // marks the document unsaved; the line itself arrives later through
                    // AddDocumentLine.
                    UpdateDocumentList(resultedLine);
                }
            }
            else
            {
                DocumentLine resultedLine;
                if (barcodeLookupResult is BarcodeMaskLookupResult maskWithQty && maskWithQty.Qty > 0)
                {
                    resultedLine = await documentModel.DocumentAddItem(document, item, inputMethod, maskWithQty.Qty);
                }
                else if (barcodeLookupResult is Gs1BarcodeResult gs1BarcodeResult)
                {
                    resultedLine = await documentModel.DocumentAddItem(document, item, inputMethod, document.QuickScanQty, gs1BarcodeResult.LotNumber, gs1BarcodeResult.SerialNumber, gs1BarcodeResult.ExpirationDate);
                }
                else
                {
                    resultedLine = await documentModel.DocumentAddItem(document, item, inputMethod, document.QuickScanQty);
                }
                UpdateDocumentList(resultedLine);
            }
        }

        /// <summary>
        /// Adds qty to the existing entry, so 3 entered plus 2 gives 5, and records the new input
        /// method before redrawing, moving the line to the top and marking the document unsaved.
        /// </summary>
        void ChangeLine(DocumentLine documentLine, DocumentLineInputMethod inputMethod, decimal qty)
        {
            documentLine.EnteredQty = qty + documentLine.EnteredQty;
            documentLine.InputMethod = inputMethod;
            documentLineDialog = null;
            LoadDocumentLines(document);
            MovingDocumentLineToTopWhenScanned(documentLine);
            needsToSave = true;
        }

        /// <summary>
        /// Redraws first and then moves the returned line to the front. A null line skips the move,
        /// but the document is still marked unsaved.
        /// </summary>
        void UpdateDocumentList( DocumentLine documentLine)
        {
            LoadDocumentLines(document);
            if (documentLine != null)
            {
                MovingDocumentLineToTopWhenScanned(documentLine);
            }

            needsToSave = true;
        }

        #region AdapterView members
        /// <summary>
        /// The position indexes documentFilters, which the spinner shows through the labels in
        /// filterNames.
        /// </summary>
        public void OnItemSelected(AdapterView parent, View view, int position, long id)
        {
            SetFilter(documentFilters[position]);
        }

        public void OnNothingSelected(AdapterView parent)
        {
        }
        #endregion

        /// <summary>
        /// When the document reports invalid entries, shows the blind recount message and increases
        /// the document's blind recount counter. The false result stops sending.
        /// </summary>
        bool ValidateDocumentLineEntries()
        {
            bool allLinesValid = document.ValidateDocumentLineEntries();
            if (!allLinesValid)
            {
                AlertDialog.Builder builder = new AlertDialog.Builder(Activity);
                builder.SetMessage(Resource.String.BlindRecountMessage);
                builder.SetPositiveButton(Resource.String.OK, (sender, args) => { });
                builder.Show();
                document.IncreaseBlindRecountCounter();
            }
            return allLinesValid;
        }

        #region Menu
        /// <summary>
        /// No menu items appear until a document is loaded; the loaders call InvalidateOptionsMenu
        /// to rebuild it. Local documents get the saved menu, otherwise the post or normal menu
        /// depending on documentPost.
        /// </summary>
        public override void OnCreateOptionsMenu(IMenu menu, MenuInflater inflater)
        {
            base.OnCreateOptionsMenu(menu, inflater);
            if (document == null)
            {
                return;
            }

            if (this.isLocal)
            {
                inflater.Inflate(Resource.Menu.document_saved, menu);
            }
            else
            {
                if (documentPost)
                {
                    inflater.Inflate(Resource.Menu.document_post, menu);
                }
                else
                {
                    inflater.Inflate(Resource.Menu.document, menu);
                }
            }
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                // After confirmation the whole document is cleared, the list redrawn and the
                // document marked unsaved.
                case Resource.Id.resetDocument:
                    AlertDialog.Builder builder = new AlertDialog.Builder(Activity);
                    builder.SetMessage(Resource.String.ClearDocumentCountQuestion);
                    builder.SetPositiveButton(Resource.String.Yes, (sender, args) =>
                    {
                        document.ClearDocument();
                        LoadDocumentLines(document);
                        needsToSave = true;
                    });
                    builder.SetNegativeButton(Resource.String.No, (sender, args) => { });
                    builder.Show();
                    break;
                // In the options menu deleteLine deletes the whole document, unlike the same id in
                // a line's popup menu.
                case Resource.Id.deleteLine:
                    DeleteWithConfirmation();
                    break;
                case Resource.Id.saveDocument:
                    SaveDocument();
                    break;
                case Resource.Id.postDocument:
                case Resource.Id.sendDocument:
                    SendDocumentWithConfirmation();
                    break;
            }
            return base.OnOptionsItemSelected(item);
        }

        /// <summary>
        /// Validation runs before any prompt. The question text follows documentPost, and the
        /// activity closes only if the model reports the document was sent; otherwise the user
        /// stays on the screen.
        /// </summary>
        async void SendDocumentWithConfirmation()
        {
            if (ValidateDocumentLineEntries())
            {
                int questionId = 0;
                if (documentPost)
                {
                    questionId = Resource.String.PostDocumentQuestion;
                }
                else
                {
                    questionId = Resource.String.SendDocumentQuestion;
                }
                InventoryDialog inventoryDialog = new InventoryDialog(Activity);
                inventoryDialog.SetMessage(questionId)
                               .SetPositiveButton(Resource.String.Yes)
                               .SetNegativeButton(Resource.String.No);
                InventoryDialog.PosDialogResult result = await inventoryDialog.Show();
                switch (result)
                {
                    case InventoryDialog.PosDialogResult.Positive:
                        bool sent = await documentModel.SendDocument(document, locationCode);
                        if (sent)
                        {
                            Activity.Finish();
                        }
                        break;
                    case InventoryDialog.PosDialogResult.Negative:
                        break;
                }
            }
        }

        /// <summary>
        /// After confirmation the document is deleted through the model, and the activity closes
        /// only if deletion succeeded.
        /// </summary>
        async void DeleteWithConfirmation()
        {
            InventoryDialog inventoryDialog = new InventoryDialog(Activity);
            inventoryDialog.SetMessage(Resource.String.ClearDocumentQuestion)
                           .SetPositiveButton(Resource.String.Yes)
                           .SetNegativeButton(Resource.String.No);
            InventoryDialog.PosDialogResult result = await inventoryDialog.Show();
            switch (result)
            {
                case InventoryDialog.PosDialogResult.Positive:
                    bool deleted = await documentModel.DeleteDocument(document);
                    if (deleted)
                    {
                        Activity.Finish();
                    }
                    break;
                case InventoryDialog.PosDialogResult.Negative:
                    break;
            }
        }

        /// <summary>
        /// needsToSave is cleared only when saving reports success, so a failed save still triggers
        /// the prompt in GoBack.
        /// </summary>
        async void SaveDocument() {
            bool finished = await documentModel.SaveDocument(document);
            if (finished)
            {
                needsToSave = false;
            }
        }
        #endregion

        /// <summary>
        /// Looks up the raw code with an extra true argument, clears the search text and passes the
        /// result to the overload below.
        /// </summary>
        public async void HandleBarcodeScanned(string barcode)
        {
            BarcodeLookupResult barcodeLookupResult = await itemModel.ItemGetByBarcode(barcode, true);
            searchView.SetQuery(string.Empty, false);
            HandleBarcodeScanned(barcodeLookupResult);
        }

        /// <summary>
        /// A missing or unknown item waits 200 ms, vibrates and plays the error sound twice with
        /// toneGenerator.Delay between them. Known items go on as HHScanner input, including camera
        /// scans and barcode matches from ItemSearch.
        /// </summary>
        public async void HandleBarcodeScanned(BarcodeLookupResult barcodeLookupResult)
        {
            if ((barcodeLookupResult?.Item == null || barcodeLookupResult.Item is UnknownInventoryItem))
            {
                await Task.Delay(200);
                ErrorToneGenerator toneGenerator = new ErrorToneGenerator();
                toneGenerator.Vibrate(Activity);
                await toneGenerator.PlaySoundAsync();
                await Task.Delay(toneGenerator.Delay);
                await toneGenerator.PlaySoundAsync();
            }
            else
            {
                ProcessItemVariant(barcodeLookupResult.Item, DocumentLineInputMethod.HHScanner, barcodeLookupResult);
            }
        }

        /// <summary>
        /// The caller's goBack action runs right away unless a real document has unsaved changes.
        /// Then Yes saves and leaves only if saving succeeds, No leaves without saving, and Cancel
        /// stays.
        /// </summary>
        public async void GoBack(Action goBack)
        {
            if (document != null && !(document is UnknownDocument) && needsToSave)
            {
                InventoryDialog inventoryDialog = new InventoryDialog(Activity);
                inventoryDialog.SetMessage(Resource.String.SaveBeforeExitQuestion)
                         .SetPositiveButton(Resource.String.Yes)
                         .SetNegativeButton(Resource.String.No)
                         .SetNeutralButton(Resource.String.Cancel);
                InventoryDialog.PosDialogResult result = await inventoryDialog.Show();
                if (result == InventoryDialog.PosDialogResult.Positive)
                {
                    bool finished = await documentModel.SaveDocument(document);
                    if (finished)
                    {
                        goBack();
                    }
                }
                else if (result == InventoryDialog.PosDialogResult.Negative)
                {
                    goBack();
                }
            }
            else
            {
                goBack();
            }
        }

        /// <summary>
        /// Closes the activity for the finish action that LoadDocument and DocumentSearch send when
        /// no document can be shown.
        /// </summary>
        public void BroadcastReceived(Intent intent)
        {
            if (intent.Action == "Com.Melrivik.Omni.Pos.FinishActivity")
            {
                Activity.Finish();
            }
        }
    }
}
