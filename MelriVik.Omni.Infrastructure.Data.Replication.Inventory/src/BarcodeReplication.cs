/*
 * Copies barcode records from the replication service into the local import store in batches, and
 * records progress so that later runs continue or fetch only changes. Replicate reads the stored
 * DataSync row for the mode and the starting key, wipes the local data only on a first-ever run,
 * then repeats fetch, save and progress record until no records remain or the failsafe limit is
 * hit. ReplicateBarCodes retries the service call and SaveToSql retries the local save, each with
 * its own limit from the base class.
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
    internal class BarcodeReplication : BaseReplication, IBarcodeReplication
    {
        private BarcodeImportRepository importRepository;

        public BarcodeReplication()
        {
            importRepository = new BarcodeImportRepository();
        }
        
        public void Replicate(string appId, string storeId, string terminalId, int batchSize)
        {
            DataUpdateType dataUpdateType = DataUpdateType.Full;
            string lastRecordKey = "";
            int recordsRemaining = 0;
            // This local shadows the base retryCounter field inside Replicate and counts batches
            // for the failsafe check; ReplicateBarCodes still reads the field, which is 3.
            int retryCounter = 0;
            TotalCount = 0;
            int totalCount = 0;

            try
            {
                DataSync dataSync = LastDataSync(DataSyncCode.Barcode);
                // A finished initial load switches to incremental; otherwise the mode stays Full.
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
                    // Only the very first batch of a run with no DataSync row clears existing
                    // barcodes.
                    if (dataUpdateType == DataUpdateType.Full && retryCounter == 0 && dataSync == null) //initial insert
                        DeleteAll();

                    // terminalId is not passed on, so the barcode request depends only on the app,
                    // the store, the batch size and the key.
                    List<ReplBarcode> barcodes = ReplicateBarCodes(dataUpdateType, appId, storeId, batchSize, ref lastRecordKey, ref recordsRemaining);

                    SaveToSql(barcodes);

                    totalCount += barcodes.Count();

                    // The total is taken once: a first batch of 200 with 800 remaining sets 1000
                    // for the whole run.
                    if (TotalCount == 0)
                        TotalCount = barcodes.Count() + recordsRemaining;

                    // Saving after each batch means a failure later in the loop loses at most the
                    // batch in progress.
                    SaveToDataSync(DataSyncCode.Barcode, totalCount, TotalCount, lastRecordKey, string.Empty, dataUpdateType, recordsRemaining == 0);

                    retryCounter++;

                } while (recordsRemaining > 0 && retryCounter < FAILSAFE_LOOP_ITERATIONS);

                // After 500 passes with records still left, the run fails with
                // ReplicationFailedUnknown.
                if (recordsRemaining > 0 && retryCounter >= FAILSAFE_LOOP_ITERATIONS)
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
                // The message carries only the mode, store and terminal; SaveToLog appends the
                // exception and inner exception messages itself.
                string message = string.Format("dataUpdateType: {0} storeId: {1} terminalId: {2}", dataUpdateType.ToString(), storeId, terminalId);
                SaveToLog("BarcodeReplication.Replicate", message, ex);

                if (ex is InventoryException)
                {
                    throw ex;
                }
                else
                {
                    throw new InventoryException(InventoryErrorCode.ReplicationFailedBarcodes, ex);
                }
            }
        }


        /// <summary>
        /// Up to 3 service calls per batch: success breaks out, an XmlException is rethrown at
        /// once, and other errors are rethrown on the third attempt.
        /// </summary>
        private List<ReplBarcode> ReplicateBarCodes(DataUpdateType dataUpdateType, string appId, string storeId, int batchSize, ref string lastRecordKey, ref int recordsRemaining)
        {
            bool fullReplication = (dataUpdateType == DataUpdateType.Full);
            List<ReplBarcode> barCodes = new List<ReplBarcode>();

            int i = 1;
            while (i <= retryCounter)
            {
                try
                {
                    ReplBarcodeResponse response = replicationRepository.ReplInvBarcodes(appId, storeId, batchSize, fullReplication, lastRecordKey, string.Empty);
                    
                    recordsRemaining = response.RecordsRemaining;
                    lastRecordKey = response.LastKey;
                    barCodes.AddRange(response.Barcodes);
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

            // When nothing comes back, recordsRemaining is set to 0, which both ends the loop and
            // marks the load complete.
            if (barCodes.Count == 0)
                recordsRemaining = 0;

            return barCodes;
        }

        /// <summary>
        /// Retries the local save once before the error propagates to Replicate.
        /// </summary>
        private void SaveToSql(List<ReplBarcode> data)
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
