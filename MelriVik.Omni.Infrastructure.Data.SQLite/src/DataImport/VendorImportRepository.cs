/*
 * Loads replicated vendors into VENDORTABLE on its own SqliteConnection. Save walks the list in
 * one transaction, upserting live vendors with a single prepared command. Vendors flagged
 * IsDeleted are deleted through a separate command that shares the transaction. DeleteAll empties
 * the table outside any transaction.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using MelriVik.Omni.Domain.DataModel.Base.Replication;
using MelriVik.Omni.Infrastructure.Data.SQLite.DB;
using Microsoft.Data.Sqlite;

namespace MelriVik.Omni.Infrastructure.Data.SQLite.Inventory.DataImport
{
    /// <summary>
    /// Writes replicated vendors into VENDORTABLE, with an upper-cased copy of the name for
    /// searching.
    /// </summary>
    public class VendorImportRepository
    {
        /// <summary>
        /// INSERT OR REPLACE overwrites a vendor that already has a row with the same key.
        /// </summary>
        private string sqlInsert = "INSERT OR REPLACE INTO VENDORTABLE(VENDORID,NAME,SEARCHTEXT) VALUES(@VENDORID,@NAME,@SEARCHTEXT)";

        public void DeleteAll()
        {
            using (var conn = new SqliteConnection(SqliteHelper.DatabaseConnectionString()))
            {
                conn.Open();
                using (SqliteCommand cmd = new SqliteCommand("delete from VENDORTABLE", conn))
                {
                    cmd.ExecuteNonQuery();
                }
            }
        }

        /// <summary>
        /// Upserts live vendors and deletes those flagged IsDeleted, in one transaction. A null or
        /// empty list does nothing.
        /// </summary>
        public void Save(List<ReplVendor> vendorList)
        {
            if (vendorList == null || vendorList.Count == 0)
                return;

            using (var conn = new SqliteConnection(SqliteHelper.DatabaseConnectionString()))
            {
                conn.Open();
                using (SqliteTransaction transaction = conn.BeginTransaction())
                {
                    using (SqliteCommand cmd = conn.CreateCommand())
                    {
                        cmd.CommandText = sqlInsert;
                        cmd.Transaction = transaction;
                        var vendorId = cmd.Parameters.Add("@VENDORID", SqliteType.Text);
                        var name = cmd.Parameters.Add("@NAME", SqliteType.Text);
                        var searchText = cmd.Parameters.Add("@SEARCHTEXT", SqliteType.Text);
                        cmd.Prepare();

                        foreach (ReplVendor vendor in vendorList)
                        {
                            // Entries run in list order, so a delete followed by a live entry for
                            // the same id leaves the vendor stored.
                            if (vendor.IsDeleted)
                            {
                                Delete(vendor.Id, conn, transaction);
                                continue;
                            }
                            vendorId.Value = vendor.Id;
                            name.Value = (object)vendor.Name ?? DBNull.Value;
                            // SEARCHTEXT is the name upper-cased by invariant rules, so "Acme
                            // Supply" becomes "ACME SUPPLY". A null name leaves both NAME and
                            // SEARCHTEXT NULL.
                            searchText.Value = (object)vendor.Name?.ToUpper(CultureInfo.InvariantCulture) ?? DBNull.Value;
                            cmd.ExecuteNonQuery();
                        }
                    }
                    // Committing once after the loop makes the batch all or nothing: an exception
                    // leaves the transaction to be rolled back on dispose.
                    transaction.Commit();
                }
            }
        }

        private void Delete(string id, SqliteConnection conn, SqliteTransaction transaction)
        {
            using (SqliteCommand cmd = conn.CreateCommand())
            {
                cmd.Transaction = transaction;
                cmd.CommandText = "delete from VENDORTABLE where VENDORID = @VENDORID";
                // A null id is bound as NULL, which matches no row, so nothing is deleted.
                cmd.Parameters.AddWithValue("@VENDORID", (object)id ?? DBNull.Value);
                cmd.ExecuteNonQuery();
            }
        }
    }
}
