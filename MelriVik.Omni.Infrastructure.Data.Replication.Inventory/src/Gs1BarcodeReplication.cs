/*
 * Copies GS1 barcode setups from the replication service into the local import store in batches,
 * keyed by application id and type rather than by store. Replicate chooses full or incremental
 * mode from the last Gs1BarcodeMask sync record and resumes from its key. It then alternates
 * between ReplicateGs1BarcodeSetup, which fetches with retries, and SaveToSql, which writes with
 * retries, and updates the sync record after every batch. The setups are stored exactly as the
 * service returns them, with no mapping step.
 */
using System;
using System.Collections.Generic;
using MelriVik.Omni.Domain.DataModel.Base;
using MelriVik.Omni.Domain.DataModel.Base.Replication;
using MelriVik.Omni.Domain.DataModel.Inventory;
using MelriVik.Omni.Domain.DataModel.Inventory.DataSyncs;
using MelriVik.Omni.Domain.DataModel.Inventory.Menus.ActionItems;
using MelriVik.Omni.Infrastructure.Data.SQLite.DataImport;

namespace MelriVik.Omni.Infrastructure.Data.Replication.Inventory
{
    internal class Gs1BarcodeReplication : BaseReplication
    {
        private Gs1BarcodeSetupImportRepository importRepository;

        public Gs1BarcodeReplication()
            : base()
        {
            importRepository = new Gs1BarcodeSetupImportRepository();
        }

        /// <summary>
        /// Loops until no records remain or the failsafe iteration limit is hit; appType is passed
        /// through to every request.
        /// </summary>
        public void Replicate(string appId, string appType, int batchSize)
        {
            DataUpdateType dataUpdateType = DataUpdateType.Full;
            string lastRecordKey = "";
            int recordsRemaining = 0;
            int cnt = 0;
            TotalCount = 0;
            int totalCount = 0;

            try
            {
                DataSync dataSync = base.LastDataSync(DataSyncCode.Gs1BarcodeMask);
                // Incremental mode only follows a completed initial replication. A record without
                // that flag still supplies its key, so full mode resumes from it.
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
                    // DeleteAll runs only on the first batch of a first-ever full run; a resumed
                    // run keeps earlier rows.
                    if (dataUpdateType == DataUpdateType.Full && cnt == 0 && dataSync == null)
                        DeleteAll();

                    List<ReplGS1BarcodeSetup> data = ReplicateGs1BarcodeSetup(dataUpdateType, appId, appType, batchSize, ref lastRecordKey, ref recordsRemaining);
                    SaveToSql(data);

                    totalCount += data.Count;
                    // Fixed by the first batch. For example, 50 setups received with 0 remaining
                    // gives 50, and the loop then ends.
                    if (TotalCount == 0) TotalCount = data.Count + recordsRemaining;
                    // The key saved here is where the next call continues; the last argument
                    // reports completion once recordsRemaining is zero.
                    base.SaveToDataSync(DataSyncCode.Gs1BarcodeMask, totalCount, TotalCount, lastRecordKey, string.Empty, dataUpdateType, recordsRemaining == 0);
                    cnt++;
                } while (recordsRemaining > 0 && cnt < FAILSAFE_LOOP_ITERATIONS);

                if (recordsRemaining > 0 && !(cnt < FAILSAFE_LOOP_ITERATIONS))
                    throw new InventoryException(InventoryErrorCode.CounterException);
            }
            catch (DordaViaException)
            {
                throw;
            }
            catch (Exception ex)
            {
                // The log text repeats the exception message next to the mode before the exception
                // itself is logged.
                string message = "dataUpdateType: " + dataUpdateType.ToString() + " - Exception message: " + ex.Message;
                base.SaveToLog("BarcodeMaskReplication.Replicate", message, ex);
                if (ex is InventoryException)
                {
                    throw ex;
                }
                else
                {
                    // Non-inventory errors are wrapped in the GS1 mask failure code; inventory
                    // errors are rethrown as they are.
                    throw new InventoryException(InventoryErrorCode.Gs1BarcodeMaskReplicationFailed, ex);
                }
            }
        }

        private List<ReplGS1BarcodeSetup> ReplicateGs1BarcodeSetup(DataUpdateType dataUpdateType, string appId, string appType, int batchSize, ref string lastRecordKey, ref int recordsRemaining)
        {
            bool fullReplication = dataUpdateType == DataUpdateType.Full;
            List<ReplGS1BarcodeSetup> retVal = new List<ReplGS1BarcodeSetup>();

            for (int i = 1; i <= retryCounter; i++)
            {
                try
                {
                    ReplGS1BarcodeResponse replResult = base.replicationRepository.ReplicateBarcodeGS1Setup(appId, appType, batchSize, fullReplication, lastRecordKey, string.Empty);
                    recordsRemaining = replResult.RecordsRemaining;
                    lastRecordKey = replResult.LastKey;
                    retVal.AddRange(replResult.Setups);
                    break;
                }
                catch (System.Xml.XmlException xmlEx)
                {
                    // XML errors skip the remaining retries.
                    throw xmlEx;
                }
                catch (Exception ex)
                {
                    // With retryCounter 3, only the third consecutive failure escapes.
                    if (i == retryCounter)
                        throw ex;
                }
            }

            // Zero setups ends the outer loop, whatever remaining count the service reported.
            if (retVal.Count == 0)
                recordsRemaining = 0;

            return retVal;
        }

        /// <summary>
        /// Retries the save of the entire batch up to sqlRetryCounter times.
        /// </summary>
        private void SaveToSql(List<ReplGS1BarcodeSetup> data)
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
