/*
 * Pulls barcode mask records from the replication service in batches and writes them to the local
 * import store, saving progress after each batch so that an interrupted run can resume. Replicate
 * reads the last DataSync row to choose full or incremental mode and a starting key. It then
 * loops: ReplicateBarCodeMasks fetches one batch with its own retries, SaveToSql stores it with
 * separate retries, and SaveToDataSync records the running count and key. lastRecordKey and
 * recordsRemaining are passed by ref, so each fetch advances the loop's state.
 */
using MelriVik.Omni.Domain.DataModel.Base;
using MelriVik.Omni.Domain.DataModel.Base.Replication;
using MelriVik.Omni.Domain.DataModel.Inventory;
using MelriVik.Omni.Domain.DataModel.Inventory.DataSyncs;
using MelriVik.Omni.Domain.DataModel.Inventory.Menus.ActionItems;
using MelriVik.Omni.Domain.Services.Inventory.Replication;
using MelriVik.Omni.Infrastructure.Data.SQLite.Inventory.DataImport;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;

namespace MelriVik.Omni.Infrastructure.Data.Replication.Inventory
{
    internal class BarcodeMaskReplication : BaseReplication, IBarcodeReplication
    {
        /// <summary>
        /// Created once in the constructor and used both for the bulk delete and for every batch
        /// save.
        /// </summary>
        private BarcodeMaskImportRepository importRepository;

        public BarcodeMaskReplication()
        {
            importRepository = new BarcodeMaskImportRepository();
        }

        public void Replicate(string appId, string storeId, string terminalId, int batchSize)
        {
            DataUpdateType dataUpdateType = DataUpdateType.Full;
            string lastRecordKey = "";
            int recordsRemaining = 0;
            int retryCount = 0;
            TotalCount = 0;
            int totalCount = 0;

            try
            {
                DataSync dataSync = LastDataSync(DataSyncCode.InvBarcodeMask);
                // A stored row with InitialReplicationDone switches to incremental mode; a row
                // without it keeps the run Full but still resumes from the stored key.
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
                    // The local table is cleared only before the first batch and only when no
                    // DataSync row exists at all, so a resumed full run keeps the rows it saved
                    // earlier.
                    if (dataUpdateType == DataUpdateType.Full && retryCount == 0 && dataSync == null) //initial insert
                        DeleteAll();

                    List<ReplBarcodeMask> barcodeMasks = ReplicateBarCodeMasks(dataUpdateType, appId, storeId, terminalId, batchSize, ref lastRecordKey, ref recordsRemaining);

                    SaveToSql(barcodeMasks);

                    totalCount += barcodeMasks.Count();

                    // TotalCount is fixed by the first batch only: 100 rows with 250 remaining
                    // gives 350, while totalCount grows 100, 200, 300, 350 over the batches.
                    if (TotalCount == 0)
                        TotalCount = barcodeMasks.Count() + recordsRemaining;

                    // Progress is written after every batch; recordsRemaining of 0 marks initial
                    // replication as done, which makes the next run incremental.
                    SaveToDataSync(DataSyncCode.InvBarcodeMask, totalCount, TotalCount, lastRecordKey, string.Empty, dataUpdateType, recordsRemaining == 0);

                    retryCount++;

                } while (recordsRemaining > 0 && retryCount < FAILSAFE_LOOP_ITERATIONS);

                // If records are still left after 500 passes the run fails, but the key saved on
                // the last pass lets the next call continue from there.
                if (recordsRemaining > 0 && retryCount >= FAILSAFE_LOOP_ITERATIONS)
                {
                    throw new InventoryException(InventoryErrorCode.ReplicationFailedUnknown);
                }
            }
            catch (DordaViaException)
            {
                throw;
            }
            catch (Exception ex)
            {
                string message = string.Format("dataUpdateType: {0} storeId: {1} terminalId: {2} - Exception message: {3}",
                    dataUpdateType.ToString(), storeId, terminalId, ex.Message);
                SaveToLog("BarcodeMaskReplication.Replicate", message, ex);

                if (ex is InventoryException)
                {
                    throw ex;
                }
                else
                {
                    throw new InventoryException(InventoryErrorCode.ReplicationFailedBarcodeMasks, ex);
                }
            }
        }


        /// <summary>
        /// Makes up to retryCounter (3) service calls for one batch and stops at the first success.
        /// An XmlException is rethrown at once without a retry, and any other exception is rethrown
        /// on the last attempt.
        /// </summary>
        private List<ReplBarcodeMask> ReplicateBarCodeMasks(DataUpdateType dataUpdateType, string appId, string storeId, string terminalId, int batchSize, ref string lastRecordKey, ref int recordsRemaining)
        {
            bool fullReplication = (dataUpdateType == DataUpdateType.Full);
            List<ReplBarcodeMask> barCodeMasks = new List<ReplBarcodeMask>();

            int i = 1;
            while (i <= retryCounter)
            {
                try
                {
                    ReplBarcodeMaskResponse response = replicationRepository.ReplInvBarcodeMasks(appId, storeId, terminalId, batchSize, fullReplication, lastRecordKey, string.Empty);
                    
                    recordsRemaining = response.RecordsRemaining;
                    lastRecordKey = response.LastKey;
                    barCodeMasks.AddRange(response.BarcodeMasks);
                }
                catch (XmlException ex)
                {
                    throw ex;
                }
                catch (Exception ex)
                {
                    if (i == retryCounter) //Retry policy
                        throw ex;
                    i++;
                    continue;
                }
                break;
            }

            // An empty batch ends the outer loop and counts as completion, even when the service
            // reported remaining records.
            if (barCodeMasks.Count == 0)
                recordsRemaining = 0;

            return barCodeMasks;
        }

        /// <summary>
        /// Tries the save at most sqlRetryCounter (2) times with the same list and rethrows the
        /// second failure.
        /// </summary>
        private void SaveToSql(List<ReplBarcodeMask> data)
        {
            int i = 1;
            while (i <= sqlRetryCounter)
            {
                try
                {
                    importRepository.Save(data);
                }
                catch (Exception ex)
                {
                    if (i == sqlRetryCounter) //Retry policy
                        throw ex;
                    i++;
                    continue;
                }
                break;
            }
        }

        internal void DeleteAll()
        {
            importRepository.DeleteAll();
        }
    }
}
