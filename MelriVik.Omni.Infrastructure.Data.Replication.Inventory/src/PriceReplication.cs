/*
 * Replicates retail prices in batches from the replication server into the local price import
 * repository, tracking progress under the PriceRetail sync code. Unlike the single-key
 * replications, it carries two keys between passes, lastRecordKey and maxRecordKey. Both are
 * loaded from the previous sync, sent with every request, replaced from each response and saved
 * after each batch. The loop, the retry rules and the exception wrapping otherwise follow the same
 * pattern as the other replications.
 */
using MelriVik.Omni.Domain.DataModel.Base;
using MelriVik.Omni.Domain.DataModel.Base.Replication;
using MelriVik.Omni.Domain.DataModel.Inventory;
using MelriVik.Omni.Domain.DataModel.Inventory.DataSyncs;
using MelriVik.Omni.Domain.DataModel.Inventory.Menus.ActionItems;
using MelriVik.Omni.Domain.DataModel.Inventory.Replication;
using MelriVik.Omni.Infrastructure.Data.SQLite.Inventory.DataImport;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;

namespace MelriVik.Omni.Infrastructure.Data.Replication.Inventory
{
    internal class PriceReplication : BaseReplication
    {
        private PriceImportRepository importRepository;

        public PriceReplication()
        {
            importRepository = new PriceImportRepository();
        }

        public void Replicate(string appId, string storeId, int batchSize)
        {
            DataUpdateType dataUpdateType = DataUpdateType.Full;
            string lastRecordKey = "";
            string maxRecordKey = "";
            int recordsRemaining = 0;
            int repeat = 0;
            TotalCount = 0;
            int totalRecords = 0;

            try
            {
                // Mode choice: no sync record means a fresh full load that clears the table.
                // InitialReplicationDone means incremental mode. Otherwise it is a full load
                // resumed from the saved keys.
                var lastSync = LastDataSync(DataSyncCode.PriceRetail);
                if (lastSync != null && lastSync.InitialReplicationDone)
                    dataUpdateType = DataUpdateType.Incremental;

                if (lastSync != null)
                {
                    lastRecordKey = lastSync.LastRecordKey;
                    maxRecordKey = lastSync.MaxRecordKey;
                }

                do
                {
                    // The table is cleared only before the first request of a fresh full load,
                    // never on a resumed load or in incremental mode.
                    if (dataUpdateType == DataUpdateType.Full
                        && repeat == 0
                        && lastSync == null)
                        DeleteAll();

                    List<ReplPrice> prices = ReplicatePrices(dataUpdateType, appId, storeId, batchSize, ref lastRecordKey, ref maxRecordKey, ref recordsRemaining);

                    SaveToSql(prices);
                    totalRecords += prices.Count();

                    // For example, a first batch of 200 with 800 remaining fixes TotalCount at
                    // 1000. If the first batch is empty, the run stops with TotalCount still 0.
                    if (TotalCount == 0) TotalCount = prices.Count() + recordsRemaining;

                    // Both keys are stored after every batch, so a later call resumes from the
                    // last batch that was saved. The last argument is true only when the server
                    // reports nothing remaining.
                    SaveToDataSync(DataSyncCode.PriceRetail, totalRecords, TotalCount, lastRecordKey, maxRecordKey, dataUpdateType, recordsRemaining == 0);

                    repeat++;
                }
                while (recordsRemaining > 0 && repeat < FAILSAFE_LOOP_ITERATIONS);

                // Thrown only when the loop hit the pass limit and records were still outstanding.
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
                string text = "dataUpdateType: " + dataUpdateType.ToString() + " storeId: " + storeId + " - Exception message: " + ex.Message;

                SaveToLog("PriceReplication.Replicate", text, ex);

                // Here the exception is rethrown with throw;, which keeps it unchanged. Other
                // exception types are wrapped as ReplPriceFailed.
                if (ex is InventoryException)
                {
                    throw;
                }

                throw new InventoryException(InventoryErrorCode.ReplPriceFailed, ex);
            }
        }

        /// <summary>
        /// Fetches one batch using up to retryCounter attempts. An XmlException is thrown
        /// immediately without retrying. Any other failure is retried, and only the failure on the
        /// final attempt propagates.
        /// </summary>
        private List<ReplPrice> ReplicatePrices(DataUpdateType dataUpdateType, string appId, string storeId, int batchSize, ref string lastRecordKey, ref string maxRecordKey, ref int recordsRemaining)
        {
            bool fullReplication = dataUpdateType == DataUpdateType.Full ? true : false;

            List<ReplPrice> prices = new List<ReplPrice>();
            for (int retry = 1; retry <= retryCounter; retry++)
            {
                try //loop replication request sending 1/batchSize request
                {
                    {
                        ReplPriceResponse retail = replicationRepository.ReplicatePrice(appId, storeId, batchSize, fullReplication, lastRecordKey, maxRecordKey);
                        recordsRemaining = retail.RecordsRemaining;
                        lastRecordKey = retail.LastKey;
                        // The max key from the response replaces the caller's value, so the next
                        // request and the saved sync both use it.
                        maxRecordKey = retail.MaxKey;
                        prices.AddRange(retail.Prices);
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

            // Forcing recordsRemaining to 0 on an empty batch makes the caller's loop stop.
            if (prices.Count == 0) recordsRemaining = 0;

            return prices;
        }

        /// <summary>
        /// Saves the batch with up to sqlRetryCounter attempts, stopping after the first success.
        /// </summary>
        private void SaveToSql(List<ReplPrice> data)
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
