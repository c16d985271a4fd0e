/*
 * Replicates customer records from the replication service into the local import store in batches,
 * tracking progress in a DataSync row under the Customer code. Replicate picks full or incremental
 * mode from that row and resumes from its key. It then loops through ReplicateCustomers, which
 * fetches with retries, SaveToSql, which stores with retries, and SaveToDataSync, which records
 * the count, the total and the key. ref parameters let each fetch update the loop's key and
 * remaining count.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using MelriVik.Omni.Domain.DataModel.Base;
using MelriVik.Omni.Domain.DataModel.Base.Replication;
using MelriVik.Omni.Domain.DataModel.Inventory;
using MelriVik.Omni.Domain.DataModel.Inventory.DataSyncs;
using MelriVik.Omni.Domain.DataModel.Inventory.Menus.ActionItems;
using MelriVik.Omni.Domain.Services.Inventory.Replication;
using MelriVik.Omni.Infrastructure.Data.SQLite.Inventory.DataImport;

namespace MelriVik.Omni.Infrastructure.Data.Replication.Inventory
{
    internal class CustomerReplication : BaseReplication, ICustomerReplication
    {
        private CustomerImportRepository importRepository;

        public CustomerReplication()
        {
            importRepository = new CustomerImportRepository();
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
                DataSync dataSync = LastDataSync(DataSyncCode.Customer);
                // Incremental only after a completed initial load; an unfinished load keeps Full
                // mode but keeps its stored key.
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
                    // The local customer table is cleared only when this code has no DataSync row
                    // and only before the first batch.
                    if (dataUpdateType == DataUpdateType.Full && retryCount == 0 && dataSync == null) //initial insert
                        DeleteAll();

                    // The request is scoped to the app and store; terminalId is used only in the
                    // log message.
                    List<ReplCustomer> customers = ReplicateCustomers(dataUpdateType, appId, storeId, batchSize, ref lastRecordKey, ref recordsRemaining);

                    SaveToSql(customers);

                    totalCount += customers.Count();

                    // Set from the first batch only: 100 customers plus 900 remaining gives 1000.
                    if (TotalCount == 0)
                        TotalCount = customers.Count() + recordsRemaining;

                    // The final batch passes true, so the next run is incremental.
                    SaveToDataSync(DataSyncCode.Customer, totalCount, TotalCount, lastRecordKey, string.Empty, dataUpdateType, recordsRemaining == 0);

                    retryCount++;

                } while (recordsRemaining > 0 && retryCount < FAILSAFE_LOOP_ITERATIONS);

                // More than 500 batches with data still remaining ends in
                // ReplicationFailedUnknown; the saved key lets the next call continue.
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
                // SaveToLog appends the exception details to this message.
                string message = string.Format("storeId: {0} terminalId: {1} dataUpdateType: {2}", storeId, terminalId, dataUpdateType);
                SaveToLog("CustomerReplication.Replicate", message, ex);

                if (ex is InventoryException)
                {
                    throw ex;
                }
                else
                {
                    // Non-inventory errors are wrapped with ReplicationFailedCustomers;
                    // InventoryExceptions keep their own code.
                    throw new InventoryException(InventoryErrorCode.ReplicationFailedCustomers, ex);
                }
            }
        }

        /// <summary>
        /// At most 3 service calls for one batch; an XmlException is rethrown without a retry, and
        /// other exceptions are rethrown only on the last attempt.
        /// </summary>
        private List<ReplCustomer> ReplicateCustomers(DataUpdateType dataUpdateType, string appId, string storeId, int batchSize, ref string lastRecordKey, ref int recordsRemaining)
        {
            bool fullReplication = (dataUpdateType == DataUpdateType.Full);
            List<ReplCustomer> customers = new List<ReplCustomer>();

            int i = 1;
            while (i <= retryCounter)
            {
                try
                {
                    ReplCustomerResponse response = replicationRepository.ReplicateCustomer(appId, storeId, batchSize, fullReplication, lastRecordKey, string.Empty);

                    recordsRemaining = response.RecordsRemaining;
                    lastRecordKey = response.LastKey;
                    customers.AddRange(response.Customers);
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

            // An empty response ends replication even if RecordsRemaining was above zero.
            if (customers.Count == 0)
                recordsRemaining = 0;

            return customers;
        }

        
        /// <summary>
        /// Saves the batch, with one retry before the error propagates.
        /// </summary>
        private void SaveToSql(List<ReplCustomer> data)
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
