/*
 * Replaces the local inventory menus and their lines with data from the replication service, batch
 * by batch. Replicate holds MenuRepository.MenuSemaphone for the whole run and releases it in a
 * finally block whatever the outcome. Inside, it reads the Menus DataSync entry to choose full or
 * incremental mode and the starting key, then loops: ReplicateInventoryMenus fetches a batch and
 * updates the key and remaining count through ref parameters, SaveToSql writes each menu header
 * and then its lines, and SaveToDataSync records progress. The fetch and the save retry, and
 * FAILSAFE_LOOP_ITERATIONS caps the number of batches.
 */
using MelriVik.Omni.Domain.DataModel.Base;
using MelriVik.Omni.Domain.DataModel.Base.Replication;
using MelriVik.Omni.Domain.DataModel.Inventory;
using MelriVik.Omni.Domain.DataModel.Inventory.DataSyncs;
using MelriVik.Omni.Domain.DataModel.Inventory.Menus.ActionItems;
using MelriVik.Omni.Domain.DataModel.Inventory.Replication;
using MelriVik.Omni.Domain.Services.Inventory.Replication;
using MelriVik.Omni.Infrastructure.Data.SQLite.Inventory.DataImport;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using MelriVik.Omni.Inventory.Infrastructure.Data.Sqlite.Menus;

namespace MelriVik.Omni.Infrastructure.Data.Replication.Inventory
{
    internal class MenuHeadersReplication : BaseReplication, IMenuHeadersReplication
    {
        /// <summary>
        /// Writes and clears menu header rows.
        /// </summary>
        MenuHeadersImportRepository importRepository;
        /// <summary>
        /// Writes and clears the lines that belong to each menu.
        /// </summary>
        MenuLinesImportRepository importLineRepository;

        public MenuHeadersReplication()
        {
            importRepository = new MenuHeadersImportRepository();
            importLineRepository = new MenuLinesImportRepository();
        }

        /// <summary>
        /// TotalCount is reset so progress reflects only this run.
        /// </summary>
        public void Replicate(string appId, string storeId, string terminalId, int batchSize)
        {
            DataUpdateType dataUpdateType = DataUpdateType.Full;
            string lastKey = string.Empty;
            int recordsRemaining = 0;
            int loopCounter = 0;
            TotalCount = 0;
            int currentCount = 0;

            // Acquired before the try block, so the finally below releases only a semaphore this
            // call actually holds.
            MenuRepository.MenuSemaphone.Wait();

            try
            {
                //Get dataUpdateType
                DataSync dataSync = LastDataSync(DataSyncCode.Menus);
                // Incremental mode needs a sync record with its initial replication done;
                // otherwise the run is Full.
                if (dataSync != null && dataSync.InitialReplicationDone)
                {
                    dataUpdateType = DataUpdateType.Incremental;
                }

                // The saved key is used in both modes, so the service resumes after the last saved
                // menu.
                if (dataSync != null)
                {
                    lastKey = dataSync.LastRecordKey;
                }

                //Loop while records remain
                //Data architecture ensures remaining records get replicated and will be the same old and new records at each loop
                do
                {
                    //do this here to minimize the table empty time, but will still be missing data in the middle of the replication
                    if (loopCounter == 0)
                        DeleteAll();

                    // Menus and menu lines are cleared once, before the first batch of every run,
                    // including incremental ones.
                    List<ReplInvMenu> replMenus = ReplicateInventoryMenus(dataUpdateType, appId, storeId, batchSize, ref lastKey, ref recordsRemaining);
                    // Headers and lines of this batch are written together, and a failed save
                    // stops the run with the error.
                    SaveToSql(replMenus);

                    currentCount += replMenus.Count();
                    
                    // Fixed by the first batch, e.g. 20 menus returned and 40 remaining gives 60.
                    if (TotalCount == 0)
                        TotalCount = replMenus.Count() + recordsRemaining;

                    // The last key is stored after every batch; the final argument is true once
                    // nothing remains.
                    SaveToDataSync(DataSyncCode.Menus, currentCount, TotalCount, lastKey, String.Empty, dataUpdateType, recordsRemaining == 0);

                    loopCounter++;
                    // Ends normally when the service reports nothing left, or when
                    // ReplicateInventoryMenus forced 0 after an empty batch.
                    if (recordsRemaining <= 0)
                        break;
                    if (loopCounter >= FAILSAFE_LOOP_ITERATIONS)
                        break;
                }
                while (true);
                
                // Raised only if menus were still outstanding when the iteration cap was reached.
                if (recordsRemaining > 0 && loopCounter >= FAILSAFE_LOOP_ITERATIONS)
                {
                    throw new InventoryException(InventoryErrorCode.replicationFailSafeError);
                }    
            }
            catch (DordaViaException)
            {
                // DordaViaException is rethrown as it is, still releasing the semaphore in
                // finally.
                throw;
            }
            catch (Exception ex)
            {
                string logMessage = string.Format("storeId: {0} terminalId: {1} dataUpdateType: {2}", storeId, terminalId, dataUpdateType);

                SaveToLog("MenuReplication.Replicate", logMessage, ex);

                // InventoryException is rethrown unchanged; other errors are logged and wrapped as
                // replicationMenuError.
                if (ex is InventoryException)
                {
                    throw ex;
                }
                else
                {
                    throw new InventoryException(InventoryErrorCode.replicationMenuError, ex);
                }
            }
            finally 
            {
                // Runs on success and on every rethrow, so another wait on the semaphore is not
                // blocked by a failed run.
                MenuRepository.MenuSemaphone.Release();
            }
        }

        /// <summary>
        /// Fetches one batch of menus after lastRecordKey and returns the new key and remaining
        /// count through the ref parameters.
        /// </summary>
        private List<ReplInvMenu> ReplicateInventoryMenus(DataUpdateType dataUpdateType, string appId, string storeId, int batchSize, ref string lastRecordKey, ref int recordsRemaining)
        {
            bool fullReplication = (dataUpdateType == DataUpdateType.Full) ? true : false;
            // An empty version id is sent with every request.
            string versionId = "";

            List<ReplInvMenu> entitiesToImport = new List<ReplInvMenu>();
            // Retries up to retryCounter times; the last failure is rethrown.
            for (int retryCount = 1; retryCount <= retryCounter; retryCount++)
            {
                try
                {
                    ReplInvMenuResponse omniServiceResponse = replicationRepository.ReplInvMenus(appId, storeId, batchSize, fullReplication, lastRecordKey, versionId);

                    recordsRemaining = omniServiceResponse.RecordsRemaining;
                    lastRecordKey = omniServiceResponse.LastKey;

                    entitiesToImport.AddRange(omniServiceResponse.Menus);

                    //If successful, break out of loop; otherwise loop
                    break;
                }
                catch (XmlException xmlex)
                {
                    // XML errors are not retried.
                    throw xmlex;  //No reason to retry
                }
                catch (Exception ex)
                {
                    if (retryCount == retryCounter)
                        throw ex;
                    else
                        continue;
                }
            }

            // An empty batch ends the caller's loop by forcing recordsRemaining to 0.
            if (entitiesToImport.Count == 0)
                recordsRemaining = 0;

            return entitiesToImport;
        }

        /// <summary>
        /// Each retry repeats the whole sequence, so headers saved before a failure on the lines
        /// are saved again on the next attempt.
        /// </summary>
        private void SaveToSql(List<ReplInvMenu> data)
        {
            //To deal with database lock errors, try several times
            for (int retryCount = 1; retryCount <= sqlRetryCounter; retryCount++)
            {
                try
                {
                    importRepository.Save(data);
                    // Lines are saved per menu after all headers of the batch are written.
                    foreach (ReplInvMenu menu in data)
                    {
                        importLineRepository.Save(menu.Lines, false);
                    }
                    break;
                }
                catch (Exception ex)
                {
                    if (retryCount == sqlRetryCounter)
                        throw ex;
                    else
                        continue;
                }
            }
        }

        /// <summary>
        /// Clears headers first, then lines.
        /// </summary>
        internal void DeleteAll()
        {
            importRepository.DeleteAll();
            importLineRepository.DeleteAll();
        }
    }
}
