/*
 * Replicates barcode mask segments from the replication service into the local import store, one
 * batch at a time. Replicate chooses full or incremental mode from the stored DataSync row, and
 * clears the local table only on a first-ever run. For each batch, ReplicateBarcodeMaskSegments
 * fetches the data with retries, SaveToSql persists it with retries, and SaveToDataSync stores the
 * running count, the total and the last key. The key and the remaining count travel by ref between
 * the fetch and the loop, so every pass asks for the batch after the previous one.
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
    internal class BarcodeMaskSegmentReplication : BaseReplication, IBarcodeReplication
    {
        /// <summary>
        /// Import store for segment rows, shared by DeleteAll and every batch save.
        /// </summary>
        private BarcodeMaskSegmentImportRepository importRepository;

        public BarcodeMaskSegmentReplication()
        {
            importRepository = new BarcodeMaskSegmentImportRepository();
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
                DataSync dataSync = LastDataSync(DataSyncCode.InvBarcodeMaskSegment);
                // InitialReplicationDone on the stored row means the initial load finished, so
                // only changes are requested from now on.
                if (dataSync != null && dataSync.InitialReplicationDone)
                {
                    dataUpdateType = DataUpdateType.Incremental;
                }
                // Any existing row supplies the resume key, even when the mode stays Full after an
                // unfinished initial load.
                if (dataSync != null)
                {
                    lastRecordKey = dataSync.LastRecordKey;
                }

                do
                {
                    // Deletion happens only when the code has never been synced and only before
                    // the first batch; a resumed run appends to the rows that are already saved.
                    if (dataUpdateType == DataUpdateType.Full && retryCount == 0 && dataSync == null) //initial insert
                        DeleteAll();

                    List<ReplBarcodeMaskSegment> barcodeMaskSegments = ReplicateBarcodeMaskSegments(dataUpdateType, appId, storeId, terminalId, batchSize, ref lastRecordKey, ref recordsRemaining);

                    SaveToSql(barcodeMaskSegments);

                    totalCount += barcodeMaskSegments.Count();

                    // The expected total comes from the first batch alone: 50 rows plus 450
                    // remaining gives 500, and later batches do not change it.
                    if (TotalCount == 0)
                        TotalCount = barcodeMaskSegments.Count() + recordsRemaining;

                    // recordsRemaining == 0 is passed as the completion flag, so the row written
                    // after the final batch switches the next run to incremental.
                    SaveToDataSync(DataSyncCode.InvBarcodeMaskSegment, totalCount, TotalCount, lastRecordKey, string.Empty, dataUpdateType, recordsRemaining == 0);

                    retryCount++;

                } while (recordsRemaining > 0 && retryCount < FAILSAFE_LOOP_ITERATIONS);

                // Reached only when 500 batches still leave records; the progress saved on the
                // last pass keeps the position for the next call.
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
                SaveToLog("BarcodeMaskSegmentReplication.Replicate", message, ex);

                if (ex is InventoryException)
                {
                    throw ex;
                }
                else
                {
                    // A non-inventory failure is wrapped with ReplicationTransactionFailed, and an
                    // InventoryException, such as the failsafe one above, is rethrown as is.
                    throw new InventoryException(InventoryErrorCode.ReplicationTransactionFailed, ex);
                }
            }
        }


        /// <summary>
        /// Makes at most retryCounter (3) service calls, leaving the loop through break on success.
        /// XmlException is rethrown immediately, and any other exception is rethrown only on the
        /// final attempt.
        /// </summary>
        private List<ReplBarcodeMaskSegment> ReplicateBarcodeMaskSegments(DataUpdateType dataUpdateType, string appId, string storeId, string terminalId, int batchSize, ref string lastRecordKey, ref int recordsRemaining)
        {
            bool fullReplication = (dataUpdateType == DataUpdateType.Full);
            List<ReplBarcodeMaskSegment> barcodeMaskSegments = new List<ReplBarcodeMaskSegment>();

            int i = 1;
            while (i <= retryCounter)
            {
                try
                {
                    // terminalId is sent along with the app and store ids, and lastRecordKey tells
                    // the service where to continue.
                    ReplBarcodeMaskSegmentResponse response = replicationRepository.ReplInvBarcodeMaskSegments(appId, storeId, terminalId, batchSize, fullReplication, lastRecordKey, string.Empty);
                    
                    recordsRemaining = response.RecordsRemaining;
                    lastRecordKey = response.LastKey;
                    barcodeMaskSegments.AddRange(response.BarcodeMaskSegments);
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

            // An empty batch forces recordsRemaining to 0, so the outer loop ends instead of
            // asking again for nothing.
            if (barcodeMaskSegments.Count == 0)
                recordsRemaining = 0;

            return barcodeMaskSegments;
        }

        /// <summary>
        /// Persists the batch, retrying once (sqlRetryCounter is 2) before rethrowing the failure.
        /// </summary>
        private void SaveToSql(List<ReplBarcodeMaskSegment> data)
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
