/*
 * Writes replicated barcode records into the local SQLite BARCODETABLE. Save applies a whole batch
 * inside one transaction on one connection. It reuses a single prepared insert-or-replace command
 * and rebinds its five parameters for each record. Records flagged as deleted go to Delete
 * instead, which runs its own command on the same connection and transaction. DeleteAll empties
 * the table on a separate connection with no transaction.
 */
using System;
using System.Collections.Generic;
using MelriVik.Omni.Domain.DataModel.Base.Replication;
using MelriVik.Omni.Domain.DataModel.Inventory;
using MelriVik.Omni.Infrastructure.Data.SQLite.DB;
using Microsoft.Data.Sqlite;

namespace MelriVik.Omni.Infrastructure.Data.SQLite.Inventory.DataImport
{
    public class BarcodeImportRepository
    {
        /// <summary>
        /// On a unique or primary-key conflict SQLite removes the old row and inserts this one, so
        /// replaying a record updates it instead of failing.
        /// </summary>
        private string sqlInsert = @"
INSERT OR REPLACE INTO BARCODETABLE(ITEMBARCODE,ITEMID,VARIANTCODE,UNITOFMEASURECODE,DESCRIPTION) 
VALUES(@ITEMBARCODE,@ITEMID,@VARIANTCODE,@UNITOFMEASURECODE,@DESCRIPTION)
";

        public void DeleteAll()
        {
            using (var cnn = new SqliteConnection(SqliteHelper.DatabaseConnectionString()))
            {
                cnn.Open();
                string sql = "delete from BARCODETABLE";
                using (var cmd = new SqliteCommand(sql, cnn))
                {
                    cmd.ExecuteNonQuery();
                }
                cnn.Close();
            }
        }
        
        public void Save(List<ReplBarcode> barcodes)
        {
            // A null or empty batch returns before any connection or transaction is opened.
            if (barcodes == null || barcodes.Count == 0) return;
                
            using (var conn = new SqliteConnection(SqliteHelper.DatabaseConnectionString()))
            {
                conn.Open();
                using (var transaction = conn.BeginTransaction())
                {
                    using (var cmd = conn.CreateCommand())
                    {
                        cmd.CommandText = this.sqlInsert;
                        cmd.Transaction = transaction;
                        var p1 = new SqliteParameter("@ITEMBARCODE", SqliteType.Text);
                        var p2 = new SqliteParameter("@ITEMID", SqliteType.Text);
                        var p3 = new SqliteParameter("@VARIANTCODE", SqliteType.Text);
                        var p4 = new SqliteParameter("@UNITOFMEASURECODE", SqliteType.Text);
                        var p5 = new SqliteParameter("@DESCRIPTION", SqliteType.Text);

                        cmd.Parameters.Add(p1);
                        cmd.Parameters.Add(p2);
                        cmd.Parameters.Add(p3);
                        cmd.Parameters.Add(p4);
                        cmd.Parameters.Add(p5);
                        // The command is prepared once, and the loop only changes the parameter
                        // values.
                        cmd.Prepare();

                        foreach (var barcode in barcodes)
                        {
                            // Records are applied in list order, so a delete and an upsert for the
                            // same Id in one batch end in whichever comes last.
                            if (barcode.IsDeleted)
                                Delete(barcode.Id, conn, transaction);
                            else
                            {
                                p1.Value = barcode.Id;
                                p2.Value = barcode.ItemId;
                                // The record's VariantId is stored in the VARIANTCODE column.
                                p3.Value = barcode.VariantId;
                                p4.Value = barcode.UnitOfMeasure;
                                p5.Value = barcode.Description;
                                cmd.ExecuteNonQueryWithNulls();
                            }
                        }
                        // Nothing is committed until every record has been applied; an exception
                        // before this leaves the transaction uncommitted, and disposing it rolls
                        // the whole batch back.
                        transaction.Commit();
                        cmd.Dispose();
                    }
                    transaction.Dispose();
                }
                conn.Close();
            }

        }

        private void Delete(string Id, SqliteConnection conn, SqliteTransaction transaction)
        {
            using (var cmd = conn.CreateCommand())
            {
                cmd.Transaction = transaction;
                cmd.CommandText = "delete from BARCODETABLE where ITEMBARCODE = @ITEMBARCODE";
                // A null Id is bound as an empty string, so it matches only rows whose barcode is
                // empty.
                cmd.Parameters.AddWithValue("@ITEMBARCODE", Id ?? string.Empty);
                cmd.ExecuteNonQuery();
            }
        }

    }
}
