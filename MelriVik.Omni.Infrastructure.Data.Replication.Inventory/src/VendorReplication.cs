/*
 * Pulls vendor records from the replication server into the local vendor import repository in
 * batches, saving progress under the Vendor sync code. Replicate chooses the mode from the last
 * sync and loops. ReplicateVendors requests one batch for the app and advances lastRecordKey and
 * recordsRemaining through ref parameters. SaveToSql stores the batch and SaveToDataSync records
 * the key. The loop ends when the server reports nothing left or the failsafe limit is hit.
 */
using MelriVik.Omni.Domain.DataModel.Base;
using MelriVik.Omni.Domain.DataModel.Base.Replication;
using MelriVik.Omni.Domain.DataModel.Inventory;
using MelriVik.Omni.Domain.DataModel.Inventory.DataSyncs;
using MelriVik.Omni.Domain.DataModel.Inventory.Menus.ActionItems;
using MelriVik.Omni.Domain.DataModel.Inventory.Replication;
using MelriVik.Omni.Domain.Services.Inventory.Replication;
using MelriVik.Omni.Infrastructure.Data.SQLite.Inventory.DataImport;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;

namespace MelriVik.Omni.Infrastructure.Data.Replication.Inventory
{
    internal class VendorReplication : BaseReplication, IVendorReplication
    {
        private VendorImportRepository importRepository;

        public VendorReplication()
        {
            importRepository = new VendorImportRepository();
        }

        /// <summary>
        /// Vendors are requested by appId and batchSize only. storeId and terminalId appear just in
        /// the failure log.
        /// </summary>
        public void Replicate(string appId, string storeId, string terminalId, int batchSize)
        {
            DataUpdateType dataUpdateType = DataUpdateType.Full;
            string lastRecordKey = "";
            int recordsRemaining = 0;
            int repeat = 0;
            TotalCount = 0;
            int totalRecords = 0;

            try
            {
                // No sync record means a fresh full load. InitialReplicationDone means
                // incremental. A record without that flag resumes a full load from its stored key
                // without clearing.
                var lastSync = LastDataSync(DataSyncCode.Vendor);
                if (lastSync != null && lastSync.InitialReplicationDone)
                    dataUpdateType = DataUpdateType.Incremental;

                if (lastSync != null)
                {
                    lastRecordKey = lastSync.LastRecordKey;
                }

                do
                {
                    // The wipe happens only before the first request of a fresh full load, so
                    // partial results from an interrupted run are kept when it resumes.
                    if (dataUpdateType == DataUpdateType.Full
                        && repeat == 0
                        && lastSync == null)
                        DeleteAll();

                    List<ReplVendor> vendors = ReplicateVendors(dataUpdateType, appId, batchSize, ref lastRecordKey, ref recordsRemaining);

                    SaveToSql(vendors);
                    totalRecords += vendors.Count();

                    // Fixed at the first nonzero total. For example, 300 fetched and 700 remaining
                    // gives 1000, while later passes only add to totalRecords.
                    if (TotalCount == 0) TotalCount = vendors.Count() + recordsRemaining;

                    // Written after each batch so the next call can carry on from the last saved
                    // key. The final flag is true on the pass where nothing remains.
                    SaveToDataSync(DataSyncCode.Vendor, totalRecords, TotalCount, lastRecordKey, string.Empty, dataUpdateType, recordsRemaining == 0);

                    repeat++;
                }
                while (recordsRemaining > 0 && repeat < FAILSAFE_LOOP_ITERATIONS);

                // Only possible when the pass limit ran out with records still outstanding.
                if (recordsRemaining > 0 && repeat >= FAILSAFE_LOOP_ITERATIONS)  //too many loops, repeated 500 times
                {
                    throw new InventoryException(InventoryErrorCode.EndlessRepeatInReplication);
                }
            }
            catch (DordaViaException)
            {
                throw; //already handled
            }
            catch (Exception ex)
            {
                string text = string.Format("storeId: {0} terminalId: {1} dataUpdateType: {2}", storeId, terminalId, dataUpdateType);

                SaveToLog("VendorReplication.Replicate", text, ex);

                // Existing inventory errors are logged and rethrown. Any other error becomes
                // ReplVendorFailed, with the cause as the inner exception.
                if (ex is InventoryException)
                {
                    throw ex;
                }

                throw new InventoryException(InventoryErrorCode.ReplVendorFailed, ex);
            }
        }

        /// <summary>
        /// Up to retryCounter attempts are made. An XmlException ends the method immediately. Other
        /// errors are thrown only when the final attempt fails.
        /// </summary>
        private List<ReplVendor> ReplicateVendors(DataUpdateType dataUpdateType, string appId, int batchSize, ref string lastRecordKey, ref int recordsRemaining)
        {
            bool fullReplication = dataUpdateType == DataUpdateType.Full ? true : false;

            List<ReplVendor> vendors = new List<ReplVendor>();
            for (int retry = 1; retry <= retryCounter; retry++)
            {
                try //loop replication request sending 1/batchSize request
                {
                    {
                        ReplVendorResponse retail = replicationRepository.ReplInvVendors(appId, batchSize, fullReplication, lastRecordKey, string.Empty);
                        recordsRemaining = retail.RecordsRemaining;
                        lastRecordKey = retail.LastKey;
                        vendors.AddRange(retail.Vendors);
                    }
                    break;
                }
                catch (XmlException)
                {
                    throw;  //do not retry
                }
                catch (Exception ex)
                {
                    if (retry == retryCounter)
                        throw ex;
                }
            }

            // An empty batch sets recordsRemaining to 0 so the caller's loop cannot spin with no
            // data.
            if (vendors.Count == 0) recordsRemaining = 0;

            return vendors;
        }

        /// <summary>
        /// The batch is saved with up to sqlRetryCounter attempts, and only the failure on the last
        /// attempt propagates.
        /// </summary>
        private void SaveToSql(List<ReplVendor> data)
        {
            for (int retry = 1; retry <= sqlRetryCounter; retry++)
            {
                try //sql saves are with retry
                {
                    importRepository.Save(data);
                    break;
                }
                catch (Exception ex)
                {
                    if (retry == sqlRetryCounter)
                        throw ex;
                }
            }
        }

        internal void DeleteAll()
        {
            importRepository.DeleteAll();
        }

    }

}
