/*
 * Copies item unit-of-measure records from the replication service into the local import tables in
 * batches, recording progress after each batch. Replicate reads the last DataSync entry for
 * UnitOfMeasures to choose full or incremental mode and the key to start from. It then loops:
 * ReplicateItemVariants fetches one batch and hands back the new last key and remaining count
 * through ref parameters, SaveToSql writes the batch, and SaveToDataSync stores the progress. Each
 * fetch starts from the key the previous one returned, so these steps must run in this order. Both
 * the fetch and the save retry, and FAILSAFE_LOOP_ITERATIONS caps the loop.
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
    internal class ItemUnitOfMeasureReplication : BaseReplication, IItemUnitOfMeasureReplication
    {
        /// <summary>
        /// Owns the writes and the delete-all for the local unit-of-measure rows; created once per
        /// instance in the constructor.
        /// </summary>
        UnitOfMeasuresImportRepository importRepository;

        public ItemUnitOfMeasureReplication()
        {
            importRepository = new UnitOfMeasuresImportRepository();
        }

        /// <summary>
        /// Runs one replication pass and resets TotalCount to 0 at the start, so a reused instance
        /// reports progress only for the current run.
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
                DataSync dataSync = LastDataSync(DataSyncCode.UnitOfMeasures);
                // Incremental mode needs a sync record that has finished an initial replication;
                // with no record, or one still mid-way through its first load, the mode stays
                // Full.
                if (dataSync != null && dataSync.InitialReplicationDone)
                {
                    dataUpdateType = DataUpdateType.Incremental;
                }

                // The saved key is taken even in Full mode, so an interrupted first load resumes
                // where it stopped; because the table is cleared only when dataSync is null, such
                // a resume keeps the rows already imported.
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

                    List<ReplItemUnitOfMeasure> replItems = ReplicateItemVariants(dataUpdateType, appId, storeId, terminalId, batchSize, ref lastKey, ref recordsRemaining);
                    SaveToSql(replItems);

                    currentCount += replItems.Count();

                    // TotalCount is fixed by the first batch only, e.g. 500 rows returned with
                    // 1200 remaining gives 1700, while currentCount grows by each batch's size.
                    if (TotalCount == 0)
                        TotalCount = replItems.Count() + recordsRemaining;

                    // The final argument is true only once the service reports nothing remaining,
                    // and the last key is stored after every batch so a failed run can restart
                    // from it.
                    SaveToDataSync(DataSyncCode.UnitOfMeasures, currentCount, TotalCount, lastKey, String.Empty, dataUpdateType, recordsRemaining == 0);

                    loopCounter++;
                    if (recordsRemaining <= 0)
                        break;
                    if (loopCounter >= FAILSAFE_LOOP_ITERATIONS)
                        break;
                }
                while (true);

                // Throws only when the cap was reached with records still outstanding; a run that
                // ends exactly at the cap with nothing remaining succeeds.
                if (recordsRemaining > 0 && loopCounter >= FAILSAFE_LOOP_ITERATIONS)
                {
                    throw new InventoryException(InventoryErrorCode.replicationFailSafeError);
                }

            }
            catch (DordaViaException)
            {
                // DordaViaException passes up unchanged, neither logged nor wrapped.
                throw;
            }
            catch (Exception ex)
            {
                string logMessage = string.Format("storeId: {0} terminalId: {1} dataUpdateType: {2}", storeId, terminalId, dataUpdateType);

                SaveToLog("ItemUnitOfMeasureReplication.Replicate", logMessage, ex);

                // InventoryException, including the fail-safe error raised above, is rethrown as
                // it is; any other exception is logged and wrapped as replicationItemUOMError.
                if (ex is InventoryException)
                {
                    throw ex;
                }
                else
                {
                    throw new InventoryException(InventoryErrorCode.replicationItemUOMError, ex);
                }
            }
        }

        /// <summary>
        /// Makes one service call for a batch of up to batchSize rows after lastRecordKey, and
        /// overwrites both ref values with what the service returns.
        /// </summary>
        private List<ReplItemUnitOfMeasure> ReplicateItemVariants(DataUpdateType dataUpdateType, string appId, string storeId, string terminalId, int batchSize, ref string lastRecordKey, ref int recordsRemaining)
        {
            bool fullReplication = (dataUpdateType == DataUpdateType.Full) ? true : false;

            List<ReplItemUnitOfMeasure> entitiesToImport = new List<ReplItemUnitOfMeasure>();
            // Tries up to retryCounter times; only the error from the last attempt reaches the
            // caller.
            for (int retryCount = 1; retryCount <= retryCounter; retryCount++)
            {
                try
                {
                    ReplItemUnitOfMeasureResponse omniServiceResponse = replicationRepository.ReplInvItemUOM(appId, storeId, terminalId, batchSize, fullReplication, lastRecordKey, String.Empty);

                    recordsRemaining = omniServiceResponse.RecordsRemaining;
                    lastRecordKey = omniServiceResponse.LastKey;

                    entitiesToImport.AddRange(omniServiceResponse.ItemUnitOfMeasures);

                    //If successful, break out of loop; otherwise loop
                    break;
                }
                catch (XmlException xmlex)
                {
                    // Malformed XML is rethrown at once, since repeating the same request would
                    // not change the response.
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

            // An empty batch forces recordsRemaining to 0, so Replicate stops even if the service
            // still reports rows; without this it would keep fetching nothing until the fail-safe
            // threw.
            if (entitiesToImport.Count == 0)
                recordsRemaining = 0;

            return entitiesToImport;
        }

        /// <summary>
        /// Saves the whole batch up to sqlRetryCounter times and passes the same list to each
        /// attempt; the last failure is rethrown.
        /// </summary>
        private void SaveToSql(List<ReplItemUnitOfMeasure> data)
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
        /// Used by Replicate only on the first iteration of a Full run that has no sync record.
        /// </summary>
        internal void DeleteAll()
        {
            importRepository.DeleteAll();
        }
    }
}
