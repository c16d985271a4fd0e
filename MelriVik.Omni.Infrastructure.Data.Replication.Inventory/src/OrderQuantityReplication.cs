/*
 * Copies order quantity records from the replication server into the local import repository in
 * batches, saving a data-sync record after each batch so a later run can resume. Replicate picks
 * full or incremental mode from the last sync, then loops. In each pass, ReplicateOrderQuantities
 * fetches one batch and moves lastRecordKey and recordsRemaining forward through ref parameters,
 * and SaveToSql stores the batch. The loop ends when nothing remains or the failsafe pass limit is
 * reached.
 */
using MelriVik.Omni.Domain.DataModel.Base;
using MelriVik.Omni.Domain.DataModel.Base.Replication;
using MelriVik.Omni.Domain.DataModel.Base.Setup;
using MelriVik.Omni.Domain.DataModel.Inventory;
using MelriVik.Omni.Domain.DataModel.Inventory.DataSyncs;
using MelriVik.Omni.Domain.DataModel.Inventory.Menus.ActionItems;
using MelriVik.Omni.Domain.DataModel.Inventory.Replication;
using MelriVik.Omni.Infrastructure.Data.SQLite.Inventory.DataImport;
using System;
using System.Collections.Generic;
using System.Xml;

namespace MelriVik.Omni.Infrastructure.Data.Replication.Inventory
{
    internal class OrderQuantityReplication : BaseReplication
    {
        private OrderQuantityImportRepository importRepository;

        public OrderQuantityReplication()
        {
            importRepository = new OrderQuantityImportRepository();
        }

        public void Replicate(string storeId, int batchSize)
        {
            DataUpdateType dataUpdateType = DataUpdateType.Full;
            string lastRecordKey = "";
            int recordsRemaining = 0;
            int repeat = 0;
            TotalCount = 0;
            int totalRecords = 0;

            try
            {
                // No saved sync means a fresh full load. A sync with InitialReplicationDone means
                // incremental mode. A sync without it means a full load that resumes from its
                // saved key.
                var lastSync = LastDataSync(DataSyncCode.OrderQuantity);
                if (lastSync != null && lastSync.InitialReplicationDone)
                    dataUpdateType = DataUpdateType.Incremental;

                if (lastSync != null)
                {
                    lastRecordKey = lastSync.LastRecordKey;
                }

                do
                {
                    // The table is wiped only on the first pass of a fresh full load, so a resumed
                    // full load keeps the rows an earlier run already saved.
                    if (dataUpdateType == DataUpdateType.Full
                        && repeat == 0
                        && lastSync == null)
                        DeleteAll();

                    List<ReplInvOrderQty> orderQtylist = ReplicateOrderQuantities(dataUpdateType, storeId, batchSize, ref lastRecordKey, ref recordsRemaining);

                    SaveToSql(orderQtylist);
                    totalRecords += orderQtylist.Count;

                    // Set once, from the first pass that gives a nonzero sum. For example, 100
                    // items with 250 remaining gives 350.
                    if (TotalCount == 0) TotalCount = orderQtylist.Count + recordsRemaining;

                    // Progress is recorded after every batch, so a failure later in the run leaves
                    // the last saved key for the next call. The final flag is true only on the
                    // pass that ends the loop.
                    SaveToDataSync(DataSyncCode.OrderQuantity, totalRecords, TotalCount, lastRecordKey, string.Empty, dataUpdateType, recordsRemaining == 0);

                    repeat++;
                }
                while (recordsRemaining > 0 && repeat < FAILSAFE_LOOP_ITERATIONS);

                // Reached only when the server still reports records after the maximum number of
                // passes.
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
                string text = string.Format("dataUpdateType: {0} storeId: {1} - Exception message: {2}", dataUpdateType.ToString(), storeId, ex.Message);

                SaveToLog("OrderQuantityReplication.Replicate", text, ex);

                // Inventory errors keep their own code. Anything else is wrapped as
                // ReplOrderQtyFailed, with the original as the inner exception.
                if (ex is InventoryException)
                {
                    throw ex;
                }

                throw new InventoryException(InventoryErrorCode.ReplOrderQtyFailed, ex);
            }
        }

        /// <summary>
        /// Makes up to retryCounter attempts for one batch. An XmlException fails at once. Other
        /// exceptions are swallowed until the last attempt, so with retryCounter 3 only the third
        /// failure is thrown.
        /// </summary>
        private List<ReplInvOrderQty> ReplicateOrderQuantities(DataUpdateType dataUpdateType, string storeId, int batchSize, ref string lastRecordKey, ref int recordsRemaining)
        {
            bool fullReplication = dataUpdateType == DataUpdateType.Full ? true : false;
            List<ReplInvOrderQty> orderQtyList = new List<ReplInvOrderQty>();

            for (int retry = 1; retry <= retryCounter; retry++)
            {
                try //loop replication request sending 1/batchSize request
                {
                    {
                        ReplInvOrderQtyResponse retail = replicationRepository.ReplicateOrderQty(storeId, batchSize, fullReplication, lastRecordKey, string.Empty);
                        recordsRemaining = retail.RecordsRemaining;
                        lastRecordKey = retail.LastKey;
                        orderQtyList.AddRange(retail.Items);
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

            // An empty batch ends the run even if the server still reports records remaining,
            // which keeps Replicate from looping with no data.
            if (orderQtyList.Count == 0) recordsRemaining = 0;

            return orderQtyList;
        }


        /// <summary>
        /// Retries saving the whole batch up to sqlRetryCounter times and throws only the last
        /// failure.
        /// </summary>
        private void SaveToSql(List<ReplInvOrderQty> data)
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
