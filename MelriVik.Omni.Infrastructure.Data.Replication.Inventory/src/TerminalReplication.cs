/*
 * Fetches this device's POS terminal from the replication server, replaces the local terminal
 * table with it and returns it to the caller. Replicate runs a single pass that calls
 * ReplicateTerminals to get the terminal by id. It throws if nothing comes back, then clears the
 * table and saves the one terminal. The progress is recorded under the PosTerminals sync code as a
 * full update.
 */
using MelriVik.Omni.Domain.DataModel.Base;
using MelriVik.Omni.Domain.DataModel.Base.Replication;
using MelriVik.Omni.Domain.DataModel.Base.Setup;
using MelriVik.Omni.Domain.DataModel.Inventory;
using MelriVik.Omni.Domain.DataModel.Inventory.DataSyncs;
using MelriVik.Omni.Domain.DataModel.Inventory.Menus.ActionItems;
using MelriVik.Omni.Domain.DataModel.Inventory.Replication;
using MelriVik.Omni.Domain.Services.Inventory.Replication;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using MelriVik.Omni.Infrastructure.Data.SQLite.Inventory.DataImport;

namespace MelriVik.Omni.Infrastructure.Data.Replication.Inventory
{
    public class TerminalReplication : BaseReplication, ITerminalReplication
    {
        private TerminalImportRepository importRepository;

        public TerminalReplication()
        {
            importRepository = new TerminalImportRepository();
        }

        /// <summary>
        /// storeId, batchSize and mobileDeviceId are used only in the failure log. Only appId and
        /// terminalId reach the server.
        /// </summary>
        public Terminal Replicate(string appId, string storeId, string terminalId, int batchSize, string mobileDeviceId)
        {
            int repeat = 0;
            TotalCount = 0;
            Terminal posterminal;

            try
            {
                do
                {
                    posterminal = ReplicateTerminals(appId, terminalId);

                    // The InventoryException thrown here is caught below, logged, and rethrown
                    // with the same code.
                    if (posterminal == null)
                    {
                        throw new InventoryException(InventoryErrorCode.ReplTerminalFailed);
                    }

                    List<Terminal> ret = new List<Terminal>();
                    ret.Add(posterminal);

                    if (repeat == 0) TotalCount = ret.Count();
                    // The table is cleared only after a terminal has been fetched, so a failed
                    // fetch leaves the existing rows in place. The clear always happens, unlike
                    // the other replications, so only this terminal remains.
                    if (repeat == 0) DeleteAll();

                    SaveToSql(ret);

                    // Recorded with a count of 1, empty keys and Full mode.
                    SaveToDataSync(DataSyncCode.PosTerminals, ret.Count(), TotalCount, string.Empty, string.Empty, DataUpdateType.Full);

                    repeat++;
                }
                while (repeat == 0 && repeat < FAILSAFE_LOOP_ITERATIONS);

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
                SaveToLog("TerminalReplication.Replicate", text, ex);

                // Inventory errors, including the missing-terminal case, keep their code. Others
                // are wrapped as ReplTerminalFailed.
                if (ex is InventoryException)
                {
                    throw ex;
                }

                throw new InventoryException(InventoryErrorCode.ReplTerminalFailed, ex);
            }

            // Every path that gets here has passed through the loop body, so the fetched terminal
            // is non-null.
            return posterminal;
        }

        /// <summary>
        /// Makes up to retryCounter attempts. An XmlException stops at once. Other failures are
        /// thrown only on the last attempt. If retryCounter is below 1, no request is made and null
        /// is returned.
        /// </summary>
        private Terminal ReplicateTerminals(string appId, string terminalId)
        {
            Terminal ret = null;
            for (int retry = 1; retry <= retryCounter; retry++)
            {
                try //loop replication request sending 1/batchSize request
                {
                    ret = replicationRepository.POSTerminalGetById(appId, terminalId);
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

            return ret;
        }

        /// <summary>
        /// Save is retried up to sqlRetryCounter times, and only the final failure is thrown.
        /// </summary>
        private void SaveToSql(List<Terminal> data)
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
