/*
 * Copies extended variant values from the replication service into the local import store one
 * batch at a time, and records progress after each batch. Replicate reads the last sync record to
 * pick full or incremental mode and a resume key. It then loops: ReplicateExtVariantValues fetches
 * and converts a batch with retries, SaveToSql writes it with its own retries, and the base class
 * sync record is updated. The key and the remaining count come back through ref parameters and
 * decide the next request and when the loop ends.
 */
using System;
using System.Collections.Generic;
using MelriVik.Omni.Domain.DataModel.Base;
using MelriVik.Omni.Domain.DataModel.Base.Replication;
using MelriVik.Omni.Domain.DataModel.Base.Retail;
using MelriVik.Omni.Domain.DataModel.Inventory;
using MelriVik.Omni.Domain.DataModel.Inventory.DataSyncs;
using MelriVik.Omni.Domain.DataModel.Inventory.Menus.ActionItems;
using MelriVik.Omni.Domain.Services.Inventory.Replication;
using MelriVik.Omni.Infrastructure.Data.SQLite.Inventory.DataImport;

namespace MelriVik.Omni.Infrastructure.Data.Replication.Inventory
{
    internal class ExtendedVariantValuesReplication : BaseReplication, IExtendedVariantValuesReplication
    {
        private ExtendedVariantValuesImportRepository importRepository;

        public ExtendedVariantValuesReplication()
            : base()
        {
            importRepository = new ExtendedVariantValuesImportRepository();
        }

        /// <summary>
        /// Requests batches until the service reports none remaining or FAILSAFE_LOOP_ITERATIONS is
        /// reached; terminalId appears only in the log message.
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
                DataSync dataSync = base.LastDataSync(DataSyncCode.ExtendedVariantValues);
                // Incremental mode needs a sync record with InitialReplicationDone set. A record
                // without that flag keeps Full mode but still supplies its key, so an interrupted
                // full run resumes where it stopped.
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
                    // The table is cleared only when no sync record exists, so a resumed full run
                    // keeps the rows that earlier calls saved.
                    if (dataUpdateType == DataUpdateType.Full && cnt == 0 && dataSync == null)
                        DeleteAll();

                    List<ExtendedVariant> data = ReplicateExtVariantValues(dataUpdateType, appId, storeId, batchSize, ref lastRecordKey, ref recordsRemaining);

                    SaveToSql(data);

                    totalCount += data.Count;
                    // This is set once, from the first batch. For example, 100 rows received with
                    // 250 remaining gives 350, and later batches leave it unchanged.
                    if (TotalCount == 0) TotalCount = data.Count + recordsRemaining;
                    // Saving after every batch stores the newest key as a resume point if a later
                    // batch fails; the last argument marks the run complete when nothing remains.
                    base.SaveToDataSync(DataSyncCode.ExtendedVariantValues, totalCount, TotalCount, lastRecordKey, string.Empty, dataUpdateType, recordsRemaining == 0);
                    cnt++;
                } while (recordsRemaining > 0 && cnt < FAILSAFE_LOOP_ITERATIONS);

                // Reaching the iteration cap with rows still remaining is reported as a counter
                // error.
                if (recordsRemaining > 0 && !(cnt < FAILSAFE_LOOP_ITERATIONS))
                    throw new InventoryException(InventoryErrorCode.CounterException);
            }
            catch (DordaViaException)
            {
                throw;
            }
            catch (Exception ex)
            {
                string message = string.Format("storeId: {0} terminalId: {1} dataUpdateType: {2}", storeId, terminalId, dataUpdateType);
                base.SaveToLog("ExtendedVariantValuesReplication.Replicate", message, ex);
                // Other failures are logged with store, terminal and mode. An InventoryException
                // keeps its own code, and anything else is wrapped as a replication failure.
                if (ex is InventoryException)
                {
                    throw ex;
                }
                else
                {
                    throw new InventoryException(InventoryErrorCode.ExtendedVariantValuesReplicationFailed, ex);
                }
            }
        }

        /// <summary>
        /// Updates the caller's key and remaining count only after a response has been fully
        /// converted.
        /// </summary>
        private List<ExtendedVariant> ReplicateExtVariantValues(DataUpdateType dataUpdateType, string appId, string storeId, int batchSize, ref string lastRecordKey, ref int recordsRemaining)
        {
            bool fullReplication = dataUpdateType == DataUpdateType.Full;
            List<ExtendedVariant> retVal = new List<ExtendedVariant>();

            for (int i = 1; i <= retryCounter; i++)
            {
                try
                {
                    // Clearing on each attempt drops rows converted before a failed attempt, so a
                    // retry does not add them twice.
                    retVal.Clear();
                    ReplExtendedVariantValuesResponse replResult = base.replicationRepository.ReplInvExtendedVariantValues(appId, storeId, batchSize, fullReplication, lastRecordKey, string.Empty);

                    foreach(ReplExtendedVariantValue vv in replResult.ExtendedVariantValue)
                    {
                        ExtendedVariant item = new ExtendedVariant();
                        // An empty Dimensions leaves Dimension at its default. A non-numeric value
                        // makes Convert.ToInt32 throw, which counts as a failed attempt.
                        if (!string.IsNullOrEmpty(vv.Dimensions))
                        {
                            item.Dimension = Convert.ToInt32(vv.Dimensions);
                        }
                        item.Code = vv.Code;
                        item.FrameworkCode = vv.FrameworkCode;
                        item.ItemId = vv.ItemId;
                        item.LogicalOrder = vv.LogicalOrder;
                        item.Value = vv.Value;
                        retVal.Add(item);
                    }

                    recordsRemaining = replResult.RecordsRemaining;
                    lastRecordKey = replResult.LastKey;
                    break;
                }
                catch (System.Xml.XmlException xmlEx)
                {
                    throw xmlEx;
                }
                catch (Exception ex)
                {
                    // Errors are swallowed until the last attempt; with retryCounter 3, the third
                    // failure is thrown.
                    if (i == retryCounter)
                        throw ex;
                }
            }

            // An empty batch forces the count to zero, so Replicate's loop ends even if the
            // service still reports rows remaining.
            if (retVal.Count == 0)
                recordsRemaining = 0;

            return retVal;
        }

        /// <summary>
        /// On each retry, the whole batch is saved again.
        /// </summary>
        private void SaveToSql(List<ExtendedVariant> data)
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
