/*
 * Copies item tracking codes from the replication service into the local import store in batches,
 * scoped only by application id. Replicate reads no earlier sync record: each call runs in full
 * mode from an empty key and clears the table before its first batch. Each batch is fetched by
 * ReplicateItemTrackingCodes, which retries failed calls, and written by SaveToSql, which retries
 * failed saves. Progress is recorded in the sync record after every batch.
 */
using System;
using System.Collections.Generic;
using MelriVik.Omni.Domain.DataModel.Base;
using MelriVik.Omni.Domain.DataModel.Base.Replication;
using MelriVik.Omni.Domain.DataModel.Inventory;
using MelriVik.Omni.Domain.DataModel.Inventory.DataSyncs;
using MelriVik.Omni.Domain.DataModel.Inventory.Menus.ActionItems;
using MelriVik.Omni.Infrastructure.Data.SQLite.Inventory.DataImport;

namespace MelriVik.Omni.Infrastructure.Data.Replication.Inventory
{
    internal class ItemTrackingCodeReplication : BaseReplication
    {
        private ItemTrackingCodeImportRepository importRepository;

        public ItemTrackingCodeReplication()
            : base()
        {
            importRepository = new ItemTrackingCodeImportRepository();
        }

        /// <summary>
        /// Loops until the service reports no codes remaining or the failsafe iteration limit is
        /// reached.
        /// </summary>
        public void Replicate(string appId, int batchSize)
        {
            // Nothing below changes the mode, so every request asks for full data.
            DataUpdateType dataUpdateType = DataUpdateType.Full;
            string lastRecordKey = "";
            int recordsRemaining = 0;
            int cnt = 0;
            TotalCount = 0;
            int totalCount = 0;

            try
            {
                do
                {
                    // The first batch of every call clears the table, because no sync record is
                    // checked.
                    if (dataUpdateType == DataUpdateType.Full && cnt == 0)
                        DeleteAll();

                    List<ReplItemTrackingCode> data = ReplicateItemTrackingCodes(dataUpdateType, appId, batchSize, ref lastRecordKey, ref recordsRemaining);
                    SaveToSql(data);

                    totalCount += data.Count;
                    // Fixed from the first batch. For example, 30 codes with 0 remaining gives 30,
                    // and the loop ends after one pass.
                    if (TotalCount == 0) TotalCount = data.Count + recordsRemaining;
                    // The key and the completion flag are saved per batch under the
                    // ItemTrackingCode code.
                    base.SaveToDataSync(DataSyncCode.ItemTrackingCode, totalCount, TotalCount, lastRecordKey, string.Empty, dataUpdateType, recordsRemaining == 0);
                    cnt++;
                } while (recordsRemaining > 0 && cnt < FAILSAFE_LOOP_ITERATIONS);

                // Raised when the cap stops the loop while codes still remain.
                if (recordsRemaining > 0 && !(cnt < FAILSAFE_LOOP_ITERATIONS))
                    throw new InventoryException(InventoryErrorCode.CounterException);
            }
            catch (DordaViaException)
            {
                throw;
            }
            catch (Exception ex)
            {
                // The log text carries the mode and the exception message. An InventoryException
                // is rethrown; others are wrapped in the tracking code failure code.
                string message = string.Format("dataUpdateType: {0} - Exception message: {1}", dataUpdateType.ToString(), ex.Message);
                base.SaveToLog("ItemTrackingCodeReplication.Replicate", message, ex);
                if (ex is InventoryException)
                {
                    throw ex;
                }
                else
                {
                    throw new InventoryException(InventoryErrorCode.ItemTrackingCodeReplicationFailed, ex);
                }
            }
        }

        /// <summary>
        /// Fetches one batch and passes the new key and remaining count back to Replicate.
        /// </summary>
        private List<ReplItemTrackingCode> ReplicateItemTrackingCodes(DataUpdateType dataUpdateType, string appId, int batchSize, ref string lastRecordKey, ref int recordsRemaining)
        {
            bool fullReplication = dataUpdateType == DataUpdateType.Full;
            List<ReplItemTrackingCode> retVal = new List<ReplItemTrackingCode>();

            for (int i = 1; i <= retryCounter; i++)
            {
                try
                {
                    ReplItemTrackingCodeResponse replResult = base.replicationRepository.ReplInvItemTrackingCodes(appId, batchSize, fullReplication, lastRecordKey, string.Empty);
                    recordsRemaining = replResult.RecordsRemaining;
                    lastRecordKey = replResult.LastKey;
                    retVal.AddRange(replResult.Codes);
                    break;
                }
                catch (System.Xml.XmlException xmlEx)
                {
                    // XML errors end the retries at once.
                    throw xmlEx;
                }
                catch (Exception ex)
                {
                    // Only the error from the final attempt escapes; earlier ones lead to another
                    // try.
                    if (i == retryCounter)
                        throw ex;
                }
            }

            // No codes returned sets remaining to zero, so the outer loop stops.
            if (retVal.Count == 0)
                recordsRemaining = 0;

            return retVal;
        }

        /// <summary>
        /// Each retry saves the full batch again, up to sqlRetryCounter attempts.
        /// </summary>
        private void SaveToSql(List<ReplItemTrackingCode> data)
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
