/*
 * Shows the lines of one inventory journal (a mask), limited to one area, and lets the user add
 * lines by hardware scan, camera scan, a barcode typed into the search box ending in a newline, or
 * a text search. LoadMask fetches the mask and ShowMask binds the area's lines and counters. A
 * lookup result goes from HandleBarcodeScanned to ItemSelected, and through the variant picker and
 * OnActivityResult when needed. It then reaches ShowJournalLineDialog or a direct
 * AddItemToWorksheet, and ClearSearch calls ShowMask again. The fields selectedItem,
 * selectedBarcodeLookupResult and selectedJournalLine carry state across dialogs and child
 * activities. The list swaps between the journal adapter and the search-result adapter.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using AndroidX.AppCompat.App;
using AndroidX.Core.Content;
using AndroidX.Core.Graphics.Drawable;
using AndroidX.RecyclerView.Widget;
using Android.Views;
using Android.Widget;
using Infrastructure.BS;
using MelriVik.Omni.Domain.DataModel.Base;
using MelriVik.Omni.Domain.DataModel.Base.Retail;
using MelriVik.Omni.Domain.DataModel.Inventory.Barcode;
using MelriVik.Omni.Domain.DataModel.Inventory.Items;
using MelriVik.Omni.Domain.DataModel.Inventory.Items.SpecialCase;
using MelriVik.Omni.Domain.DataModel.Inventory.Masks;
using MelriVik.Omni.Domain.DataModel.Inventory.Masks.SpecialCase;
using Presentation.Activities.Base;
using Presentation.Activities.Picture;
using Presentation.Activities.Lookup;
using Presentation.Adapters;
using Presentation.Dialogs;
using Presentation.Models;
using Presentation.Utils;
using Presentation.Utils.Utils;
using ZXing.Mobile;
using SearchView = AndroidX.AppCompat.Widget.SearchView;
using PopupMenu = AndroidX.AppCompat.Widget.PopupMenu;
using AlertDialog = AndroidX.AppCompat.App.AlertDialog;
using ImageView = Android.Widget.ImageView;

namespace Presentation.Activities.Journal
{
    /// <summary>
    /// Implements the query, popup-menu, click and broadcast callbacks itself, so the fragment
    /// registers this as the listener for each.
    /// </summary>
    public class JournalFragment : InventoryFragment, SearchView.IOnQueryTextListener, PopupMenu.IOnMenuItemClickListener, View.IOnClickListener, IBroadcastObserver
    {

        /// <summary>
        /// Both request codes are told apart in OnActivityResult: this one resumes item selection
        /// after a variant is picked.
        /// </summary>
        private const int VariantScreenRequestCode = 0;
        /// <summary>
        /// Picture results come back with this code and lead to EditJournalLine when a line is
        /// still selected.
        /// </summary>
        private const int ImageScreenRequestCode = 1;

        private ItemModel itemModel;
        private MaskModel maskModel;
        /// <summary>
        /// The open new-line dialog. HandleBarcodeScanned commits its current value before handling
        /// the next scan, and AddItemToWorkSheet sets it back to null.
        /// </summary>
        private JournalLineDialog journalDialog;

        public static JournalFragment NewInstance()
        {
            return new JournalFragment();
        }

        /// <summary>
        /// Stays null until LoadMask's awaits finish; BarcodeScannerOnBarcodeScanned checks for
        /// that.
        /// </summary>
        private Mask mask;
        /// <summary>
        /// Empty string when no AreaId argument is given; it filters the shown lines and counters
        /// and is passed to every add-to-worksheet call.
        /// </summary>
        private string areaId;

        private InventoryItem selectedItem;
        private BarcodeLookupResult selectedBarcodeLookupResult;
        private JournalLine selectedJournalLine;

        /// <summary>
        /// Null while the journal itself is shown; LoadMoreItems does nothing until a text search
        /// has filled it.
        /// </summary>
        private List<InventoryItem> searchItems = null;
        /// <summary>
        /// Guards ItemSearch and LoadMoreItems so only one search request runs at a time.
        /// </summary>
        private bool searchInProgress = false;
        /// <summary>
        /// Kept so that paging repeats the query that produced the current results.
        /// </summary>
        private string currentQuery;

        private ScrollListener listener;
        private ItemLookupAdapter itemLookupAdapter;
        private JournalAdapter maskListAdapter;
        private RecyclerView maskListRecyclerView;
        private SearchView searchView;
        private TextView lineCount;
        private TextView itemCount;

        /// <summary>
        /// Reads the MaskId, AreaId and optional Caption arguments, builds the views and starts
        /// loading the mask; the view is returned before the mask has arrived.
        /// </summary>
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            HasOptionsMenu = true;

            itemModel = new ItemModel(Activity);
            maskModel = new MaskModel(Activity);

            string maskId = Arguments.GetString("MaskId");
            areaId = Arguments.GetString("AreaId", string.Empty);

            // The caption becomes the title only when debug settings are off; otherwise the title
            // is blanked.
            if (!AppData.UseDebugSettings(Activity) && Arguments.ContainsKey("Caption")) 
            {
                Activity.Title = Arguments.GetString("Caption");
            }
            else
            {
                Activity.Title = "";
            }

            View view = ViewUtils.Inflate(inflater, Resource.Layout.fragment_journal, null);

            lineCount = view.FindViewById<TextView>(Resource.Id.lineCount);
            itemCount = view.FindViewById<TextView>(Resource.Id.itemCount);
            maskListRecyclerView = view.FindViewById<RecyclerView>(Resource.Id.maskListRecyclerView);
            maskListRecyclerView.SetLayoutManager(new LinearLayoutManager(Activity));
            maskListRecyclerView.HasFixedSize = true;
            maskListRecyclerView.AddItemDecoration(new DefaultItemDecoration(Activity));

            searchView = view.FindViewById<SearchView>(Resource.Id.searchView);
            searchView.SetIconifiedByDefault(false);
            searchView.SetOnQueryTextListener(this);

            // Two adapters share one RecyclerView: the journal adapter is shown by default, and
            // ItemSearch swaps in the lookup adapter.
            itemLookupAdapter = new ItemLookupAdapter(ItemClicked);
            maskListAdapter = new JournalAdapter(OverflowClickedAction);
            maskListRecyclerView.SetAdapter(maskListAdapter);

            var scanCodeButton = view.FindViewById<ImageView>(Resource.Id.scanCodeView);
            // The scan icon's drawable is wrapped, tinted with the dark primary colour and
            // unwrapped again.
            var drawable = DrawableCompat.Wrap(scanCodeButton.Drawable);
            DrawableCompat.SetTint(drawable, new Color(ContextCompat.GetColor(Activity, Resource.Color.PrimaryColorDark)));
            DrawableCompat.Unwrap(drawable);
            scanCodeButton.SetOnClickListener(this);

            // Created once here, but attached to the list only between OnResume and OnPause.
            listener = new ScrollListener(LoadMoreItems);

            // LoadMask is async void, so this call returns at its first await and ShowMask runs
            // later.
            LoadMask(maskId);

            return view;
        }

        public override void OnResume()
        {
            base.OnResume();

            // Registering as observer lets BroadcastReceived get the picture-taking intent while
            // the fragment is visible.
            if (Activity is InventoryActivity)
            {
                (Activity as InventoryActivity).AddObserver(this);
            }
            // The hardware scanner feeds this fragment only while it is resumed.
            AppData.SubscribeToScanner(BarcodeScannerOnBarcodeScanned);
            maskListRecyclerView.AddOnScrollListener(listener);
        }

        public override void OnPause()
        {
            // Undoes each OnResume registration in reverse order, so no scan or scroll reaches a
            // paused fragment.
            maskListRecyclerView.RemoveOnScrollListener(listener);
            AppData.UnsubscribeToScanner(BarcodeScannerOnBarcodeScanned);
            if (Activity is InventoryActivity)
            {
                (Activity as InventoryActivity).RemoveObserver(this);
            }
            base.OnPause();
        }

        /// <summary>
        /// Shows a progress dialog, loads the mask with cycle-counting data, fills an empty journal
        /// from a template when the mask asks for one, then dismisses the dialog and shows the
        /// mask.
        /// </summary>
        private async void LoadMask(string maskId)
        {
            var progressDialog = new InventoryProgressDialog(Context);
            progressDialog.SetMessage(Context.GetString(Resource.String.loading_mask));
            progressDialog.Show();

            mask = await maskModel.MaskGetById(maskId, areaId, loadCycleCounting: true);
            // The template is fetched only when the journal has zero lines; with one or more lines
            // this step is skipped.
            if (mask.ShouldGetTemplate && mask.Journal.JournalLines.Count == 0)
            {
                await maskModel.WorksheetItemGetTemplateAsync(mask, AppData.Terminal.Store.Id, AppData.Terminal.Id, mask.Id, mask.Type, areaId);
            }

            progressDialog.Dismiss();

            ShowMask(); 
        }

        /// <summary>
        /// Hardware scanner callback. Without a loaded mask the user is told so and the scan is
        /// dropped.
        /// </summary>
        private async void BarcodeScannerOnBarcodeScanned(string code, BarcodeType type)
        {
            if (mask == null)
            {
                var dialog = new InventoryDialog(Activity);
                dialog.SetMessage(Resource.String.invalid_mask_no_mask);
                dialog.SetPositiveButton(Resource.String.alert_ok);
                await dialog.Show();

                return;
            }

            // Codes of any other barcode type are ignored without feedback.
            if (type == Infrastructure.BS.BarcodeType.CODE128)
            {
                HandleBarcodeScanned(code);
            }
        }

        /// <summary>
        /// Remembers the tapped line for the menu handlers and removes the image entry when the
        /// mask does not allow image uploads.
        /// </summary>
        private void OverflowClickedAction(View view, JournalLine journalLine)
        {
            selectedJournalLine = journalLine;

            PopupMenu popup = new PopupMenu(Activity, view);
            popup.Inflate(Resource.Menu.menu_editdelete);
            if (!mask.AllowImageUpload)
                popup.Menu.RemoveItem(Resource.Id.editaction_image);
            popup.SetOnMenuItemClickListener(this);
            popup.Show();
        }

        /// <summary>
        /// Runs a camera scan limited to the supported formats; a cancelled scan or empty text does
        /// nothing.
        /// </summary>
        public async void OnClick(View v)
        {
            if (v.Id == Resource.Id.scanCodeView)
            {
                var options = new MobileBarcodeScanningOptions();
                options.PossibleFormats = CameraBarcodeScannerUtils.GetSupportedBarcodeFormats();

                // The scanner library is initialised with the application before a scanner is
                // created.
                MobileBarcodeScanner.Initialize(Activity.Application);
                var scanner = new MobileBarcodeScanner();
                var result = await scanner.Scan(options);

                if (result != null && !string.IsNullOrEmpty(result.Text))
                {
                    HandleBarcodeScanned(result.Text);
                }
            }
        }

        /// <summary>
        /// Returns true for each handled action, so the popup treats the click as consumed, and
        /// false otherwise.
        /// </summary>
        public bool OnMenuItemClick(IMenuItem item)
        {
            switch (item.ItemId)
            {
                case Resource.Id.editaction_edit:
                    // Opens the line in Edit mode; its result goes to EditItemInWorkSheet.
                    JournalLineDialog dialog = new JournalLineDialog(selectedJournalLine, mask, JournalLineDialog.JournalLineMode.Edit, mask.LoadItemSalesInfo, EditItemInWorkSheet);
                    dialog.Show(Activity);
                    return true;

                case Resource.Id.editaction_image:
                    TakePictures();
                    return true;

                case Resource.Id.editaction_delete:
                    DeleteItemInWorkSheet();
                    return true;

                case Resource.Id.editaction_unit:
                        var dialogUnit = new AlertDialog.Builder(Activity);
                        dialogUnit.SetTitle(Resource.String.uom_select_new);

                        var itemUoms = selectedJournalLine.Item.ItemUOMs;
                        // Gives -1 when the line's current unit is not in the item's list; then no
                        // choice is pre-checked and OK does nothing unless the user picks one.
                        var selectedIndex = itemUoms.FindIndex(x => x.Id == selectedJournalLine.UnitOfMeasure.Id);

                        // Each tap updates the captured selectedIndex, which the OK handler reads.
                        dialogUnit.SetSingleChoiceItems(itemUoms.Select(x => x.DisplayString).ToArray(), selectedIndex, (sender, args) => { selectedIndex = args.Which; });
                        dialogUnit.SetPositiveButton(Resource.String.alert_ok, async (sender, args) => {
                            if (selectedIndex < 0)
                                return;
                            selectedJournalLine.UnitOfMeasure = itemUoms[selectedIndex];
                            await maskModel.EditItemInWorksheet(mask.Id, selectedJournalLine, mask, false);
                            ShowMask();
                        });
                        dialogUnit.SetNegativeButton(Resource.String.alert_cancel, (sender, args) => { });
                        dialogUnit.Show();
                    return true;

                default:
                    return false;
            }
        }

        /// <summary>
        /// Existing pictures are handed to the picture activity through the static SharedImage; a
        /// line with none gets an empty list instead. The mask id and line id go along as extras.
        /// </summary>
        private void TakePictures()
        {
            if (selectedJournalLine.PictureInfos != null)
                SharedImage.PictureInfos = selectedJournalLine.PictureInfos;
            else
                selectedJournalLine.PictureInfos = new List<PictureInfo>();

            Intent intent = new Intent();
            intent.SetClass(Activity, typeof(TakingImageViewPagerActivity));
            intent.PutExtra("PictureMaskId", mask.Id);
            intent.PutExtra("PictureLineNumber", selectedJournalLine.Id);
            StartActivityForResult(intent, ImageScreenRequestCode);
        }

        /// <summary>
        /// The line leaves the local journal only when the server call reports success; the list is
        /// redrawn either way.
        /// </summary>
        private async void DeleteItemInWorkSheet()
        {
            var result = await maskModel.DeleteItemInWorksheet(mask.Id, selectedJournalLine);
            if (result)
            {
                mask.Journal.JournalLines.Remove(selectedJournalLine);
            }

            ShowMask();
        }

        /// <summary>
        /// Rebinds the journal adapter with the lines whose AreaId equals areaId and updates the
        /// counters. An UnknownMask closes the activity instead.
        /// </summary>
        private async void ShowMask()
        {
            if (mask is UnknownMask)
            {
                Activity.Finish();
                return;
            }

            maskListAdapter.SetJournalLines(mask, mask.Journal.JournalLines.Where(line => (line.AreaId == areaId)).ToList());
            // Setting the adapter again switches the list back from search results to the journal.
            maskListRecyclerView.SetAdapter(maskListAdapter);

            // Once cleared, a picture result that arrives after any later ShowMask finds no
            // selected line and is skipped by OnActivityResult.
            selectedJournalLine = null;

            if (mask.CycleCounting)
            {
                // With cycle counting each counter shows done against expected, for example 3.456
                // items counted of 10 shown as 3.46 and 10.
                itemCount.Text = string.Format(GetString(Resource.String.for_item_count_num_num), Math.Round(mask.Journal.NumberOfItemsInJournalLinesWithArea(areaId), 2), Math.Round(mask.Journal.ExpectedNumberOfItemsInJournalLinesWithArea(areaId), 2));
                lineCount.Text = string.Format(GetString(Resource.String.for_line_count_num_num), mask.Journal.NumberOfJournalLinesCountedWithArea(areaId), mask.Journal.NumberOfJournalLinesWithArea(areaId));
            }
            else
            {
                itemCount.Text = string.Format(GetString(Resource.String.for_item_count_num), Math.Round(mask.Journal.NumberOfItemsInJournalLinesWithArea(areaId), 2));
                lineCount.Text = string.Format(GetString(Resource.String.for_line_count_num), mask.Journal.NumberOfJournalLinesWithArea(areaId));
            }

            
            // An item passed in by the caller is opened once. The keys are removed before the
            // awaits, so later ShowMask calls do not open it again.
            if (Arguments.ContainsKey("ItemId") && (Arguments.ContainsKey("VariantId")))
            {
                var itemId = Arguments.GetString("ItemId");
                var variantId = Arguments.GetString("VariantId");

                Arguments.Remove("ItemId");
                Arguments.Remove("VariantId");

                var item = await itemModel.ItemGetByItemId(itemId);

                // An empty VariantId loads no variant, and ItemSelected then opens the variant
                // picker if the item has variants.
                if (!string.IsNullOrEmpty(variantId))
                {
                    item.Variant = await itemModel.VariantGetById(itemId, variantId);
                }

                ItemSelected(item: item);
            }
        }

        /// <summary>
        /// Search-list tap: the full item is reloaded by id, and the barcode from the list entry is
        /// copied onto it; a failed reload ends here.
        /// </summary>
        private async void ItemClicked(InventoryItem item)
        {
            var barcode = item.Barcode;
            item = await itemModel.ItemGetByItemId(item.Id);
            if (item != null && barcode != null)
            {
                item.Barcode = barcode;
            }

            if (item == null)
            {
                return;
            }

            ItemSelected(item: item);
        }

        /// <summary>
        /// Stores the item and lookup result so OnActivityResult can resume with them after the
        /// variant picker.
        /// </summary>
        private async void ItemSelected(InventoryItem item, BarcodeLookupResult lookupResult = null)
        {
            selectedItem = item;
            selectedBarcodeLookupResult = lookupResult;

            // An item with variants but none chosen opens the variant picker first.
            // OnActivityResult then continues with the same lookup result.
            if (item.HasVariants && item.Variant == null)
            {
                Intent intent = new Intent();
                intent.SetClass(Activity, typeof(VariantActivity));
                intent.PutExtra("ItemId", item.Id);
                StartActivityForResult(intent, VariantScreenRequestCode);
            } 
            else if (lookupResult is BarcodeMaskLookupResult maskResult)
            {
                // A mask-barcode result with quantity 0 falls back to the dialog, without the
                // lookup result; any other quantity is added directly, e.g. a quantity of 5 adds
                // 5.
                if (maskResult.Qty == 0)
                {
                    ShowJournalLineDialog();
                }
                else
                {
                    await maskModel.AddItemToWorksheet(mask, selectedItem, maskResult.Qty, areaId);
                    ClearSearch();
                }
            } 
            else
            {
                ShowJournalLineDialog(lookupResult);
            }
        }

        /// <summary>
        /// The variant branch continues only on an OK result; after a cancel, selectedItem stays
        /// set and no line is added. The picture branch ignores the result code.
        /// </summary>
        public async override void OnActivityResult(int requestCode, int resultCode, Intent data)
        {
            if (requestCode == VariantScreenRequestCode)
            {
                if (resultCode == (int)Android.App.Result.Ok)
                {
                    var variantId = data.Extras.GetString("VariantId");
                    // The chosen variant is set on the stored item, and ItemSelected runs again
                    // with the stored lookup result, this time past the variant check.
                    selectedItem.Variant = await itemModel.VariantGetById(selectedItem.Id, variantId);

                    ItemSelected(selectedItem, selectedBarcodeLookupResult);
                }
            }
            else if (requestCode == ImageScreenRequestCode)
            {
                if (selectedJournalLine != null)
                {
                    EditJournalLine();
                }
            }

            base.OnActivityResult(requestCode, resultCode, data);
        }

        /// <summary>
        /// Copies the pictures from SharedImage onto the selected line and onto every journal line
        /// with the same Id, saves them in the background, then clears SharedImage and redraws.
        /// </summary>
        private async void EditJournalLine()
        {
            selectedJournalLine.PictureInfos = SharedImage.PictureInfos;

            foreach (var j in mask.Journal.JournalLines)
            {
                if (j.Id == selectedJournalLine.Id)
                {
                    j.PictureInfos = selectedJournalLine.PictureInfos;
                }
            }

            await Task.Run(() => { maskModel.EditJournalLinePictures(mask.Id, selectedJournalLine); });
            SharedImage.Clear();

            ShowMask();
        }

        /// <summary>
        /// With the Fixed quantity method the item is added at once with QuickScanQty, carrying GS1
        /// lot, serial and expiry when present. Otherwise a line dialog opens.
        /// </summary>
        private async void ShowJournalLineDialog(BarcodeLookupResult lookupResult = null)
        {
            if (mask.QuantityMethod.MaskQuantityMethod == MaskQuantityMethod.Fixed)
            {
                if (lookupResult is Gs1BarcodeResult gs1Result)
                {
                    await maskModel.AddItemToWorksheet(mask, selectedItem, mask.QuantityMethod.QuickScanQty, areaId, gs1Result.LotNumber, gs1Result.SerialNumber, gs1Result.ExpirationDate);
                }
                else
                {
                    await maskModel.AddItemToWorksheet(mask, selectedItem, mask.QuantityMethod.QuickScanQty, areaId);
                }

                ClearSearch();
            }
            else
            {

                var mode = JournalLineDialog.JournalLineMode.New;
                // Under StrictUpdate the dialog opens in Edit mode when any journal line (in any
                // area) matches this Id, variant, lot, serial and expiry.
                if (mask.EntryType == MaskEntryType.StrictUpdate)
                {
                    string lotNumber = string.Empty;
                    string serialNumber = string.Empty;
                    DateTime? expirationDate = null;

                    // Without a GS1 result the match compares against an empty lot, empty serial
                    // and no expiry, the same values AddItemToWorkSheet stores for plain scans.
                    if (lookupResult is Gs1BarcodeResult gs1Result)
                    {
                        lotNumber = gs1Result.LotNumber;
                        serialNumber = gs1Result.SerialNumber;
                        expirationDate = gs1Result.ExpirationDate;
                    }

                    if (mask.Journal.JournalLines.FirstOrDefault(x => x.Id == selectedItem.Id &&
                        (x.Item.Variant == null || x.Item.Variant.Id == selectedItem.Variant.Id) &&
                        x.LotNumber == lotNumber &&
                        x.SerialNumber == serialNumber &&
                        x.ExpirationDate == expirationDate) != null)
                    {
                        mode = JournalLineDialog.JournalLineMode.Edit;
                    }
                }

                // QuickCount starts the dialog at QuickScanQty; every other method starts at 1.
                if (mask.QuantityMethod.MaskQuantityMethod == MaskQuantityMethod.QuickCount)
                {
                    // The cast gives null for non-GS1 lookups, so the dialog gets no lot data
                    // then.
                    journalDialog = new JournalLineDialog(selectedItem, mask, mode, mask.LoadItemSalesInfo, AddItemToWorkSheet, mask.QuantityMethod.QuickScanQty, lookupResult as Gs1BarcodeResult);
                }
                else
                {
                    journalDialog = new JournalLineDialog(selectedItem, mask, mode, mask.LoadItemSalesInfo, AddItemToWorkSheet, 1, lookupResult as Gs1BarcodeResult);
                }

                journalDialog.Show(Activity);
            }
        }

        /// <summary>
        /// Edit-dialog callback: finds the line by id in the whole journal, sets its quantity and,
        /// when given, its unit, saves it and redraws.
        /// </summary>
        private async void EditItemInWorkSheet(string journalLineId, InventoryItem item, decimal qty, UnitOfMeasure uom = null, Gs1BarcodeResult gs1BarcodeResult = null)
        {
            var line = mask.Journal.JournalLines.FirstOrDefault(x => x.Id == journalLineId);
            line.Qty = qty;
            if (uom != null)
            {
                line.UnitOfMeasure = uom;
            }

            await maskModel.EditItemInWorksheet(mask.Id, line, mask);
            ShowMask();
        }

        /// <summary>
        /// New-line dialog callback. Clearing journalDialog first keeps a later scan from
        /// committing this dialog a second time.
        /// </summary>
        private async void AddItemToWorkSheet(string journalLineId, InventoryItem item, decimal qty, UnitOfMeasure uom = null, Gs1BarcodeResult gs1BarcodeResult = null)
        {
            journalDialog = null;

            if (gs1BarcodeResult == null)
            {
                // Plain scans store an empty lot and serial and no expiry.
                await maskModel.AddItemToWorksheet(mask, item, qty, areaId, string.Empty, string.Empty, null, uom);
            }
            else
            {
                await maskModel.AddItemToWorksheet(mask, item, qty, areaId, gs1BarcodeResult.LotNumber, gs1BarcodeResult.SerialNumber, gs1BarcodeResult.ExpirationDate, uom);
            }
            
            ClearSearch();
        }

        /// <summary>
        /// Drops search results, empties the search box without submitting it, returns focus to it,
        /// shows the journal again and forgets the selected item.
        /// </summary>
        public void ClearSearch()
        {
            searchItems = null;
            searchView.SetQuery(new Java.Lang.String(""), false);
            searchView.RequestFocus();
            ShowMask();
            selectedItem = null;
        }

        #region IOnQueryTextListener
        /// <summary>
        /// Empty text restores the journal. Text ending in a newline is handled as a scanned
        /// barcode, e.g. "12345\n" looks up "12345", and true marks it handled; anything else
        /// returns false.
        /// </summary>
        public bool OnQueryTextChange(string newText)
        {
            if (string.IsNullOrEmpty(newText))
            {
                ShowMask();
            }
            else if (newText.EndsWith("\n"))
            {
                string text = newText.TrimEnd('\n');
                HandleBarcodeScanned(text);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Before the lookup, an open line dialog commits its current or default value, so the
        /// previous item is saved before the new one is handled. This lookup reports its own
        /// errors.
        /// </summary>
        public async void HandleBarcodeScanned(string barcode)
        {
            if (journalDialog != null && !journalDialog.IsDismissed())
            {
                journalDialog.SelectCurrentOrDefaultValue();
                journalDialog = null;
            }

            var barcodeLookupResult = await itemModel.ItemGetByBarcode(barcode, showError: true);
            ClearSearch();

            HandleBarcodeScanned(barcodeLookupResult);
        }

        /// <summary>
        /// A missing or unknown item gives error feedback: a 200 ms wait, a vibration, then the
        /// sound twice with the generator's delay between. A known item goes on to ItemSelected.
        /// </summary>
        public async void HandleBarcodeScanned(BarcodeLookupResult barcodeLookupResult)
        {
            if (barcodeLookupResult?.Item == null || barcodeLookupResult.Item is UnknownInventoryItem)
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
                ItemSelected(barcodeLookupResult.Item, barcodeLookupResult);
            }
        }

        /// <summary>
        /// Returning true tells the SearchView the submit is handled here.
        /// </summary>
        public bool OnQueryTextSubmit(string query)
        {
            searchView.ClearFocus();
            ItemSearch(query);
            return true;
        }

        /// <summary>
        /// First tries the query as a barcode, without error reporting; a hit is handled like a
        /// scan. Otherwise it runs a text search from page 0 and shows the results list.
        /// </summary>
        private async void ItemSearch(string query)
        {
            if (searchInProgress == false)
            {
                searchInProgress = true;

                var barcodeLookupResult = await itemModel.ItemGetByBarcode(query, false);
                if (barcodeLookupResult?.Item != null && (!(barcodeLookupResult.Item is UnknownInventoryItem)))
                {
                    HandleBarcodeScanned(barcodeLookupResult);
                }
                else
                {
                    searchItems = await itemModel.ItemSearch(searchView.Query, false, 0, true);
                    currentQuery = query;
                    itemLookupAdapter.SetItems(searchItems);
                    maskListRecyclerView.SetAdapter(itemLookupAdapter);
                }
                searchInProgress = false;
            }
        }

        /// <summary>
        /// Called by the scroll listener. Only a list whose count is an exact multiple of the page
        /// size can have more. An empty list also passes this check.
        /// </summary>
        private async void LoadMoreItems()
        {
            if (searchItems == null || searchItems.Count % AppData.PageSize > 0)
                return;

            if (searchInProgress == false)
            {
                searchInProgress = true;

                // The page index is the count divided by 50, so with 100 items already shown this
                // asks for page 2. It reuses the query first submitted rather than any text typed
                // into the search box since.
                var moreResults = await itemModel.ItemSearch(currentQuery, false, searchItems.Count / AppData.PageSize, false);
                // Any page shorter than the page size turns off further loading.
                if ((moreResults.Count == 0) || (moreResults.Count != AppData.PageSize))
                {
                    itemLookupAdapter.CanLoadMoreItems = false;
                }

                searchItems.AddRange(moreResults);
                itemLookupAdapter.SetItems(searchItems);
                searchInProgress = false;
            }                
        }
        #endregion

        /// <summary>
        /// Shown because HasOptionsMenu is set in OnCreateView.
        /// </summary>
        public override void OnCreateOptionsMenu(IMenu menu, MenuInflater inflater)
        {
            inflater.Inflate(Resource.Menu.menu_journal, menu);
            base.OnCreateOptionsMenu(menu, inflater);
        }

        /// <summary>
        /// Cancel asks for confirmation, clears the worksheet and closes the activity only if
        /// clearing succeeded; Done sends the worksheet. Cancel and unknown items fall through to
        /// the base handler.
        /// </summary>
        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                case Resource.Id.user_cancel:
                    var dialog = new AlertDialog.Builder(Activity);
                    dialog.SetMessage(Resource.String.clear_all_confirmation);
                    dialog.SetPositiveButton(Resource.String.alert_yes, async (sender, args) => {
                        var cleared = await maskModel.ClearWorksheet(mask);
                        if (cleared)
                            Activity.Finish();
                    });
                    dialog.SetNegativeButton(Resource.String.alert_no, (sender, args) => { });
                    dialog.Show();
                    break;

                case Resource.Id.user_done:
                    SendWorkSheet();
                    return true;

                default:
                    break;
            }
            return base.OnOptionsItemSelected(item);
        }

        /// <summary>
        /// Sends the worksheet with the terminal's store, terminal and staff ids. On success it
        /// reloads the mask and redraws, still filtered by the same areaId.
        /// </summary>
        private async void SendWorkSheet()
        {
            var success = await maskModel.SendWorksheet(mask, AppData.Terminal.Store.Id, AppData.Terminal.Id, AppData.Terminal.Staff.Id);

            if (success)
            {
                mask = await maskModel.MaskGetById(mask.Id, "", false);
                ShowMask();
            }
        }

        /// <summary>
        /// The picture-taking broadcast saves the pictures the same way as a return from the
        /// picture activity.
        /// </summary>
        public void BroadcastReceived(Intent intent)
        {
            if (intent.Action == "Com.Melrivik.Omni.Pos.TakingAPicture")
            {
                EditJournalLine();
            }
        }
    }
}
