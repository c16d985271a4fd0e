/*
 * Copies items from the replication service into the local item import store in batches, scoped by
 * application, store and terminal. Replicate uses the last Items sync record to decide between
 * full and incremental mode and where to resume. It then calls ReplicateItems for each batch, with
 * retries on the service call, and SaveToSql, with retries on the write, and updates the sync
 * record after each batch. The next key and the remaining count pass back through ref parameters
 * and steer the loop.
 */
using System;
using System.Collections.Generic;
using MelriVik.Omni.Domain.DataModel.Base;
using MelriVik.Omni.Domain.DataModel.Base.Replication;
using MelriVik.Omni.Domain.DataModel.Inventory;
using MelriVik.Omni.Domain.DataModel.Inventory.DataSyncs;
using MelriVik.Omni.Domain.DataModel.Inventory.Menus.ActionItems;
using MelriVik.Omni.Domain.Services.Inventory.Replication;
using MelriVik.Omni.Infrastructure.Data.SQLite.Inventory.DataImport;

namespace MelriVik.Omni.Infrastructure.Data.Replication.Inventory
{
    internal class ItemReplication : BaseReplication, IItemReplication
    {
        private ItemImportRepository importRepository;

        public ItemReplication()
            : base()
        {
            importRepository = new ItemImportRepository();
        }

        /// <summary>
        /// Runs until the service reports no items remaining or FAILSAFE_LOOP_ITERATIONS batches
        /// have been processed.
        /// </summary>
        public void Replicate(string appId, string storeId, string terminalId, int batchSize)
        {
            DataUpdateType dataUpdateType = DataUpdateType.Full;
            string lastRecordKey = "";
            int recordsRemaining = 0;
            int cnt = 0;
            TotalCount = 0;
            int totalCount = 0;

            try
            {
                DataSync dataSync = base.LastDataSync(DataSyncCode.Items);
                // Switches to incremental mode only after a completed initial replication. A sync
                // record without it still gives the resume key, so an unfinished full run
                // continues.
                if (dataSync != null && dataSync.InitialReplicationDone)
                {
                    dataUpdateType = DataUpdateType.Incremental;
                }
                if (dataSync != null)
                {
                    lastRecordKey = dataSync.LastRecordKey;
                }

                do
                {
                    // Only a first-ever full run clears existing items, and only before its first
                    // batch.
                    if (dataUpdateType == DataUpdateType.Full && cnt == 0 && dataSync == null)
                        DeleteAll();

                    List<ReplItem> data = ReplicateItems(dataUpdateType, appId, storeId, terminalId, batchSize, ref lastRecordKey, ref recordsRemaining);

                    SaveToSql(data);

                    totalCount += data.Count;
                    // Taken from the first batch only. For example, 500 items with 1500 remaining
                    // gives 2000.
                    if (TotalCount == 0) TotalCount = data.Count + recordsRemaining;
                    // Storing the key after each batch gives a restart point; the completion flag
                    // becomes true when nothing remains.
                    base.SaveToDataSync(DataSyncCode.Items, totalCount, TotalCount, lastRecordKey, string.Empty, dataUpdateType, recordsRemaining == 0);
                    cnt++;
                } while (recordsRemaining > 0 && cnt < FAILSAFE_LOOP_ITERATIONS);

                // The loop hit the iteration cap with items still remaining, so a counter error is
                // raised.
                if (recordsRemaining > 0 && !(cnt < FAILSAFE_LOOP_ITERATIONS))
                    throw new InventoryException(InventoryErrorCode.CounterException);
            }
            catch (DordaViaException)
            {
                throw;
            }
            catch (Exception ex)
            {
                // Other errors are logged with store, terminal and mode. An InventoryException is
                // rethrown, and anything else is wrapped as an item replication failure.
                string message = string.Format("storeId: {0} terminalId: {1} dataUpdateType: {2}", storeId, terminalId, dataUpdateType);
                base.SaveToLog("ItemReplication.Replicate", message, ex);
                if (ex is InventoryException)
                {
                    throw ex;
                }
                else
                {
                    throw new InventoryException(InventoryErrorCode.ItemReplicationFailed, ex);
                }
            }
        }

        /// <summary>
        /// Unlike the fetches for other record types, this request passes terminalId to the
        /// service.
        /// </summary>
        private List<ReplItem> ReplicateItems(DataUpdateType dataUpdateType, string appId, string storeId, string terminalId, int batchSize, ref string lastRecordKey, ref int recordsRemaining)
        {
            bool fullReplication = dataUpdateType == DataUpdateType.Full;
            // Sent as the last request argument; nothing in this method changes it from empty.
            string lastBarcode = "";
            List<ReplItem> retVal = new List<ReplItem>();

            for (int i = 1; i <= retryCounter; i++)
            {
                try
                {
                    ReplItemResponse replResult = base.replicationRepository.ReplInvItems(appId, storeId, terminalId, batchSize, fullReplication, lastRecordKey, lastBarcode);
                    recordsRemaining = replResult.RecordsRemaining;
                    lastRecordKey = replResult.LastKey;
                    retVal.AddRange(replResult.Items);
                    break;
                }
                catch (System.Xml.XmlException xmlEx)
                {
                    // XML errors are rethrown immediately, with no retry.
                    throw xmlEx;
                }
                catch (Exception ex)
                {
                    // Earlier failures are ignored and retried; only the last attempt's error is
                    // thrown.
                    if (i == retryCounter)
                        throw ex;
                }
            }

            // An empty batch ends Replicate's loop by forcing the remaining count to zero.
            if (retVal.Count == 0)
                recordsRemaining = 0;

            return retVal;
        }

        /// <summary>
        /// Retries the save of the whole batch up to sqlRetryCounter times.
        /// </summary>
        private void SaveToSql(List<ReplItem> data)
        {
            for (int i = 1; i <= sqlRetryCounter; i++)
            {
                try
                {
                    importRepository.Save(data);
                    break;
                }
                catch (Exception ex)
                {
                    if (i == sqlRetryCounter)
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
