/*
 * Loads staff records from the replication server into the local staff import repository in
 * batches, recording progress under the Staff sync code. Replicate works out the mode from the
 * last sync. It then repeatedly calls ReplicateStaff, which requests one batch for the app and
 * store and updates lastRecordKey and recordsRemaining by reference. Each batch is stored through
 * SaveToSql, then SaveToDataSync is called, until the server reports no records left or the
 * failsafe limit is reached.
 */
using MelriVik.Omni.Domain.DataModel.Base;
using MelriVik.Omni.Domain.DataModel.Base.Replication;
using MelriVik.Omni.Domain.DataModel.Base.Setup;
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
    internal class StaffReplication : BaseReplication, IStaffReplication
    {
        private StaffImportRepository importRepository;

        public StaffReplication()
        {
            importRepository = new StaffImportRepository();
        }

        /// <summary>
        /// terminalId is only used in the log text on failure. appId, storeId and batchSize go to
        /// the server request.
        /// </summary>
        public void Replicate(string appId, string storeId, string terminalId, int batchSize, string mobileDeviceId)
        {
            DataUpdateType dataUpdateType = DataUpdateType.Full;
            string lastRecordKey = "";
            int recordsRemaining = 0;
            int repeat = 0;
            TotalCount = 0;
            int totalRecords = 0;

            try
            {
                // A missing sync record gives a fresh full load. A record with
                // InitialReplicationDone gives an incremental load. A record without it continues
                // a full load from its saved key.
                var lastSync = LastDataSync(DataSyncCode.Staff);
                if (lastSync != null && lastSync.InitialReplicationDone)
                    dataUpdateType = DataUpdateType.Incremental;

                if (lastSync != null)
                {
                    lastRecordKey = lastSync.LastRecordKey;
                }

                do
                {
                    // Clearing happens only at the start of a fresh full load, so rows saved by an
                    // interrupted earlier run survive a resumed one.
                    if (dataUpdateType == DataUpdateType.Full
                        && repeat == 0
                        && lastSync == null)
                        DeleteAll();

                    List<ReplStaff> staff = ReplicateStaff(dataUpdateType, appId, storeId, batchSize, ref lastRecordKey, ref recordsRemaining);

                    SaveToSql(staff);
                    totalRecords += staff.Count();

                    // TotalCount takes the first nonzero value of batch size plus remaining. For
                    // example, 50 fetched and 150 remaining gives 200.
                    if (TotalCount == 0) TotalCount = staff.Count() + recordsRemaining;

                    // Saved per batch so an interruption can resume from the last key. The final
                    // flag is true only when recordsRemaining is 0.
                    SaveToDataSync(DataSyncCode.Staff, totalRecords, TotalCount, lastRecordKey, string.Empty, dataUpdateType, recordsRemaining == 0);

                    repeat++;
                }
                while (recordsRemaining > 0 && repeat < FAILSAFE_LOOP_ITERATIONS);

                // Raised only if records are still reported after the maximum number of passes.
                if (recordsRemaining > 0 && repeat >= FAILSAFE_LOOP_ITERATIONS)  //too many loops, repeated 500 times
                {
                    throw new InventoryException(InventoryErrorCode.EndlessRepeatInReplication);
                }
            }
            catch (DordaViaException)
            {
                // These are passed up as they are, without a log entry.
                throw; //already handled
            }
            catch (Exception ex)
            {
                string text = string.Format("storeId: {0} terminalId: {1} dataUpdateType: {2}", storeId, terminalId, dataUpdateType);
                SaveToLog("StaffReplication.Replicate", text, ex);

                // Inventory errors are logged and rethrown. Other errors become ReplStaffFailed,
                // with the cause kept as the inner exception.
                if (ex is InventoryException)
                {
                    throw ex;
                }

                throw new InventoryException(InventoryErrorCode.ReplStaffFailed, ex);
            }
        }


        /// <summary>
        /// Tries the request up to retryCounter times. An XmlException is thrown at once. Other
        /// exceptions are ignored except on the last try, for example the third try when
        /// retryCounter is 3.
        /// </summary>
        private List<ReplStaff> ReplicateStaff(DataUpdateType dataUpdateType, string appId, string storeId, int batchSize, ref string lastRecordKey, ref int recordsRemaining)
        {
            bool fullReplication = dataUpdateType == DataUpdateType.Full ? true : false;

            List<ReplStaff> staff = new List<ReplStaff>();
            for (int retry = 1; retry <= retryCounter; retry++)
            {
                try //loop replication request sending 1/batchSize request
                {
                    {
                        ReplStaffResponse retail = replicationRepository.ReplInvStaff(appId, storeId, batchSize, fullReplication, lastRecordKey, string.Empty);
                        recordsRemaining = retail.RecordsRemaining;
                        lastRecordKey = retail.LastKey;
                        staff.AddRange(retail.Staff);
                    }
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

            // If no staff came back, the run is treated as finished whatever count the server
            // reported.
            if (staff.Count == 0) recordsRemaining = 0;

            return staff;
        }

        /// <summary>
        /// Each save attempt writes the whole list. Only a failure on attempt sqlRetryCounter is
        /// thrown.
        /// </summary>
        private void SaveToSql(List<ReplStaff> data)
        {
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
