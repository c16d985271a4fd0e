/*
 * Serves item, customer and vendor lookups, plus item sales info for a location, as awaitable
 * calls backed by the injected lookup repository. Each public async method runs its matching
 * private synchronous wrapper on a thread-pool task through Task.Run. Each wrapper passes its
 * arguments to the repository unchanged and returns the repository's result as is.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using MelriVik.Omni.Domain.DataModel.Inventory.Items;
using MelriVik.Omni.Domain.DataModel.Inventory.Lookups;

namespace MelriVik.Omni.Domain.Services.Inventory.Lookups
{
    public class LookupService
    {
        /// <summary>
        /// Set once by the constructor, and every lookup goes through it, so a null repository
        /// makes each call throw NullReferenceException inside the task.
        /// </summary>
        private ILookupRepository lookupRepository;

        public LookupService(ILookupRepository lookupRepository)
        {
            this.lookupRepository = lookupRepository;
        }

        /// <summary>
        /// The wrappers add no filtering, defaults or validation, so null or empty arguments reach
        /// the repository exactly as given.
        /// </summary>
        private ItemLookup ItemLookupGet(string itemId, string barcode, string variantId, string cardView, string locationCode, string storeId, string terminalId)
        {
            return lookupRepository.ItemLookupGet(itemId, barcode, variantId, cardView, locationCode, storeId, terminalId);
        }

        private CustomerLookup CustomerLookupGet(string customerId, string cardView, string storeId, string terminalId)
        {
            return lookupRepository.CustomerLookupGet(customerId, cardView, storeId, terminalId);
        }

        private VendorLookup VendorLookupGet(string vendorId, string cardView, string storeId, string terminalId)
        {
            return lookupRepository.VendorLookupGet(vendorId, cardView, storeId, terminalId);
        }

        private List<ItemInfo> ItemSalesInfo(string itemNo, string locationCode)
        {
            return lookupRepository.ItemSalesInfo(itemNo, locationCode);
        }

        #region Async methods

        /// <summary>
        /// Task.Run keeps the blocking repository call off the caller's thread. Any exception the
        /// repository throws surfaces when the returned task is awaited.
        /// </summary>
        public async Task<ItemLookup> ItemLookupGetAsync(string itemId, string barcode, string variantId, string cardView, string locationCode, string storeId, string terminalId)
        {
            return await Task.Run(() => ItemLookupGet(itemId, barcode, variantId, cardView, locationCode, storeId, terminalId));
        }

        public async Task<CustomerLookup> CustomerLookupGetAsync(string customerId, string cardView, string storeId, string terminalId)
        {
            return await Task.Run(() => CustomerLookupGet(customerId, cardView, storeId, terminalId));
        }

        public async Task<VendorLookup> VendorLookupGetAsync(string vendorId, string cardView, string storeId, string terminalId)
        {
            return await Task.Run(() => VendorLookupGet(vendorId, cardView, storeId, terminalId));
        }

        public async Task<List<ItemInfo>> ItemSalesInfoAsync(string itemNo, string locationCode)
        {
            return await Task.Run(() => ItemSalesInfo(itemNo, locationCode));
        }
        #endregion
    }
}
