/*
 * Drives a replication run from the entry class Main. ReplicateAll first replicates the terminal
 * record, uses its item filter method to decide which store id master data is requested for, and
 * then runs groups of replicators chosen by ReplicationType. Each group method starts by clearing
 * the last-updated flag through DataSyncRepository and then runs its replicators one after another
 * in a fixed order. An exception from any replicator stops the remaining ones, since no call here
 * catches it.
 */
using MelriVik.Omni.Domain.DataModel.Base.Setup;
using MelriVik.Omni.Inventory.Infrastructure.Data.Sqlite.DataSyncing;
using MelriVik.Omni.Infrastructure.Data.SQLite.Logs;

namespace MelriVik.Omni.Infrastructure.Data.Replication.Inventory
{
    public class Main
    {
        /// <summary>
        /// Application type code passed to the GS1 barcode replication in place of a store and
        /// terminal.
        /// </summary>
        const string appType = "MINV";

        public Main(string deviceId, string url = "", int timeOut = 10)
        {
        }

        /// <summary>
        /// The terminal is replicated on every run, before any group, because its settings shape
        /// the master-data request.
        /// </summary>
        public void ReplicateAll(string appId, string storeId, string terminalId, string deviceId, int batchSize, ReplicationType replicationType)
        {
            TerminalReplication termRepl = new TerminalReplication();
            Terminal term = termRepl.Replicate(appId, storeId, terminalId, batchSize, deviceId);

            // With ItemFilterMethod.NoFilter, master data is requested with an empty store id;
            // every other group always receives storeId.
            string itemStoreId = (term.ItemFilterMethod == ItemFilterMethod.NoFilter ? string.Empty : storeId);

            // Full runs setup, work, master, customer and vendor data in that order.
            if (replicationType == ReplicationType.Full)
            {
                ReplicateSetupData(appId, storeId, terminalId, deviceId, batchSize);
                ReplicateWorkData(appId, storeId, terminalId, batchSize);
                ReplicateMasterData(appId, itemStoreId, terminalId, batchSize);
                ReplicateCustomerData(appId, storeId, terminalId, batchSize);
                ReplicateVendorData(appId, storeId, terminalId, batchSize);
            }
            else if (replicationType == ReplicationType.VendorCustomer)
            {
                ReplicateCustomerData(appId, storeId, terminalId, batchSize);
                ReplicateVendorData(appId, storeId, terminalId, batchSize);
            }
            else if (replicationType == ReplicationType.NoMasterData)
            {
                ReplicateSetupData(appId, storeId, terminalId, deviceId, batchSize);
                ReplicateWorkData(appId, storeId, terminalId, batchSize);
                ReplicateCustomerData(appId, storeId, terminalId, batchSize);
                ReplicateVendorData(appId, storeId, terminalId, batchSize);
            }
        }

        /// <summary>
        /// Clears the last-updated flag and old log entries, then replicates stores, staff and
        /// inventory locations in sequence.
        /// </summary>
        public void ReplicateSetupData(string appId, string storeId, string terminalId, string mobileDeviceId, int batchSize)
        {
            ClearLastUpdatedFlag();
            ClearLog();

            StoreReplication storeRepl = new StoreReplication();
            storeRepl.Replicate(appId, storeId, terminalId, batchSize, mobileDeviceId);

            StaffReplication staffRepl = new StaffReplication();
            staffRepl.Replicate(appId, storeId, terminalId, batchSize, mobileDeviceId);

            LocationReplication locationRepl = new LocationReplication();
            locationRepl.Replicate(appId, storeId, terminalId, batchSize, mobileDeviceId);
        }

        /// <summary>
        /// Customer replication alone, after clearing the last-updated flag.
        /// </summary>
        public void ReplicateCustomerData(string appId, string storeId, string terminalId, int batchSize)
        {
            ClearLastUpdatedFlag();

            CustomerReplication custRepl = new CustomerReplication();
            custRepl.Replicate(appId, storeId, terminalId, batchSize);
        }

        public void ReplicateVendorData(string appId, string storeId, string terminalId, int batchSize)
        {
            ClearLastUpdatedFlag();

            VendorReplication vendorRepl = new VendorReplication();
            vendorRepl.Replicate(appId, storeId, terminalId, batchSize);
        }

        /// <summary>
        /// Refreshes menus and then inventory masks.
        /// </summary>
        public void ReplicateWorkData(string appId, string storeId, string terminalId, int batchSize)
        {
            ClearLastUpdatedFlag();

            MenuHeadersReplication menuRepl = new MenuHeadersReplication();
            menuRepl.Replicate(appId, storeId, terminalId, batchSize);
            
            InventoryMaskReplication inventoryMaskRepl = new InventoryMaskReplication();
            inventoryMaskRepl.Replicate(appId, storeId, terminalId, batchSize);

            ShowProgress();
        }

        /// <summary>
        /// Replicates barcode data, prices, order quantities and variant data before
        /// ItemReplication, which runs last; each replicator gets only the arguments its own
        /// Replicate takes.
        /// </summary>
        public void ReplicateMasterData(string appId, string storeId, string terminalId, int batchSize)
        {
            ClearLastUpdatedFlag();

            BarcodeReplication barcodeRepl = new BarcodeReplication();
            barcodeRepl.Replicate(appId, storeId, terminalId, batchSize);
            ShowProgress();

            BarcodeMaskReplication barcodeMaskRepl = new BarcodeMaskReplication();
            barcodeMaskRepl.Replicate(appId, storeId, terminalId, batchSize);
            ShowProgress();

            BarcodeMaskSegmentReplication barcodeMaskSegmentRepl = new BarcodeMaskSegmentReplication();
            barcodeMaskSegmentRepl.Replicate(appId, storeId, terminalId, batchSize);
            ShowProgress();

            Gs1BarcodeReplication gs1Repl = new Gs1BarcodeReplication();
            // GS1 data is keyed by application type, not by store or terminal.
            gs1Repl.Replicate(appId, appType, batchSize);
            ShowProgress();

            PriceReplication priceRepl = new PriceReplication();
            priceRepl.Replicate(appId, storeId, batchSize);
            ShowProgress();

            OrderQuantityReplication orderQtyRepl = new OrderQuantityReplication();
            // Order quantities are requested by store id alone.
            orderQtyRepl.Replicate(storeId, batchSize);
            ShowProgress();

            ExtendedVariantValuesReplication variantValuesRepl = new ExtendedVariantValuesReplication();
            variantValuesRepl.Replicate(appId, storeId, terminalId, batchSize);
            ShowProgress();

            ItemVariantReplication variantRepl = new ItemVariantReplication();
            variantRepl.Replicate(appId, storeId, terminalId, batchSize);
            ShowProgress();

            ItemUnitOfMeasureReplication uomRepl = new ItemUnitOfMeasureReplication();
            uomRepl.Replicate(appId, storeId, terminalId, batchSize);
            ShowProgress();

            ItemTrackingCodeReplication trackingRepl = new ItemTrackingCodeReplication();
            trackingRepl.Replicate(appId, batchSize);
            ShowProgress();

            ItemReplication itemRepl = new ItemReplication();
            itemRepl.Replicate(appId, storeId, terminalId, batchSize);
            ShowProgress();
        }

        /// <summary>
        /// Opens a new DataSyncRepository on each call and clears its last-updated flag.
        /// </summary>
        private void ClearLastUpdatedFlag()
        {
            DataSyncRepository importRepo = new DataSyncRepository();
            importRepo.ClearLastUpdatedFlag();
        }

        /// <summary>
        /// Removes old entries from the local log through LogRepository.
        /// </summary>
        private void ClearLog()
        {
            LogRepository logRepo = new LogRepository();
            logRepo.DeleteOldLogs();
        }

        private void ShowProgress()
        {
        }

        /// <summary>
        /// The alias members share the values of the first three, so ReplicateAll's three branches
        /// cover every named value.
        /// </summary>
        public enum ReplicationType
        {
            Full, VendorCustomer, NoMasterData,
            // The app's names: the first load and the master data menus run everything, the
            // customer/vendor menus their group, the periodic timer all but master data.
            InitialLoad = Full, Items = Full, CustomerVendor = VendorCustomer, fromFunctions = NoMasterData
        }
    }
}
