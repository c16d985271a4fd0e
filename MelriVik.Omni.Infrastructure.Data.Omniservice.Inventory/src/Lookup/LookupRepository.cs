/*
 * Looks up customers, vendors and items, and fetches per-item sales info, by posting an anonymous
 * payload to a named endpoint through the inherited PostData. The three card lookups share a
 * pattern: an identifier, a cardView value and store and terminal scope. Each returns one lookup
 * object. ItemSalesInfo takes only an item number and a location code and returns a list. No state
 * is shared between calls.
 */
using MelriVik.Omni.Domain.DataModel.Inventory.Items;
using MelriVik.Omni.Domain.DataModel.Inventory.Lookups;
using MelriVik.Omni.Domain.Services.Inventory.Lookups;
using MelriVik.Omni.Infrastructure.Data.Omniservice.Base;
using System.Collections.Generic;

namespace MelriVik.Omni.Infrastructure.Data.Omniservice.Inventory.Lookup
{
    public class LookupRepository : BaseRepository, ILookupRepository
    {
        public CustomerLookup CustomerLookupGet(string customerId, string cardView, string storeId, string terminalId)
        {
            // The endpoint names here drop the Get suffix the method names carry, so
            // CustomerLookupGet posts to CustomerLookup.
            string apiName = "CustomerLookup";
            var request = new { customerId = customerId, cardView = cardView, storeId = storeId, terminalId = terminalId };
            CustomerLookup response = PostData<CustomerLookup>(request, apiName);
            return response;
        }

        public ItemLookup ItemLookupGet(string itemId, string barcode, string variantId, string cardView, string locationCode, string storeId, string terminalId)
        {
            string apiName = "ItemLookup";
            // itemId, barcode and variantId are all sent as given; this method does not choose
            // between them or require any one of them.
            var request = new { itemId = itemId, barcode = barcode, variantId = variantId, cardView = cardView, locationCode = locationCode, storeId = storeId, terminalId = terminalId };
            ItemLookup response = PostData<ItemLookup>(request, apiName);
            return response;
        }

        public VendorLookup VendorLookupGet(string vendorId, string cardView, string storeId, string terminalId)
        {
            string apiName = "VendorLookup";
            var request = new { vendorId = vendorId, cardView = cardView, storeId = storeId, terminalId = terminalId };
            VendorLookup response = PostData<VendorLookup>(request, apiName);
            return response;
        }

        public List<ItemInfo> ItemSalesInfo(string itemNo, string locationCode)
        {
            string apiName = "ItemSalesInfo";
            // Unlike the card lookups, no cardView, store or terminal is sent.
            var request = new { itemNo = itemNo, locationCode = locationCode };
            List<ItemInfo> response = PostData<List<ItemInfo>>(request, apiName);
            return response;
        }
    }
}
