/*
 * Declares a contract for customer, item and vendor lookups. Each lookup takes a cardView string
 * plus store and terminal ids. A further call reads an item's sales info for a location code.
 */
using MelriVik.Omni.Domain.DataModel.Inventory.Items;
using MelriVik.Omni.Domain.DataModel.Inventory.Lookups;
using System.Collections.Generic;

namespace MelriVik.Omni.Domain.Services.Inventory.Lookups
{
    public interface ILookupRepository
    {
        CustomerLookup CustomerLookupGet(string customerId, string cardView, string storeId, string terminalId);
        ItemLookup ItemLookupGet(string itemId, string barcode, string variantId, string cardView, string locationCode, string storeId, string terminalId);
        VendorLookup VendorLookupGet(string vendorId, string cardView, string storeId, string terminalId);
        List<ItemInfo> ItemSalesInfo(string itemNo, string locationCode);
    }
}
