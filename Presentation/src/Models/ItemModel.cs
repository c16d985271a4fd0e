/*
 * Wraps item, variant, barcode, vendor and order-quantity queries for the screens. Each method
 * forwards to ItemService or OrderService, catches any exception, hands it to
 * HandleUIExceptionAsync, and returns a fallback value instead of throwing. The fallbacks differ:
 * null for lists and order quantities, an UnknownInventoryItem for item lookups, a bare
 * VariantRegistration for variants and an empty string for parsed barcodes. The barcode, barcode
 * mask and price repositories are created once in the constructor and passed into every service
 * call that needs them. Store id and page size are read from AppData at call time.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using MelriVik.Omni.Domain.DataModel.Inventory;
using MelriVik.Omni.Domain.DataModel.Inventory.Barcode;
using MelriVik.Omni.Domain.DataModel.Inventory.Items;
using MelriVik.Omni.Domain.DataModel.Inventory.Items.SpecialCase;
using MelriVik.Omni.Domain.DataModel.Inventory.Orders;
using MelriVik.Omni.Domain.Services.Inventory.Barcode;
using MelriVik.Omni.Domain.Services.Inventory.Items;
using MelriVik.Omni.Domain.Services.Inventory.Orders;
using MelriVik.Omni.Domain.Services.Inventory.Prices;
using MelriVik.Omni.Infrastructure.Data.SQLite.Inventory.Price;
using MelriVik.Omni.Infrastructure.Data.SQLite.Inventory.Barcode;
using MelriVik.Omni.Inventory.Infrastructure.Data.Sqlite.Items;
using MelriVik.Omni.Infrastructure.Data.SQLite.Inventory.Orders;
using Presentation.Dialogs;
using Presentation.Utils;
using AlertDialog = Android.App.AlertDialog;
using MelriVik.Omni.Domain.DataModel.Base.Retail;

namespace Presentation.Models
{
    public class ItemModel : BaseModel
    {
        private ItemService itemService;
        private OrderService orderService;

        /// <summary>
        /// Not held by ItemService; these repositories are passed into each search and barcode
        /// call, so one set is shared by all of this model's calls.
        /// </summary>
        private IBarcodeRepository barcodeRepository;
        private IBarcodeMaskRepository barcodeMaskRepository;
        private IPriceRepository priceRepository;

        public ItemModel(Context context) : base(context)
        {
            this.itemService = new ItemService(new ItemRepository());
            this.orderService = new OrderService(new OrderQuantityRepository());

            this.barcodeRepository = new BarcodeRepository();
            // Fully qualified because the SQLite Inventory.Items namespace holding this
            // BarcodeMaskRepository is not among the using directives.
            this.barcodeMaskRepository = new MelriVik.Omni.Infrastructure.Data.SQLite.Inventory.Items.BarcodeMaskRepository();
            this.priceRepository = new PriceRepository();
        }

        /// <summary>
        /// Paging is left to the service, which receives the page index (0 by default) and
        /// AppData.PageSize. Returns null if the search throws.
        /// </summary>
        public async Task<List<InventoryItem>> ItemSearch(string searchString, bool searchByBarcode = false, int page = 0, bool showProgressDialog = true)
        {
            List<InventoryItem> items = null;

            // The dialog is always built, but it is shown and later dismissed only under the same
            // showProgressDialog flag.
            InventoryProgressDialog dialog = new InventoryProgressDialog(Context);
            dialog.SetMessage(Context.GetString(Resource.String.loading_search));
            if (showProgressDialog)
            {
                dialog.Show();
            }

            try
            {
                items = await this.itemService.ItemSearchAsync(this.barcodeRepository, this.barcodeMaskRepository, this.priceRepository, AppData.Terminal.Store.Id, searchString, searchByBarcode, page, AppData.PageSize);
            }
            catch (Exception ex)
            {
                await HandleUIExceptionAsync(ex);
            }

            // Reached after a caught failure too, so a shown dialog is closed either way.
            if (showProgressDialog)
            {
                dialog.Dismiss();
            }

            return items;
        }

        public async Task<InventoryItem> ItemGetByItemId(string itemId)
        {
            // Starts as a placeholder carrying the requested id, so a failed lookup returns an
            // UnknownInventoryItem rather than null.
            InventoryItem item = new UnknownInventoryItem(itemId);

            try
            {
                item = await this.itemService.ItemGetByIdAsync(itemId);
            }
            catch (Exception ex)
            {
                await HandleUIExceptionAsync(ex);
            }

            return item;
        }

        public async Task<VariantRegistration> VariantGetById(string itemId, string variantId)
        {
            VariantRegistration variant = new VariantRegistration(variantId);

            try
            {
                // The service takes the variant id first and the item id second, the reverse of
                // this method's parameter order.
                variant = await this.itemService.VariantGetByIdAsync(variantId, itemId);
            }
            catch (Exception ex)
            {
                await HandleUIExceptionAsync(ex);
            }

            return variant;
        }

        public async Task<string> ParseBarcode(string barcode)
        {
            // An empty string is what callers receive when parsing throws.
            string parsedBarcode = string.Empty;

            try
            {
                parsedBarcode = await this.itemService.ParseBarcodeAsync(this.barcodeRepository, this.barcodeMaskRepository, barcode);
            }
            catch (Exception ex)
            {
                await HandleUIExceptionAsync(ex);
            }

            return parsedBarcode;
        }

        public async Task<BarcodeLookupResult> ItemGetByBarcode(string barcode, bool showError = false)
        {
            // Pre-filled with an UnknownInventoryItem keyed by the scanned barcode, so a failed
            // lookup still yields a result whose Item can be tested for that type. Errors are
            // passed to the handler only when showError is true and are otherwise swallowed.
            BarcodeLookupResult result = new BarcodeLookupResult { Item = new UnknownInventoryItem(barcode) };

            try
            {
                result = await this.itemService.ItemGetByBarcodeAsync(this.barcodeRepository, this.barcodeMaskRepository, this.priceRepository, AppData.Terminal.Store.Id, barcode);
            }
            catch (Exception ex)
            {
                if (showError)
                {
                    await HandleUIExceptionAsync(ex);
                }
            }

            return result;
        }

        public async Task<List<Vendor>> VendorSearch(string searchString)
        {
            // Stays null if the search throws.
            List<Vendor> vendors = null;

            try
            {
                vendors = await this.itemService.VendorSearchAsync(searchString);
            }
            catch (Exception ex)
            {
                await HandleUIExceptionAsync(ex);
            }

            return vendors;

        }

        public async Task<List<VariantRegistration>> VariantsGetByItemId(string itemId)
        {
            // Stays null if the service throws.
            List<VariantRegistration> variants = null;

            try
            {
                variants = await this.itemService.VariantGetListByItemIdAsync(itemId);
            }
            catch (Exception ex)
            {
                await HandleUIExceptionAsync(ex);
            }

            return variants;
        }

        /// <summary>
        /// item must not be null, because item.Variant is read before the try block and a null
        /// would throw to the caller.
        /// </summary>
        public async Task<OrderQuantity> GetLastOrderedQuantity(InventoryItem item)
        {
            OrderQuantity result = null;
            // An item without a variant is queried with an empty variant id rather than null.
            string variantId = string.Empty;

            if (item.Variant != null)
            {
                variantId = item.Variant.Id;
            }

            try
            {
                result = await this.orderService.GetItemOrderQuantityAsync(item.Id, variantId);
            }
            catch (Exception ex)
            {
                await HandleUIExceptionAsync(ex);
            }

            return result;
        }
    }
}
