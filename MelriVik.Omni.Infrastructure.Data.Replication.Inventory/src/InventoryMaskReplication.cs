/*
 * Copies inventory masks, together with the counting areas each mask carries, into two local
 * import repositories. Replicate holds the mask repository's MaskSemaphone for the whole run, so
 * other mask work waits until the copy finishes. Unlike sync-driven replications, it reads no
 * previous sync record: every call starts in full mode from an empty key and clears both tables
 * before the first batch. ReplicateInventoryMasks fetches batches with retries, SaveToSql writes
 * masks and then their areas, and the sync record is updated after each batch.
 */
using System;
using System.Collections.Generic;
using MelriVik.Omni.Domain.DataModel.Base;
using MelriVik.Omni.Domain.DataModel.Base.Replication;
using MelriVik.Omni.Domain.DataModel.Inventory;
using MelriVik.Omni.Domain.DataModel.Inventory.DataSyncs;
using MelriVik.Omni.Domain.DataModel.Inventory.Menus.ActionItems;
using MelriVik.Omni.Domain.DataModel.Inventory.Replication;
using MelriVik.Omni.Domain.Services.Inventory.Replication;
using MelriVik.Omni.Infrastructure.Data.SQLite.Inventory.DataImport;

namespace MelriVik.Omni.Infrastructure.Data.Replication.Inventory
{
    internal class InventoryMaskReplication : BaseReplication, IInventoryMaskReplication
    {
        private InventoryMasksImportRepository importRepository;
        private CountingAreaImportRepository importAreaRepository;

        public InventoryMaskReplication()
            : base()
        {
            importRepository = new InventoryMasksImportRepository();
            importAreaRepository = new CountingAreaImportRepository();
        }

        /// <summary>
        /// The semaphore is taken before the try block, so the finally block releases it only after
        /// a successful wait, even when replication throws.
        /// </summary>
        public void Replicate(string appId, string storeId, string terminalId, int batchSize)
        {
            // Mode is never changed below, so each batch request asks for full data.
            DataUpdateType dataUpdateType = DataUpdateType.Full;
            string lastRecordKey = "";
            int recordsRemaining = 0;
            int cnt = 0;
            TotalCount = 0;
            int totalCount = 0;

            //... Lock other functionality
            SQLite.Inventory.Masks.MaskRepository.MaskSemaphone.Wait();
            try
            {
                do
                {
                    // Both masks and counting areas are cleared at the start of every call, so the
                    // tables hold only this run's data.
                    if (dataUpdateType == DataUpdateType.Full && cnt == 0)
                        DeleteAll();

                    List<ReplInvMask> data = ReplicateInventoryMasks(dataUpdateType, appId, storeId, batchSize, ref lastRecordKey, ref recordsRemaining);
                    SaveToSql(data);

                    totalCount += data.Count;
                    // Set from the first batch. For example, 20 masks with 40 remaining gives 60.
                    if (TotalCount == 0) TotalCount = data.Count + recordsRemaining;
                    // Progress is recorded per batch; the flag is true once nothing remains.
                    base.SaveToDataSync(DataSyncCode.InventoryMask, totalCount, TotalCount, lastRecordKey, string.Empty, dataUpdateType, recordsRemaining == 0);
                    cnt++;
                } while (recordsRemaining > 0 && cnt < FAILSAFE_LOOP_ITERATIONS);

                // If the failsafe cap stops the loop with masks left, a counter error is raised
                // instead of returning normally.
                if (recordsRemaining > 0 && !(cnt < FAILSAFE_LOOP_ITERATIONS))
                    throw new InventoryException(InventoryErrorCode.CounterException);

            }
            catch (DordaViaException)
            {
                throw;
            }
            catch (Exception ex)
            {
                // Failures are logged with store, terminal and mode. An InventoryException is
                // rethrown; other errors are wrapped in the mask failure code.
                string message = string.Format("storeId: {0} terminalId: {1} dataUpdateType: {2}", storeId, terminalId, dataUpdateType);
                base.SaveToLog("MaskReplication.Replicate", message, ex);
                if (ex is InventoryException)
                {
                    throw ex;
                }
                else
                {
                    throw new InventoryException(InventoryErrorCode.InventoryMaskReplicationFailed, ex);
                }
            }
            finally
            {
                //... Remove lock on other functionality
                SQLite.Inventory.Masks.MaskRepository.MaskSemaphone.Release();
            }
        }

        /// <summary>
        /// Requests one batch of masks, retrying failed calls up to retryCounter times, and returns
        /// the new key and remaining count through the ref parameters.
        /// </summary>
        private List<ReplInvMask> ReplicateInventoryMasks(DataUpdateType dataUpdateType, string appId, string storeId, int batchSize, ref string lastRecordKey, ref int recordsRemaining)
        {
            bool fullReplication = dataUpdateType == DataUpdateType.Full;
            List<ReplInvMask> retVal = new List<ReplInvMask>();

            for (int i = 1; i <= retryCounter; i++)
            {
                try
                {
                    ReplInvMaskResponse replResult = base.replicationRepository.ReplInvMasks(appId, storeId, batchSize, fullReplication, lastRecordKey, string.Empty);
                    recordsRemaining = replResult.RecordsRemaining;
                    lastRecordKey = replResult.LastKey;
                    retVal.AddRange(replResult.Masks);
                    break;
                }
                catch (System.Xml.XmlException xmlEx)
                {
                    // XML errors are thrown at once, without another attempt.
                    throw xmlEx;
                }
                catch (Exception ex)
                {
                    if (i == retryCounter)
                        throw ex;
                }
            }

            // An empty batch sets remaining to zero, which stops Replicate's loop.
            if (retVal.Count == 0)
                recordsRemaining = 0;

            return retVal;
        }

        /// <summary>
        /// Saves the masks first and then each mask's non-empty area list. A retry repeats both
        /// steps for the whole batch, including areas already written.
        /// </summary>
        private void SaveToSql(List<ReplInvMask> data)
        {
            for (int i = 1; i <= sqlRetryCounter; i++)
            {
                try
                {
                    importRepository.Save(data);
                    foreach (var mask in data)
                    {
                        if (mask.CountAreas.Count == 0)
                            continue;
                        else
                            importAreaRepository.Save(mask.CountAreas);
                    }
                    break;
                }
                catch (Exception ex)
                {
                    if (i == sqlRetryCounter)
                        throw ex;
                }
            }
        }

        /// <summary>
        /// Clears masks and counting areas together, so neither table keeps rows from an earlier
        /// run.
        /// </summary>
        internal void DeleteAll()
        {
            importRepository.DeleteAll();
            importAreaRepository.DeleteAll();
        }

    }
}
