/*
 * Resolves inventory items, variants, vendors and item counts through an IItemRepository, and
 * turns scanned barcodes into item lookups. A barcode is first tried as GS1; if that yields
 * nothing, it is parsed against barcode masks, which can carry an embedded price or quantity that
 * is scaled and returned with the item. Masks are loaded once per service instance and shared by
 * barcode parsing and barcode lookup. The public API is the async methods, each running a private
 * synchronous counterpart on the thread pool.
 */
using MelriVik.Omni.Domain.DataModel.Base.Retail;
using MelriVik.Omni.Domain.DataModel.Inventory.Barcode;
using MelriVik.Omni.Domain.DataModel.Inventory.Items;
using MelriVik.Omni.Domain.DataModel.Inventory.Items.SpecialCase;
using MelriVik.Omni.Domain.DataModel.Inventory.QueryModel;
using MelriVik.Omni.Domain.Services.Inventory.Barcode;
using MelriVik.Omni.Domain.Services.Inventory.Prices;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace MelriVik.Omni.Domain.Services.Inventory.Items
{
    public class ItemService
    {
        private IItemRepository repository;
        /// <summary>
        /// Mask cache, null until the first mask parse; it is then filled from whichever
        /// IBarcodeMaskRepository that call passed and reused for every later call on this
        /// instance, even if a different mask repository is supplied.
        /// </summary>
        private List<BarcodeMask> barcodeMasks;

        public ItemService(IItemRepository repository)
        {
            this.repository = repository;
        }

        /// <summary>
        /// An empty or null id returns an UnknownInventoryItem with an empty id without touching
        /// the repository, so callers get an item object rather than null for that case.
        /// </summary>
        private InventoryItem ItemGetById(string itemId)
        {
            if (string.IsNullOrEmpty(itemId))
                return new UnknownInventoryItem(string.Empty);

            var item = repository.ItemGetById(itemId, true);
            return item;
        }

        /// <summary>
        /// The variant is attached only when the item reports HasVariants, and FirstOrDefault
        /// leaves Variant null when no variant of the item has the requested id; a null or empty
        /// variantId therefore gives a null Variant.
        /// </summary>
        private InventoryItem ItemGetByVariant(string itemId, string variantId)
        {
            if (string.IsNullOrEmpty(itemId))
                return new UnknownInventoryItem(string.Empty);

            var item = repository.ItemGetById(itemId, true);
            if (item.HasVariants)
                item.Variant = repository.VariantsGetByItemId(itemId).FirstOrDefault(x => x.Id == variantId);

            return item;
        }

        /// <summary>
        /// Parses a barcode for the item-barcode to use for look-up.
        /// GS1 barcodes are tried first; otherwise "barcode masks" are used to parse
        /// complicated barcodes from, for example, scales.
        /// </summary>
        private string ParseBarcode(IBarcodeRepository barcodeRepository,
                                    IBarcodeMaskRepository barcodeMaskRepository,
                                    string barcode)
        {
            if (string.IsNullOrEmpty(barcode))
            {
                return string.Empty;
            }

            {
                // A GS1 result counts only when its Barcode is non-empty; an empty one falls
                // through to mask parsing.
                var gs1Res = new BarcodeService().ParseGs1Barcode(barcodeRepository, barcode);
                if (!string.IsNullOrEmpty(gs1Res.Barcode))
                {
                    return gs1Res.Barcode;
                }
            }

            if (barcodeMasks == null)
            {
                barcodeMasks = barcodeMaskRepository.GetAll();
            }

            var res = BarcodeParser.Parse(barcodeMasks, barcode);
            return res.ItemBarcode;
        }

        /// <summary>
        /// Lookup order is GS1 first, then masks, then the raw barcode as a fallback; only a mask
        /// match with a known item yields a BarcodeMaskLookupResult carrying price and quantity.
        /// </summary>
        private BarcodeLookupResult ItemGetByBarcode(IBarcodeRepository barcodeRepository,
                                                     IBarcodeMaskRepository barcodeMaskRepository,
                                                     IPriceRepository priceRepository,
                                                     string storeId,
                                                     string barcode)
        {
            if (string.IsNullOrEmpty(barcode))
            {
                return new BarcodeLookupResult
                {
                    Item = new UnknownInventoryItem(string.Empty)
                };
            }

            {
                BarcodeService service = new BarcodeService();
                var gs1Result = service.ParseGs1Barcode(barcodeRepository, barcode);
                if (!string.IsNullOrEmpty(gs1Result.Barcode))
                {
                    // The repository result's item and source are copied onto the GS1 result, so
                    // whatever the GS1 parse filled in is returned together with the item.
                    var itemLookupResult = repository.ItemGetByBarcode(gs1Result.Barcode);

                    gs1Result.Item = itemLookupResult.Item;
                    gs1Result.Source = itemLookupResult.Source;

                    return gs1Result;
                }
            }

            var masked = new BarcodeMaskLookupResult();

            if (barcodeMasks == null)
            {
                barcodeMasks = barcodeMaskRepository.GetAll();
            }

            var res = BarcodeParser.Parse(barcodeMasks, barcode);
            // No mask matched, so the scanned text itself is looked up as an ordinary item
            // barcode.
            if (res.Mask == null)
            {
                var barcodeLookup = repository.ItemGetByBarcode(barcode);
                return barcodeLookup;
            }

            var itemBarcodeLookup = repository.ItemGetByBarcode(res.ItemBarcode);
            // When the barcode extracted by the mask finds nothing, the full scanned text is tried
            // instead, in case it is itself a registered barcode; this result carries no price or
            // quantity.
            if (itemBarcodeLookup == null || itemBarcodeLookup.Item is UnknownInventoryItem)
            {
                itemBarcodeLookup = repository.ItemGetByBarcode(barcode);
                return itemBarcodeLookup;
            }

            masked.Item = itemBarcodeLookup.Item;
            masked.Source = itemBarcodeLookup.Source;
            // Embedded values are integers scaled by their decimal counts, e.g. Price 1250 with
            // PriceDecimals 2 becomes 12.50, and Quantity 750 with QuantityDecimals 3 becomes
            // 0.750.
            masked.Price = res.Price / (decimal) Math.Pow(10, res.PriceDecimals);
            masked.Qty = res.Quantity / (decimal) Math.Pow(10, res.QuantityDecimals);

            // A price-only barcode gets its quantity from the item's unit price, e.g. price 12.50
            // and unit price 5.00 give quantity 2.5; a unit price of zero or less leaves quantity
            // at zero.
            if (masked.Qty == decimal.Zero && masked.Price > decimal.Zero)
            {
                var pricePerUnit = priceRepository.GetItemPrice(storeId, masked.Item.Id, masked.Item.Variant?.Id, masked.Item.BaseUOM?.Id);
                if (pricePerUnit > decimal.Zero)
                {
                    masked.Qty = masked.Price / pricePerUnit;
                }
            }
            return masked;
        }

        /// <summary>
        /// Returns a one-item list when barcode search is on and the barcode resolves to a known
        /// item; otherwise it does a paged criteria search on the same text.
        /// </summary>
        private List<InventoryItem> ItemSearch(IBarcodeRepository barcodeRepository,
                                               IBarcodeMaskRepository barcodeMaskRepository,
                                               IPriceRepository priceRepository,
                                               string storeId,
                                               string searchString,
                                               bool searchByBarcode,
                                               int page,
                                               int pageSize)
        {
            if (searchByBarcode)
            {
                try
                {
                    // Trailing whitespace is trimmed before the lookup, as it is for the criteria
                    // search below.
                    var barcodeLookup = ItemGetByBarcode(barcodeRepository, barcodeMaskRepository, priceRepository, storeId, searchString.TrimEnd());

                    if (barcodeLookup?.Item != null)
                    {
                        if (!(barcodeLookup.Item is UnknownInventoryItem))
                        {
                            return new List<InventoryItem>() { barcodeLookup.Item };
                        }
                    }
                }
                catch
                {
                }
            }

            return repository.ItemsGetByCriteria(searchString.TrimEnd(), page, pageSize);
        }

        /// <summary>
        /// An empty search returns all vendors; otherwise vendors are matched by the trimmed text
        /// as a prefix of the SEARCHTEXT field.
        /// </summary>
        private List<Vendor> VendorSearch(string searchString)
        {
            if (string.IsNullOrEmpty(searchString))
                return repository.VendorsGetAll();

            Query query = new Query();
            Criterion criterion = new Criterion("SEARCHTEXT", CriteriaOperator.BeginsWith, searchString.TrimEnd());

            query.Criteria.Add(criterion);
            return repository.VendorsGetByCriteria(query);
        }

        private List<VariantRegistration> VariantGetListByItemId(string itemId)
        {
            return repository.VariantsGetByItemId(itemId);
        }

        private VariantRegistration VariantGetById(string variantId, string itemId)
        {
            return repository.VariantGetById(variantId, itemId);
        }

        private List<ExtendedVariant> VariantGetValues(string itemId)
        {
            return repository.VariantGetValues(itemId);
        }

        private int ItemsGetNumberOf()
        {
            return repository.ItemsGetNumberOf();
        }

        private List<UnitOfMeasure> GetUOMList(string itemId)
        {
            return repository.UOMGetListByItemId(itemId);
        }

        #region Async methods
        /// <summary>
        /// Each async method wraps its synchronous counterpart in Task.Run, so the repository work
        /// runs on a thread-pool thread and any exception surfaces when the task is awaited.
        /// </summary>
        public async Task<InventoryItem> ItemGetByIdAsync(string itemId)
        {
            return await Task.Run(() => ItemGetById(itemId));
        }

        public async Task<InventoryItem> ItemGetByVariantAsync(string itemId, string variantId)
        {
            return await Task.Run(() => ItemGetByVariant(itemId, variantId));
        }

        public async Task<string> ParseBarcodeAsync(
                                                    IBarcodeRepository barcodeRepository,
                                                    IBarcodeMaskRepository barcodeMaskRepository,
                                                    string barcode)
        {
            return await Task.Run(() =>
                ParseBarcode(barcodeRepository, barcodeMaskRepository, barcode));
        }

        public async Task<BarcodeLookupResult> ItemGetByBarcodeAsync(IBarcodeRepository barcodeRepository,
                                                                     IBarcodeMaskRepository barcodeMaskRepository,
                                                                     IPriceRepository priceRepository,
                                                                     string storeId,
                                                                     string barcode)
        {
            return await Task.Run(() => ItemGetByBarcode(barcodeRepository, barcodeMaskRepository, priceRepository, storeId, barcode));
        }

        public async Task<List<InventoryItem>> ItemSearchAsync(IBarcodeRepository barcodeRepository,
                                                               IBarcodeMaskRepository barcodeMaskRepository,
                                                               IPriceRepository priceRepository,
                                                               string storeId,
                                                               string searchString,
                                                               bool searchByBarcode,
                                                               int page,
                                                               int pageSize)
        {
            return await Task.Run(() => ItemSearch(barcodeRepository, barcodeMaskRepository, priceRepository, storeId, searchString, searchByBarcode, page, pageSize));
        }

        public async Task<List<Vendor>> VendorSearchAsync(string searchString)
        {
            return await Task.Run(() => VendorSearch(searchString));
        }

        public async Task<List<VariantRegistration>> VariantGetListByItemIdAsync(string itemId)
        {
            return await Task.Run(() => VariantGetListByItemId(itemId));
        }

        public async Task<List<ExtendedVariant>> VariantGetValuesAsync(string itemId)
        {
            return await Task.Run(() => VariantGetValues(itemId));
        }

        public async Task<VariantRegistration> VariantGetByIdAsync(string variantId, string itemId)
        {
            return await Task.Run(() => VariantGetById(variantId, itemId));
        }

        public async Task<int> ItemsGetNumberOfAsync()
        {
            return await Task.Run(() => ItemsGetNumberOf());
        }
        #endregion
    }
}
