/*
 * Reads and writes sync-progress records in a SQLite table keyed by code and update type, and
 * holds the SQL that creates and drops that table. Each public method opens its own Connection in
 * a using block, passes it to a new DataSyncProvider, and rethrows any failure as an
 * InventoryException with an error code for that operation. Saving first sets LASTROWUPDATED to 0
 * on every row through a separate raw SqliteConnection, then saves through the provider.
 */
using MelriVik.Omni.Domain.DataModel.Inventory;
using MelriVik.Omni.Domain.DataModel.Inventory.DataSyncs;
using MelriVik.Omni.Domain.DataModel.Inventory.Menus.ActionItems;
using MelriVik.Omni.Domain.Services.Inventory.DataSyncs;
using MelriVik.Omni.Infrastructure.Data.SQLite.DB;
using MelriVik.Omni.Infrastructure.Data.SQLite.Inventory.DataSyncing;
using Microsoft.Data.Sqlite;
using System;
using System.Collections.Generic;

namespace MelriVik.Omni.Inventory.Infrastructure.Data.Sqlite.DataSyncing
{
    /// <summary>
    /// Holds no state; each call opens and disposes its own connection, so separate calls never
    /// share a transaction.
    /// </summary>
    public class DataSyncRepository : IDataSyncRepository
    {

        /// <summary>
        /// Looks up one record by the full primary key pair; a provider or connection failure
        /// surfaces as DataSyncGetByIdError, with the original exception as its inner exception.
        /// </summary>
        public DataSync DataSyncGetById(DataSyncCode code, DataUpdateType dataUpdateType)
        {
            DataSync dataSync = null;
            try
            {
                using (Connection conn = new Connection())
                {
                    DataSyncProvider DataSyncProv = new DataSyncProvider();
                    dataSync = DataSyncProv.GetById(conn, code, dataUpdateType);
                }
            }
            catch (Exception ex)
            {
                throw new InventoryException(InventoryErrorCode.DataSyncGetByIdError, ex);
            }

            return dataSync;
        }
        /// <summary>
        /// Uses the same DataSyncGetByIdError code as the two-key overload, so callers cannot tell
        /// the two lookups apart by error code.
        /// </summary>
        public DataSync DataSyncGetById( DataSyncCode code)
        {
            DataSync dataSync = null;
            try
            {
                using (Connection conn = new Connection())
                {
                    DataSyncProvider DataSyncProv = new DataSyncProvider();
                    dataSync = DataSyncProv.GetById(conn, code);
                }
            }
            catch (Exception ex)
            {
                throw new InventoryException(InventoryErrorCode.DataSyncGetByIdError, ex);
            }

            return dataSync;
        }
        /// <summary>
        /// Failures are reported as DataSyncGetLastError; which row counts as last is decided by
        /// the provider.
        /// </summary>
        public DataSync DataSyncGetLast()
        {
            DataSync dataSync = null;
            try
            {
                using (Connection conn = new Connection())
                {
                    DataSyncProvider DataSyncProv = new DataSyncProvider();
                    dataSync = DataSyncProv.GetLast(conn);
                }
            }
            catch (Exception ex)
            {
                throw new InventoryException(InventoryErrorCode.DataSyncGetLastError, ex);
            }

            return dataSync;
        }
        public List<DataSync> DataSyncGetAll()
        {
            // This empty list is always either overwritten by the provider's result or discarded
            // when the catch throws.
            List<DataSync> dataSyncList = new List<DataSync>();
            try
            {
                using (Connection conn = new Connection())
                {
                    DataSyncProvider DataSyncProv = new DataSyncProvider();
                    dataSyncList = DataSyncProv.GetAll(conn);
                }
            }
            catch (Exception ex)
            {
                throw new InventoryException(InventoryErrorCode.DataSyncGetAllError, ex);
            }

            return dataSyncList;
        }

        public void DataSyncSave(DataSync dataSync)
        {
            // Runs outside the try, so a failure here escapes without being wrapped as
            // DataSyncSaveError. It also commits on its own connection, so if the later save
            // fails, every row has already been set to 0.
            ClearLastUpdatedFlag();
            try
            {
                using (Connection conn = new Connection())
                {
                    DataSyncProvider DataSyncProv = new DataSyncProvider();
                    DataSyncProv.Save(conn, dataSync);
                }
            }
            catch (Exception ex)
            {
                throw new InventoryException(InventoryErrorCode.DataSyncSaveError, ex);
            }
            
        }

        /// <summary>
        /// Uses a raw SqliteConnection built from SqliteHelper's connection string rather than the
        /// Connection wrapper, and its update has no WHERE clause, so it touches every row.
        /// </summary>
        public void ClearLastUpdatedFlag()
        {
            try
            {
                using (SqliteConnection conn = new SqliteConnection(SqliteHelper.DatabaseConnectionString()))
                {
                    conn.Open();

                    using (SqliteCommand cmd = new SqliteCommand("update DATASYNCTABLE set LASTROWUPDATED=0 ", conn))
                    {
                        cmd.ExecuteNonQuery();
                    }
                    conn.Close();
                }

            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// The composite primary key on CODE and DATAUPDATETYPE allows at most one row per pair,
        /// and NOCASE collation makes codes that differ only in letter case collide. CREATEDATE
        /// defaults to local time when an insert omits it.
        /// </summary>
        public const string CreateTable = @"CREATE TABLE  IF NOT EXISTS DATASYNCTABLE (
			                                CODE						nvarchar(30) NOT NULL COLLATE NOCASE,
			                                DATAUPDATETYPE	nvarchar(10) NOT NULL COLLATE NOCASE,
			                                COUNT						int NOT NULL,
                                            TOTALCOUNT                  int NOT NULL,
                                            LASTROWUPDATED               int NOT NULL,
			                                LASTRECORDKEY		nvarchar(40) NULL COLLATE NOCASE,
			                                MAXRECORDKEY		nvarchar(40) NULL COLLATE NOCASE,
                                            INITIALREPLICATIONDONE       int NOT NULL,
			                                CREATEDATE			datetime NOT NULL DEFAULT (datetime('now', 'localtime')), 
			                                CREATEDBY				nvarchar(200) NULL COLLATE NOCASE,
                                         CONSTRAINT PK_DATASYNCTABLE  PRIMARY KEY (CODE, DATAUPDATETYPE));";

        /// <summary>
        /// IF EXISTS makes the drop do nothing when the table is absent.
        /// </summary>
        public const string DeleteTable = @"DROP TABLE IF EXISTS DATASYNCTABLE;";
    }
}
