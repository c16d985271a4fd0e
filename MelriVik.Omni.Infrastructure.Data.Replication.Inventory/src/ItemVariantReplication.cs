/*
 * Copies item variant registrations from the replication service into the local database in
 * batches, resuming from the last saved key. Replicate uses the ItemVariants DataSync entry to
 * pick full or incremental mode, then repeats: fetch a batch through ReplicateItemVariants, which
 * updates the last key and remaining count through ref parameters, save it with SaveToSql, and
 * record progress with SaveToDataSync. Each fetch depends on the key returned by the one before,
 * so the steps run in order. Service calls and database writes both retry, and
 * FAILSAFE_LOOP_ITERATIONS bounds the number of batches.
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
    internal class ItemVariantReplication : BaseReplication, IItemVariantReplication
    {
        /// <summary>
        /// Repository for the local variant-registration rows; Save and DeleteAll go through it.
        /// </summary>
        ItemVariantRegistrationsImportRepository importRepository;

        public ItemVariantReplication()
        {
            importRepository = new ItemVariantRegistrationsImportRepository();
        }

        /// <summary>
        /// Runs a full or incremental pass; TotalCount is reset here so progress figures start
        /// fresh each run.
        /// </summary>
        public void Replicate(string appId, string storeId, string terminalId, int batchSize)
        {
            DataUpdateType dataUpdateType = DataUpdateType.Full;
            string lastKey = string.Empty;
            int recordsRemaining = 0;
            int loopCounter = 0;
            TotalCount = 0;
            int currentCount = 0;

            try
            {
                //Get dataUpdateType
                DataSync dataSync = LastDataSync(DataSyncCode.ItemVariants);
                // Only a sync record whose initial replication is done switches to Incremental; a
                // missing or unfinished record keeps Full.
                if (dataSync != null && dataSync.InitialReplicationDone)
                {
                    dataUpdateType = DataUpdateType.Incremental;
                }

                // A partly finished first load keeps its saved key and, because the table is
                // cleared only when dataSync is null, also keeps its imported rows.
                if (dataSync != null)
                {
                    lastKey = dataSync.LastRecordKey;
                }

                //Loop while records remain
                //Data architecture ensures remaining records get replicated and will be the same old and new records at each loop
                do
                {
                    //For full replication, delete all data
                    //do this here to minimize the table empty time, but will still be missing data in the middle of the replication
                    if (dataUpdateType == DataUpdateType.Full && loopCounter == 0 && dataSync == null)
                        DeleteAll();

                    List<ReplItemVariantRegistration> replItems = ReplicateItemVariants(dataUpdateType, appId, storeId, batchSize, ref lastKey, ref recordsRemaining);
                    SaveToSql(replItems);

                    currentCount += replItems.Count();

                    // Set once from the first batch, e.g. 300 fetched plus 900 remaining gives
                    // TotalCount 1200; later batches only add to currentCount.
                    if (TotalCount == 0)
                        TotalCount = replItems.Count() + recordsRemaining;

                    // Progress and the new last key are saved after every batch; the last argument
                    // reports whether the service said nothing remains.
                    SaveToDataSync(DataSyncCode.ItemVariants, currentCount, TotalCount, lastKey, String.Empty, dataUpdateType, recordsRemaining == 0);

                    loopCounter++;
                    if (recordsRemaining <= 0)
                        break;
                    if (loopCounter >= FAILSAFE_LOOP_ITERATIONS)
                        break;
                }
                while (true);

                // The fail-safe error is raised only if rows were still outstanding when the
                // iteration cap stopped the loop.
                if (recordsRemaining > 0 && loopCounter >= FAILSAFE_LOOP_ITERATIONS)
                {
                    throw new InventoryException(InventoryErrorCode.replicationFailSafeError);
                }

            }
            catch (DordaViaException)
            {
                // DordaViaException is rethrown without logging or wrapping.
                throw;
            }
            catch (Exception ex)
            {
                string logMessage = string.Format("storeId: {0} terminalId: {1} dataUpdateType: {2}", storeId, terminalId, dataUpdateType);

                SaveToLog("ItemVariantReplication.Replicate", logMessage, ex);

                // An InventoryException keeps its own error code; other failures are logged and
                // wrapped as replicationItemVariantError.
                if (ex is InventoryException)
                {
                    throw ex;
                }
                else
                {
                    throw new InventoryException(InventoryErrorCode.replicationItemVariantError, ex);
                }
            }
        }

        /// <summary>
        /// Fetches one batch after lastRecordKey and writes the returned key and remaining count
        /// back to the caller; unlike the unit-of-measure call, no terminalId is sent.
        /// </summary>
        private List<ReplItemVariantRegistration> ReplicateItemVariants(DataUpdateType dataUpdateType, string appId, string storeId, int batchSize, ref string lastRecordKey, ref int recordsRemaining)
        {
            bool fullReplication = (dataUpdateType == DataUpdateType.Full) ? true : false;

            List<ReplItemVariantRegistration> entitiesToImport = new List<ReplItemVariantRegistration>();
            // Up to retryCounter attempts; the first success ends the loop and the last failure is
            // rethrown.
            for (int retryCount = 1; retryCount <= retryCounter; retryCount++)
            {
                try
                {
                    ReplItemVariantRegistrationResponse omniServiceResponse = replicationRepository.ReplInvItemVariantRegistration(appId, storeId, batchSize, fullReplication, lastRecordKey, String.Empty);

                    recordsRemaining = omniServiceResponse.RecordsRemaining;
                    lastRecordKey = omniServiceResponse.LastKey;

                    entitiesToImport.AddRange(omniServiceResponse.ItemVariantRegistrations);

                    //If successful, break out of loop; otherwise loop
                    break;
                }
                catch (XmlException xmlex)
                {
                    // An XML parse failure is not retried.
                    throw xmlex;  //No reason to retry
                }
                catch (Exception ex)
                {
                    if (retryCount == retryCounter)
                        throw ex;
                    else
                        continue;
                }
            }

            // An empty batch sets recordsRemaining to 0, which ends Replicate's loop instead of
            // letting it spin until the fail-safe.
            if (entitiesToImport.Count == 0)
                recordsRemaining = 0;

            return entitiesToImport;
        }

        /// <summary>
        /// Retries the same list up to sqlRetryCounter times and rethrows the last error.
        /// </summary>
        private void SaveToSql(List<ReplItemVariantRegistration> data)
        {
            //To deal with database lock errors, try several times
            for (int retryCount = 1; retryCount <= sqlRetryCounter; retryCount++)
            {
                try
                {
                    importRepository.Save(data);
                    break;
                }
                catch (Exception ex)
                {
                    if (retryCount == sqlRetryCounter)
                        throw ex;
                    else
                        continue;
                }
            }
        }

        /// <summary>
        /// Called only at the start of a Full run with no existing sync record.
        /// </summary>
        internal void DeleteAll()
        {
            importRepository.DeleteAll();
        }
    }
}
