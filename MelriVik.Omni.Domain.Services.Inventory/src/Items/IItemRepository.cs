/*
 * Declares a contract for reading item master data: inventory items by id, by barcode or by
 * search, plus the vendors, variants, extended variant values and units of measure tied to an
 * item. Items can be searched with a Query object or with a search string, a page and a page size.
 */
using MelriVik.Omni.Domain.DataModel.Base.Retail;
using MelriVik.Omni.Domain.DataModel.Inventory.Barcode;
using MelriVik.Omni.Domain.DataModel.Inventory.Items;
using MelriVik.Omni.Domain.DataModel.Inventory.QueryModel;
using System.Collections.Generic;

namespace MelriVik.Omni.Domain.Services.Inventory.Items
{
    public interface IItemRepository
    {
        /// <summary>
        /// loadDetails defaults to true, so a caller that leaves it out asks for details;
        /// ItemsGetAll has no default and must pass it.
        /// </summary>
        InventoryItem ItemGetById(string itemId, bool loadDetails = true);
        /// <summary>
        /// Returns a BarcodeLookupResult, not an InventoryItem.
        /// </summary>
        BarcodeLookupResult ItemGetByBarcode(string itemBarcode);
        List<InventoryItem> ItemsGetAll(bool loadDetails);
        List<InventoryItem> ItemsGetByCriteria(Query query);
        List<InventoryItem> ItemsGetByCriteria(string searchString, int page, int pageSize);
        Vendor VendorGetById(string vendorId);
        List<Vendor> VendorsGetAll();
        List<Vendor> VendorsGetByCriteria(Query query);
        /// <summary>
        /// Both the variant id and the item id are needed to name one variant.
        /// </summary>
        VariantRegistration VariantGetById(string variantId, string itemId);
        List<VariantRegistration> VariantsGetByItemId(string itemId);
        List<ExtendedVariant> VariantGetValues(string itemId);
        List<UnitOfMeasure> UOMGetListByItemId(string itemId);
        UnitOfMeasure UOMGetByItemId(string itemId, string code);
        int ItemsGetNumberOf();
    }
}
