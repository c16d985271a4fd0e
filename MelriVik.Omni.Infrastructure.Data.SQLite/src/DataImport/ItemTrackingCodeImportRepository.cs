/*
 * Keeps the local ItemTrackingCodeTable in step with replicated ReplItemTrackingCode records.
 * DeleteAll empties the table. Save walks a batch in list order, removes records flagged IsDeleted
 * through the private Delete helper on the same open connection, and upserts the rest with one
 * prepared INSERT OR REPLACE command. Save's writes are committed together after the whole list is
 * processed.
 */
using System.Collections.Generic;
using Microsoft.Data.Sqlite;
using MelriVik.Omni.Domain.DataModel.Base.Replication;
using MelriVik.Omni.Infrastructure.Data.SQLite.DB;

namespace MelriVik.Omni.Infrastructure.Data.SQLite.Inventory.DataImport
{
    public class ItemTrackingCodeImportRepository
    {
        /// <summary>
        /// Clears every row of ItemTrackingCodeTable in one autocommitted statement, independent of
        /// Save.
        /// </summary>
        public void DeleteAll()
        {
            using (SqliteConnection sqlConn = new SqliteConnection(SqliteHelper.DatabaseConnectionString()))
            {
                sqlConn.Open();
                string sqlCommandStr = "delete from ItemTrackingCodeTable";
                using (SqliteCommand sqlCommand = new SqliteCommand(sqlCommandStr, sqlConn))
                {
                    sqlCommand.ExecuteNonQuery();
                }
                sqlConn.Close();
            }
        }

        /// <summary>
        /// List order decides the outcome for a repeated code: a deleted entry followed by a live
        /// one ends with the row present, while the reverse order ends with it removed.
        /// </summary>
        public void Save(List<ReplItemTrackingCode> itemTrackingCodes)
        {
            // Null or empty input returns before a connection is opened.
            if (itemTrackingCodes == null || itemTrackingCodes.Count == 0)
                return;
            using (SqliteConnection sqlConn = new SqliteConnection(SqliteHelper.DatabaseConnectionString()))
            {
                sqlConn.Open();

                using (SqliteTransaction sqlTrans = sqlConn.BeginTransaction())
                {
                    using (SqliteCommand insertCommand = sqlConn.CreateCommand())
                    {
                        insertCommand.CommandText = sqlInsert;
                        insertCommand.Transaction = sqlTrans;

                        var pCode = new SqliteParameter("@Code", SqliteType.Text);
                        var pDescription = new SqliteParameter("@Description", SqliteType.Text);
                        // The four tracking flags are bound as Int16 parameters, so they are
                        // stored as small integers.
                        var pUseExpirationDates = new SqliteParameter("@UseExpirationDates", System.Data.DbType.Int16);
                        var pExpirationDateRequired = new SqliteParameter("@ExpirationDateRequired", System.Data.DbType.Int16);
                        var pSerialNumberSpecificTracking = new SqliteParameter("@SerialNumberSpecificTracking", System.Data.DbType.Int16);
                        var pLotSpecificTracking = new SqliteParameter("@LotSpecificTracking", System.Data.DbType.Int16);

                        insertCommand.Parameters.Add(pCode);
                        insertCommand.Parameters.Add(pDescription);
                        insertCommand.Parameters.Add(pUseExpirationDates);
                        insertCommand.Parameters.Add(pExpirationDateRequired);
                        insertCommand.Parameters.Add(pSerialNumberSpecificTracking);
                        insertCommand.Parameters.Add(pLotSpecificTracking);

                        insertCommand.Prepare();

                        foreach (ReplItemTrackingCode itemTrackingCode in itemTrackingCodes)
                        {
                            // Deleted records are not inserted; their Code only selects the row to
                            // remove.
                            if (itemTrackingCode.IsDeleted)
                                Delete(itemTrackingCode.Code, sqlConn);
                            else
                            {
                                pCode.Value = itemTrackingCode.Code;
                                pDescription.Value = itemTrackingCode.Description;
                                pUseExpirationDates.Value = itemTrackingCode.UseExpirationDates;
                                // ManExpirationDateEntryReqired and SNSpecificTracking are written
                                // to the ExpirationDateRequired and SerialNumberSpecificTracking
                                // columns.
                                pExpirationDateRequired.Value = itemTrackingCode.ManExpirationDateEntryReqired;
                                pSerialNumberSpecificTracking.Value = itemTrackingCode.SNSpecificTracking;
                                pLotSpecificTracking.Value = itemTrackingCode.LotSpecificTracking;

                                insertCommand.ExecuteNonQueryWithNulls();
                            }
                        }
                        // Commit happens only after every record is handled. An earlier exception
                        // leaves the transaction uncommitted, and disposing it rolls back the
                        // batch.
                        sqlTrans.Commit();
                        insertCommand.Dispose();
                    }
                    sqlTrans.Dispose();
                }
                sqlConn.Close();
            }
        }

        /// <summary>
        /// Deletes by exact Code match on the caller's open connection. A null code is sent as an
        /// empty string, so it matches only rows whose Code is empty.
        /// </summary>
        private void Delete(string code, SqliteConnection conn)
        {
            using (SqliteCommand sqlCommand = conn.CreateCommand())
            {
                sqlCommand.CommandText = "delete from ItemTrackingCodeTable where Code = @Code";
                sqlCommand.Parameters.AddWithValue("@Code", code ?? string.Empty);
                sqlCommand.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Parameter names must match those created in Save. A row that collides with an existing
        /// one under the table's unique constraints replaces it rather than adding a duplicate.
        /// </summary>
        private string sqlInsert = @"INSERT OR REPLACE INTO ItemTrackingCodeTable(Code, Description, UseExpirationDates, ExpirationDateRequired, SerialNumberSpecificTracking, LotSpecificTracking) 
                                                                    VALUES(@Code, @Description, @UseExpirationDates, @ExpirationDateRequired, @SerialNumberSpecificTracking, @LotSpecificTracking)";
    }
}
