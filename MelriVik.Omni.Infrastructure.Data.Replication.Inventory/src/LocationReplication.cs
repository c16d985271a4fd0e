/*
 * Replaces the local inventory locations with the set fetched from the replication service for one
 * store. ReplicateStores requests all locations in a single call, with batch size 0, the full flag
 * set and no key, retrying on failure. Replicate stores the result through SaveToSql and records a
 * Full-mode DataSync entry. recordsRemaining is never taken from the response and stays 0, so the
 * loop always ends after its first pass.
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

namespace MelriVik.Omni.Infrastructure.Data.Replication.Inventory
{
    internal class LocationReplication : BaseReplication, ILocationReplication
    {
        /// <summary>
        /// Repository that writes and clears the local location rows.
        /// </summary>
        InventoryLocationsImportRepository importRepository;

        public LocationReplication()
        {
            importRepository = new InventoryLocationsImportRepository();
        }

        /// <summary>
        /// Resets TotalCount, then fetches, saves and records progress once.
        /// </summary>
        public void Replicate(string appId, string storeId, string terminalId, int batchSize, string mobileDeviceId)
        {
            int loopCounter = 0;
            int recordsRemaining = 0;
            TotalCount = 0;

            try
            {
                //Loop while records remain
                //Data architecture ensures remaining records get replicated and will be the same old and new records at each loop
                do
                {
                    // A fetch failure propagates before anything is deleted or saved.
                    List<ReplInvLocation> replLocations = ReplicateStores(appId, storeId);

                    // Since there is a single pass, TotalCount equals the number of locations
                    // fetched, e.g. 12.
                    if (loopCounter == 0)
                        TotalCount = replLocations.Count();

                    // Existing rows are deleted only after the fetch succeeds, so a failed fetch
                    // leaves the old locations in place. A non-empty list is swapped in by Save in
                    // one transaction, so a failed save keeps them too.
                    if (loopCounter == 0 && replLocations.Count == 0)
                        DeleteAll();
                    SaveToSql(replLocations);

                    // No last key is saved because every run fetches the complete set; the count
                    // and total are both the size of this fetch.
                    SaveToDataSync(DataSyncCode.InventoryLocations, replLocations.Count(), TotalCount, string.Empty, string.Empty, DataUpdateType.Full);

                    loopCounter++;
                    // recordsRemaining is still 0 here, so this break always runs.
                    if (recordsRemaining <= 0)
                        break;
                    if (loopCounter >= FAILSAFE_LOOP_ITERATIONS)
                        break;
                }
                while (true);

                if (recordsRemaining > 0 && loopCounter >= FAILSAFE_LOOP_ITERATIONS)
                {
                    throw new InventoryException(InventoryErrorCode.replicationFailSafeError);
                }

            }
            catch (DordaViaException)
            {
                // DordaViaException is passed up unchanged.
                throw;
            }
            catch (Exception ex)
            {
                // Unlike the batched replicators, the log line carries no update type, since this
                // replication is always Full.
                string logMessage = string.Format("storeId: {0} terminalId: {1}", storeId, terminalId);

                SaveToLog("LocationReplication.Replicate", logMessage, ex);

                // InventoryException is rethrown as it is; anything else is logged and wrapped as
                // replicationLocationError.
                if (ex is InventoryException)
                {
                    throw ex;
                }
                else
                {
                    throw new InventoryException(InventoryErrorCode.replicationLocationError, ex);
                }
            }
        }

        /// <summary>
        /// Returns every location for storeId from one service response; retries follow the same
        /// pattern as the other fetchers.
        /// </summary>
        private List<ReplInvLocation> ReplicateStores(string appId, string storeId)
        {
            List<ReplInvLocation> entitiesToImport = new List<ReplInvLocation>();
            for (int retryCount = 1; retryCount <= retryCounter; retryCount++)
            {
                try
                {
                    // Batch size 0, true for full replication and two empty strings: no paging key
                    // is sent.
                    ReplInvLocationResponse omniServiceResponse = replicationRepository.ReplInvLocations(appId, storeId, 0, true, string.Empty, string.Empty);

                    entitiesToImport.AddRange(omniServiceResponse.Locations);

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
                    // Only the last of retryCounter failed attempts is rethrown.
                    if (retryCount == retryCounter)
                        throw ex;
                    else
                        continue;
                }
            }

            return entitiesToImport;
        }

        /// <summary>
        /// Retries the save up to sqlRetryCounter times with the same list.
        /// </summary>
        private void SaveToSql(List<ReplInvLocation> data)
        {
            //To deal with database lock errors, try several times
            for (int retryCount = 1; retryCount <= sqlRetryCounter; retryCount++)
            {
                try
                {
                    importRepository.Save(data);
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
        /// Clears all local locations; Replicate calls it only when the first fetch returns none.
        /// </summary>
        internal void DeleteAll()
        {
            importRepository.DeleteAll();
        }
    }
}
