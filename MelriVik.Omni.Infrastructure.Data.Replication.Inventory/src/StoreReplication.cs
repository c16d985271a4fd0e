/*
 * Replicates the store list into the local store import repository in a single request, tracking
 * it under the RetailGroup sync code. Replicate chooses full or incremental mode from the last
 * sync. It clears the table only for a fresh full load, fetches every store through
 * ReplicateStores and maps each one to a Store in SaveToSql. It then writes one sync record. No
 * paging keys are kept, and batchSize is not passed to the server.
 */
using MelriVik.Omni.Domain.DataModel.Base;
using MelriVik.Omni.Domain.DataModel.Base.Replication;
using MelriVik.Omni.Domain.DataModel.Base.Setup;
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
    internal class StoreReplication : BaseReplication, IStoreReplication
    {
        private StoreImportRepository importRepository;

        public StoreReplication()
        {
            importRepository = new StoreImportRepository();
        }

        /// <summary>
        /// mobileDeviceId and terminalId appear in the failure log. terminalId is also sent with
        /// the server request.
        /// </summary>
        public void Replicate(string appId, string storeId, string terminalId, int batchSize, string mobileDeviceId)
        {
            DataUpdateType dataUpdateType = DataUpdateType.Full;
            int repeat = 0;
            TotalCount = 0;

            try
            {
                // Without a sync record this is a fresh full load that wipes the table first. With
                // InitialReplicationDone set, the server is asked for incremental data.
                var lastSync = LastDataSync(DataSyncCode.RetailGroup);
                if (lastSync != null && lastSync.InitialReplicationDone)
                    dataUpdateType = DataUpdateType.Incremental;

                do
                {
                    if (dataUpdateType == DataUpdateType.Full
                        && repeat == 0
                        && lastSync == null)
                        DeleteAll();

                    List<ReplStore> sdata = ReplicateStores(dataUpdateType, appId, storeId, terminalId, mobileDeviceId);
                    // Only one pass runs, so TotalCount is simply the number of stores returned.
                    if (repeat == 0) TotalCount = sdata.Count();
                    SaveToSql(sdata);

                    // The sync record is always saved as Full with empty keys, even when the
                    // request was incremental.
                    SaveToDataSync(DataSyncCode.RetailGroup, sdata.Count(), TotalCount, string.Empty, string.Empty, DataUpdateType.Full);

                    repeat++;
                }
                while (repeat == 0 && repeat < FAILSAFE_LOOP_ITERATIONS);

                // After one pass repeat is 1, so this throws only when FAILSAFE_LOOP_ITERATIONS is
                // 1 or less.
                if (repeat > 0 && repeat >= FAILSAFE_LOOP_ITERATIONS)  //too many loops, repeated 500 times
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
                string text = string.Format("storeId: {0} terminalId: {1} mobileDeviceId: {2}", storeId, terminalId, mobileDeviceId);
                SaveToLog("StoreReplication.Replicate", text, ex);

                if (ex is InventoryException)
                {
                    throw ex;
                }

                throw new InventoryException(InventoryErrorCode.ReplStoresFailed, ex);
            }
        }

        /// <summary>
        /// One request returns all stores. It is retried up to retryCounter times, except that an
        /// XmlException is thrown at once.
        /// </summary>
        private List<ReplStore> ReplicateStores(DataUpdateType dataUpdateType, string appId, string storeId, string terminalId, string mobileDeviceId)
        {
            bool fullReplication = dataUpdateType == DataUpdateType.Full ? true : false;

            List<ReplStore> sdata = new List<ReplStore>();
            for (int retry = 1; retry <= retryCounter; retry++)
            {
                try //loop replication request sending 1/batchSize request
                {
                    var rdata = replicationRepository.ReplInvStores(appId, storeId, fullReplication, terminalId);
                    sdata.AddRange(rdata.Stores);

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

            return sdata;
        }

        /// <summary>
        /// Only Id and Name are carried over; Name becomes Description. An empty input gives an
        /// empty list, which is still passed to Save.
        /// </summary>
        private void SaveToSql(List<ReplStore> sdata)
        {
            List<Store> data = new List<Store>();
            foreach (var replStore in sdata)
            {
                Store Store = new Store();
                Store.Id = replStore.Id;
                Store.Description = replStore.Name;
                data.Add(Store);
            }

            // The mapped list is built once and reused by each save attempt.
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
