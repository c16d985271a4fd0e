/*
 * Mirrors replicated barcode mask records into the local SQLite BARCODEMASKTABLE. DeleteAll
 * empties the table on a connection of its own. Save handles a whole batch on one connection and
 * one transaction: it prepares a single insert-or-replace command once, then walks the list in
 * order. It passes each item flagged IsDeleted to Delete with the same connection, and writes
 * every other item by reassigning the command's shared parameter values. Each public call opens
 * and closes its own connection, so the methods share no state apart from the sqlInsert text.
 */
using System.Collections.Generic;
using MelriVik.Omni.Domain.DataModel.Base.Replication;
using MelriVik.Omni.Infrastructure.Data.SQLite.DB;
using Microsoft.Data.Sqlite;

namespace MelriVik.Omni.Infrastructure.Data.SQLite.Inventory.DataImport
{
    public class BarcodeMaskImportRepository
    {
        /// <summary>
        /// Seven named parameters fill seven columns. With INSERT OR REPLACE, a row that clashes
        /// with an existing row on a unique or primary key replaces that row instead of failing, so
        /// the same ID imported twice leaves one row holding the later values.
        /// </summary>
        private string sqlInsert = @"
INSERT OR REPLACE INTO BARCODEMASKTABLE(ID, MASK, DESCRIPTION, TYPE, PREFIX, SYMBOLOGY, NUMBER_SERIES) 
VALUES(@ID, @MASK, @DESCRIPTION, @TYPE, @PREFIX, @SYMBOLOGY, @NUMBER_SERIES)
";
        /// <summary>
        /// Removes every barcode mask row in one statement, outside any transaction, and does not
        /// report how many rows were removed.
        /// </summary>
        public void DeleteAll()
        {
            using (var conn = new SqliteConnection(SqliteHelper.DatabaseConnectionString()))
            {
                conn.Open();
                string cmdText = ("delete from BARCODEMASKTABLE");
                using (SqliteCommand cmd = new SqliteCommand(cmdText, conn))
                {
                    cmd.ExecuteNonQuery();
                }
                conn.Close();
            }
        }

        public void Save(List<ReplBarcodeMask> barcodeMasks)
        {
            // A null or empty batch returns at once without opening a connection, so the table
            // stays as it was.
            if (barcodeMasks == null || barcodeMasks.Count == 0)
                return;

            using (var conn = new SqliteConnection(SqliteHelper.DatabaseConnectionString()))
            {
                conn.Open();
                // If anything throws before Commit, the transaction is disposed without being
                // committed and every row written so far in this batch is rolled back.
                using (SqliteTransaction transaction = conn.BeginTransaction())
                {
                    using (SqliteCommand cmd = conn.CreateCommand())
                    {
                        cmd.CommandText = sqlInsert;
                        cmd.Transaction = transaction;

                        var IDParam = new SqliteParameter("@ID", SqliteType.Integer);
                        var MASKParam = new SqliteParameter("@MASK", SqliteType.Text);
                        var DESCRIPTIONParam = new SqliteParameter("@DESCRIPTION", SqliteType.Text);
                        var TYPEParam = new SqliteParameter("@TYPE", SqliteType.Integer);
                        var PREFIXParam = new SqliteParameter("@PREFIX", SqliteType.Text);
                        var SYMBOLOGYParam = new SqliteParameter("@SYMBOLOGY", SqliteType.Integer);
                        var NUMBER_SERIESParam = new SqliteParameter("@NUMBER_SERIES", SqliteType.Text);

                        cmd.Parameters.Add(IDParam);
                        cmd.Parameters.Add(MASKParam);
                        cmd.Parameters.Add(DESCRIPTIONParam);
                        cmd.Parameters.Add(TYPEParam);
                        cmd.Parameters.Add(PREFIXParam);
                        cmd.Parameters.Add(SYMBOLOGYParam);
                        cmd.Parameters.Add(NUMBER_SERIESParam);

                        // The command is prepared once and reused for every item. The parameter
                        // objects stay attached to it, so each pass only changes their Value.
                        cmd.Prepare();

                        foreach (var item in barcodeMasks)
                        {
                            // A flagged item is removed by its ID instead of being written, so one
                            // batch can mix deletions and upserts, applied in list order.
                            if (item.IsDeleted)
                                Delete(item.Id, conn);
                            else
                            {
                                IDParam.Value = item.Id;
                                MASKParam.Value = item.MaskType;
                                DESCRIPTIONParam.Value = item.Description;
                                TYPEParam.Value = item.MaskType;
                                PREFIXParam.Value = item.Prefix;
                                SYMBOLOGYParam.Value = item.Symbology;
                                NUMBER_SERIESParam.Value = item.NumberSeries;
                                // Runs the prepared insert with the values just assigned. The next
                                // item overwrites them.
                                cmd.ExecuteNonQueryWithNulls();
                            }
                        }
                        transaction.Commit();
                        cmd.Dispose();
                    }
                    transaction.Dispose();
                }
                conn.Close();
            }
        }

        /// <summary>
        /// Deletes the row with the given ID through a new command on the caller's open connection.
        /// The caller keeps ownership of the connection and closes it.
        /// </summary>
        private void Delete(int Id, SqliteConnection conn)
        {
            using (SqliteCommand cmd = conn.CreateCommand())
            {
                cmd.CommandText = string.Format("delete from BARCODEMASKTABLE where ID = '{0}'", Id);
                cmd.ExecuteNonQuery();
            }
        }
    }
}
