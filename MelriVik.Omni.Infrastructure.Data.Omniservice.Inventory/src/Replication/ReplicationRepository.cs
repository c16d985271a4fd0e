/*
 * Pulls reference data for the inventory app in batches. Most methods post appId, an appType of
 * INV, store and sometimes terminal scope, batchSize, a fullReplication flag and a lastKey/maxKey
 * pair under a fixed API name. They return the typed response from the inherited PostData. The key
 * pair and flag are forwarded untouched, so any loop that advances lastKey from one batch to the
 * next lives with the caller. A few calls break the pattern: ReplInvStores sends no batch or key
 * fields, ReplicateOrderQty sends no appId or appType, POSTerminalGetById fetches one terminal,
 * and WebRequest forwards a flattened XML string.
 */
using MelriVik.Omni.Domain.DataModel.Base.Replication;
using MelriVik.Omni.Domain.DataModel.Inventory.Replication;
using MelriVik.Omni.Infrastructure.Data.Omniservice.Base;

namespace MelriVik.Omni.Infrastructure.Data.Omniservice.Inventory.Replication
{
    public class ReplicationRepository : BaseRepository
    {
        public ReplItemResponse ReplInvItems(string appId, string storeId, string terminalId, int batchSize, bool fullReplication, string lastKey, string maxKey)
        {
            // Items are scoped by both store and terminal. The barcode-mask, mask-segment and
            // unit-of-measure calls below use the same seven-argument payload shape.
            string apiName = "ReplInvItems";
            var request = new
            {
                appId = appId,
                appType = "INV",
                storeId = storeId,
                terminalId = terminalId,
                batchSize = batchSize,
                fullReplication = fullReplication,
                lastKey = lastKey,
                maxKey = maxKey
            };
            ReplItemResponse response = PostData<ReplItemResponse>(request, apiName);
            return response;
        }

        public ReplBarcodeResponse ReplInvBarcodes(string appId, string storeId, int batchSize, bool fullReplication, string lastKey, string maxKey)
        {
            // Posts to ReplicateBarcodes and sends no terminalId, so barcode batches are scoped by
            // store only.
            string apiName = "ReplicateBarcodes";
            var request = new
            {
                appId = appId,
                appType = "INV",
                storeId = storeId,
                batchSize = batchSize,
                fullReplication = fullReplication,
                lastKey = lastKey,
                maxKey = maxKey
            };
            ReplBarcodeResponse response = PostData<ReplBarcodeResponse>(request, apiName);
            return response;
        }

        public ReplBarcodeMaskResponse ReplInvBarcodeMasks(string appId, string storeId, string terminalId, int batchSize, bool fullReplication, string lastKey, string maxKey)
        {
            // Same payload shape as ReplInvItems; only the API name and response type differ.
            string apiName = "ReplInvBarcodeMasks";
            var request = new
            {
                appId = appId,
                appType = "INV",
                storeId = storeId,
                terminalId = terminalId,
                batchSize = batchSize,
                fullReplication = fullReplication,
                lastKey = lastKey,
                maxKey = maxKey
            };
            ReplBarcodeMaskResponse response = PostData<ReplBarcodeMaskResponse>(request, apiName);
            return response;
        }

        public ReplBarcodeMaskSegmentResponse ReplInvBarcodeMaskSegments(string appId, string storeId, string terminalId, int batchSize, bool fullReplication, string lastKey, string maxKey)
        {
            // Mask segments carry the same store and terminal scope as the barcode masks they
            // belong with in ReplInvBarcodeMasks.
            string apiName = "ReplInvBarcodeMaskSegments";
            var request = new
            {
                appId = appId,
                appType = "INV",
                storeId = storeId,
                terminalId = terminalId,
                batchSize = batchSize,
                fullReplication = fullReplication,
                lastKey = lastKey,
                maxKey = maxKey
            };
            ReplBarcodeMaskSegmentResponse response = PostData<ReplBarcodeMaskSegmentResponse>(request, apiName);
            return response;
        }

        public ReplGS1BarcodeResponse ReplicateBarcodeGS1Setup(string appId, string appType, int batchSize, bool fullReplication, string lastKey, string maxKey)
        {
            // The payload's appType is the literal INV, and it carries neither storeId nor
            // terminalId, so nothing in the request ties the GS1 setup batch to a store or
            // terminal.
            string apiName = "ReplicateBarcodeGS1Setup";
            var request = new
            {
                appId = appId,
                appType = "INV",
                batchSize = batchSize,
                fullReplication = fullReplication,
                lastKey = lastKey,
                maxKey = maxKey
            };
            ReplGS1BarcodeResponse response = PostData<ReplGS1BarcodeResponse>(request, apiName);
            return response;
        }

        public ReplExtendedVariantValuesResponse ReplInvExtendedVariantValues(string appId, string storeId, int batchSize, bool fullReplication, string lastKey, string maxKey)
        {
            // Extended variant values are scoped by store only, under the
            // ReplicateExtendedVariantValues endpoint.
            string apiName = "ReplicateExtendedVariantValues";
            var request = new
            {
                appId = appId,
                appType = "INV",
                storeId = storeId,
                batchSize = batchSize,
                fullReplication = fullReplication,
                lastKey = lastKey,
                maxKey = maxKey
            };
            ReplExtendedVariantValuesResponse response = PostData<ReplExtendedVariantValuesResponse>(request, apiName);
            return response;
        }

        public ReplItemUnitOfMeasureResponse ReplInvItemUOM(string appId, string storeId, string terminalId, int batchSize, bool fullReplication, string lastKey, string maxKey)
        {
            // Units of measure are scoped by both store and terminal, like items.
            string apiName = "ReplInvItemUOM";
            var request = new
            {
                appId = appId,
                appType = "INV",
                storeId = storeId,
                terminalId = terminalId,
                batchSize = batchSize,
                fullReplication = fullReplication,
                lastKey = lastKey,
                maxKey = maxKey
            };
            ReplItemUnitOfMeasureResponse response = PostData<ReplItemUnitOfMeasureResponse>(request, apiName);
            return response;
        }

        public ReplItemVariantRegistrationResponse ReplInvItemVariantRegistration(string appId, string storeId, int batchSize, bool fullReplication, string lastKey, string maxKey)
        {
            // Variant registrations are scoped by store only, with no terminalId.
            string apiName = "ReplicateItemVariantRegistration";
            var request = new
            {
                appId = appId,
                appType = "INV",
                storeId = storeId,
                batchSize = batchSize,
                fullReplication = fullReplication,
                lastKey = lastKey,
                maxKey = maxKey
            };
            ReplItemVariantRegistrationResponse response = PostData<ReplItemVariantRegistrationResponse>(request, apiName);
            return response;
        }

        public ReplItemTrackingCodeResponse ReplInvItemTrackingCodes(string appId, int batchSize, bool fullReplication, string lastKey, string maxKey)
        {
            // Tracking codes carry no store or terminal, so two terminals sending the same keys,
            // batch size and flag post identical payloads.
            string apiName = "ReplicateItemTrackingCode";
            var request = new
            {
                appId = appId,
                appType = "INV",
                batchSize = batchSize,
                fullReplication = fullReplication,
                lastKey = lastKey,
                maxKey = maxKey
            };
            ReplItemTrackingCodeResponse response = PostData<ReplItemTrackingCodeResponse>(request, apiName);
            return response;
        }

        public ReplStaffResponse ReplInvStaff(string appId, string storeId, int batchSize, bool fullReplication, string lastKey, string maxKey)
        {
            // Staff are scoped by store only; the endpoint is ReplicateStaff.
            string apiName = "ReplicateStaff";
            var request = new
            {
                appId = appId,
                appType = "INV",
                storeId = storeId,
                batchSize = batchSize,
                fullReplication = fullReplication,
                lastKey = lastKey,
                maxKey = maxKey
            };
            ReplStaffResponse response = PostData<ReplStaffResponse>(request, apiName);
            return response;
        }

        public ReplStoreResponse ReplInvStores(string appId, string storeId, bool fullReplication, string terminalId)
        {
            // Store replication sends no batchSize, lastKey or maxKey, so each call is one unpaged
            // request. terminalId is the last parameter here, unlike in the batched methods.
            string apiName = "ReplInvStores";
            var request = new
            {
                appId = appId,
                appType = "INV",
                storeId = storeId,
                fullReplication = fullReplication,
                terminalId = terminalId
            };
            ReplStoreResponse response = PostData<ReplStoreResponse>(request, apiName);
            return response;
        }

        public ReplVendorResponse ReplInvVendors(string appId, int batchSize, bool fullReplication, string lastKey, string maxKey)
        {
            // Vendors carry no store or terminal scope, only the app identity and the paging
            // fields.
            string apiName = "ReplInvVendors";
            var request = new
            {
                appId = appId,
                appType = "INV",
                batchSize = batchSize,
                fullReplication = fullReplication,
                lastKey = lastKey,
                maxKey = maxKey
            };
            ReplVendorResponse response = PostData<ReplVendorResponse>(request, apiName);
            return response;
        }

        public ReplInvLocationResponse ReplInvLocations(string appId, string storeId, int batchSize, bool fullReplication, string lastKey, string maxKey)
        {
            // Locations are paged by key and scoped by store.
            string apiName = "ReplInvLocations";
            var request = new
            {
                appId = appId,
                appType = "INV",
                storeId = storeId,
                batchSize = batchSize,
                fullReplication = fullReplication,
                lastKey = lastKey,
                maxKey = maxKey
            };
            ReplInvLocationResponse response = PostData<ReplInvLocationResponse>(request, apiName);
            return response;
        }

        public ReplInvMaskResponse ReplInvMasks(string appId, string storeId, int batchSize, bool fullReplication, string lastKey, string maxKey)
        {
            // Masks and menus below share the store-scoped paged payload; only the endpoint and
            // response type change.
            string apiName = "ReplInvMasks";
            var request = new
            {
                appId = appId,
                appType = "INV",
                storeId = storeId,
                batchSize = batchSize,
                fullReplication = fullReplication,
                lastKey = lastKey,
                maxKey = maxKey
            };
            ReplInvMaskResponse response = PostData<ReplInvMaskResponse>(request, apiName);
            return response;
        }

        public ReplInvMenuResponse ReplInvMenus(string appId, string storeId, int batchSize, bool fullReplication, string lastKey, string maxKey)
        {
            string apiName = "ReplInvMenus";
            var request = new
            {
                appId = appId,
                appType = "INV",
                storeId = storeId,
                batchSize = batchSize,
                fullReplication = fullReplication,
                lastKey = lastKey,
                maxKey = maxKey
            };
            ReplInvMenuResponse response = PostData<ReplInvMenuResponse>(request, apiName);
            return response;
        }

        public ReplPriceResponse ReplicatePrice(string appId, string storeId, int batchSize, bool fullReplication, string lastKey, string maxKey)
        {
            // Prices use the same store-scoped paged payload under ReplicatePrice.
            string apiName = "ReplicatePrice";
            var request = new
            {
                appId = appId,
                appType = "INV",
                storeId = storeId,
                batchSize = batchSize,
                fullReplication = fullReplication,
                lastKey = lastKey,
                maxKey = maxKey
            };
            ReplPriceResponse response = PostData<ReplPriceResponse>(request, apiName);
            return response;
        }

        public ReplCustomerResponse ReplicateCustomer(string appId, string storeId, int batchSize, bool fullReplication, string lastKey, string maxKey)
        {
            // Customers use the same store-scoped paged payload under ReplicateCustomer.
            string apiName = "ReplicateCustomer";
            var request = new
            {
                appId = appId,
                appType = "INV",
                storeId = storeId,
                batchSize = batchSize,
                fullReplication = fullReplication,
                lastKey = lastKey,
                maxKey = maxKey
            };
            ReplCustomerResponse response = PostData<ReplCustomerResponse>(request, apiName);
            return response;
        }

        public Domain.DataModel.Base.Setup.Terminal POSTerminalGetById(string appId, string terminalId)
        {
            string apiName = "POSTerminalGetById";
            // Returns one Terminal rather than a paged response, so there is no batch size or key
            // range.
            var request = new { appId = appId, appType = "INV", terminalId = terminalId };
            Domain.DataModel.Base.Setup.Terminal response = PostData<Domain.DataModel.Base.Setup.Terminal>(request, apiName);
            return response;
        }

        public ReplInvOrderQtyResponse ReplicateOrderQty(string storeId, int batchSize, bool fullReplication, string lastKey, string maxKey)
        {
            // The only batched call here that sends no appId and no appType; store, batch size,
            // flag and keys are all it carries.
            string apiName = "ReplInvOrderQty";
            var request = new
            {
                storeId = storeId,
                batchSize = batchSize,
                fullReplication = fullReplication,
                lastKey = lastKey,
                maxKey = maxKey
            };
            ReplInvOrderQtyResponse response = PostData<ReplInvOrderQtyResponse>(request, apiName);
            return response;
        }
        public string WebRequest(string xmlRequest)
        {
            // CRLF pairs are removed before lone newlines, so no newline survives the next step. A
            // lone carriage return is left in place. For example, <a>\r\n<b x="1"/> becomes <a><b
            // x="1"/> after this step, then <a><b x='1'/> after the quote change. A null
            // xmlRequest throws NullReferenceException here.
            xmlRequest = xmlRequest.Replace("\r\n", "");  // Remove Carriage return and newline
            xmlRequest = xmlRequest.Replace("\n", "");    // Remove newline
            xmlRequest = xmlRequest.Replace("\"", "'");   // Change XML double quote to single quote for Json request

            string apiName = "WebRequest";
            var request = new { xmlRequest = xmlRequest };
            // The reply is returned as the raw string PostData yields; the newline and quote
            // changes are not reversed.
            string xmlResponse = PostData<string>(request, apiName);
            return xmlResponse;
        }
    }
}
