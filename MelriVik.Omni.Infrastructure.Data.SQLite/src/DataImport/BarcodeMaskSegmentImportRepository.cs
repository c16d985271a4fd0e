/*
 * Mirrors replicated barcode mask segment records into the local SQLite BARCODEMASKSEGMENTTABLE.
 * DeleteAll clears the table on a connection of its own. Save takes a batch and works through it
 * in list order inside one transaction on one connection. It hands each item flagged IsDeleted to
 * Delete with that connection. It upserts every other item through one prepared command whose
 * seven parameters are reassigned for each item. Nothing is kept between calls, because each
 * public method opens and closes its own connection.
 */
using System.Collections.Generic;
using System.Linq;
using MelriVik.Omni.Domain.DataModel.Base.Replication;
using MelriVik.Omni.Infrastructure.Data.SQLite.DB;
using Microsoft.Data.Sqlite;

namespace MelriVik.Omni.Infrastructure.Data.SQLite.Inventory.DataImport
{
    public class BarcodeMaskSegmentImportRepository
    {
        /// <summary>
        /// Through INSERT OR REPLACE, a row that collides with an existing one on a unique or
        /// primary key takes its place, so re-importing a segment ID leaves one row with the newest
        /// values.
        /// </summary>
        private string sqlInsert = @"
INSERT OR REPLACE INTO BARCODEMASKSEGMENTTABLE(ID, MASK_ID, NUMBER, LENGTH, TYPE, DECIMALS, CHAR) 
VALUES(@ID, @MASK_ID, @NUMBER, @LENGTH, @TYPE, @DECIMALS, @CHAR)
";
        /// <summary>
        /// Clears the whole segment table in one statement, outside any transaction.
        /// </summary>
        public void DeleteAll()
        {
            using (var conn = new SqliteConnection(SqliteHelper.DatabaseConnectionString()))
            {
                conn.Open();
                string cmdText = ("delete from BARCODEMASKSEGMENTTABLE");
                using (SqliteCommand cmd = new SqliteCommand(cmdText, conn))
                {
                    cmd.ExecuteNonQuery();
                }
                conn.Close();
            }
        }

        /// <summary>
        /// Segments and masks are saved by separate repositories. MASK_ID is written only as a
        /// value, and nothing here checks that a matching mask row exists.
        /// </summary>
        public void Save(List<ReplBarcodeMaskSegment> barcodeMaskSegments)
        {
            // With a null or empty list the method returns before any connection is opened, and
            // the table is left as it was.
            if (barcodeMaskSegments == null || barcodeMaskSegments.Count == 0)
                return;

            using (var conn = new SqliteConnection(SqliteHelper.DatabaseConnectionString()))
            {
                conn.Open();
                // The transaction covers the whole batch. An exception before Commit leaves it
                // uncommitted, and disposing it rolls back every segment written so far.
                using (SqliteTransaction transaction = conn.BeginTransaction())
                {
                    using (SqliteCommand cmd = conn.CreateCommand())
                    {
                        cmd.CommandText = sqlInsert;
                        cmd.Transaction = transaction;

                        var IDParam = new SqliteParameter("@ID", SqliteType.Integer);
                        var MASK_IDParam = new SqliteParameter("@MASK_ID", SqliteType.Integer);
                        var NUMBERParam = new SqliteParameter("@NUMBER", SqliteType.Integer);
                        var LENGTHParam = new SqliteParameter("@LENGTH", SqliteType.Integer);
                        var TYPEParam = new SqliteParameter("@TYPE", SqliteType.Integer);
                        var DECIMALSParam = new SqliteParameter("@DECIMALS", SqliteType.Integer);
                        var CHARParam = new SqliteParameter("@CHAR", SqliteType.Text);

                        cmd.Parameters.Add(IDParam);
                        cmd.Parameters.Add(MASK_IDParam);
                        cmd.Parameters.Add(NUMBERParam);
                        cmd.Parameters.Add(LENGTHParam);
                        cmd.Parameters.Add(TYPEParam);
                        cmd.Parameters.Add(DECIMALSParam);
                        cmd.Parameters.Add(CHARParam);

                        // The statement is prepared once. Each item then changes only the Value of
                        // the parameter objects already attached to the command.
                        cmd.Prepare();

                        foreach (var item in barcodeMaskSegments)
                        {
                            // Deleted items are removed by ID and skip the insert, so for each
                            // item the flag alone decides between delete and upsert.
                            if (item.IsDeleted)
                                Delete(item.Id, conn);
                            else
                            {
                                IDParam.Value = item.Id;
                                MASK_IDParam.Value = item.MaskId;
                                NUMBERParam.Value = item.Number;
                                LENGTHParam.Value = item.Length;
                                TYPEParam.Value = item.SegmentType;
                                DECIMALSParam.Value = item.Decimals;
                                CHARParam.Value = item.Char;
                                // Executes the prepared insert with the current item's values.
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
        /// Removes the segment row with the given ID through a new command on the connection passed
        /// in, which the caller still owns and closes.
        /// </summary>
        private void Delete(int Id, SqliteConnection conn)
        {
            using (SqliteCommand cmd = conn.CreateCommand())
            {
                cmd.CommandText = string.Format("delete from BARCODEMASKSEGMENTTABLE where ID = '{0}'", Id);
                cmd.ExecuteNonQuery();
            }
        }
    }
}
