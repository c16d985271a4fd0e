/*
 * Writes replicated customer records into the local SQLite CUSTOMERTABLE. DeleteAll empties the
 * table on a connection of its own. Save runs a batch through one transaction with a single
 * prepared insert-or-replace command. It removes items flagged IsDeleted by account number through
 * Delete, and upserts the rest with a name and a search text derived from that name. Each public
 * call opens and closes its own connection.
 */
using System;
using System.Collections.Generic;
using MelriVik.Omni.Domain.DataModel.Base.Replication;
using MelriVik.Omni.Infrastructure.Data.SQLite.DB;
using Microsoft.Data.Sqlite;
using System.Data;
using System.Globalization;

namespace MelriVik.Omni.Infrastructure.Data.SQLite.Inventory.DataImport
{
    public class CustomerImportRepository
    {
        /// <summary>
        /// CUSTOMERID takes the account number. With INSERT OR REPLACE, a customer whose key
        /// already exists is overwritten instead of raising a constraint error.
        /// </summary>
        private string sqlInsert = @"
INSERT OR REPLACE INTO CUSTOMERTABLE(CUSTOMERID,NAME,SEARCHTEXT) VALUES(@CUSTOMERID,@NAME,@SEARCHTEXT)
";
        /// <summary>
        /// Clears every customer row in one statement, outside any transaction.
        /// </summary>
        public void DeleteAll()
        {
            using (var conn = new SqliteConnection(SqliteHelper.DatabaseConnectionString()))
            {
                conn.Open();
                string cmdText = ("delete from CUSTOMERTABLE");
                using (SqliteCommand cmd = new SqliteCommand(cmdText, conn))
                {
                    cmd.ExecuteNonQuery();
                }
                conn.Close();
            }
        }

        public void Save(List<ReplCustomer> customerList)
        {
            // A null or empty list returns without opening a connection, so the table is left
            // alone.
            if (customerList == null || customerList.Count == 0)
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

                        var CUSTOMERIDParam = new SqliteParameter("@CUSTOMERID", SqliteType.Text);
                        var NAMEParam = new SqliteParameter("@NAME", SqliteType.Text);
                        var SEARCHTEXTParam = new SqliteParameter("@SEARCHTEXT", DbType.String);

                        cmd.Parameters.Add(CUSTOMERIDParam);
                        cmd.Parameters.Add(NAMEParam);
                        cmd.Parameters.Add(SEARCHTEXTParam);

                        // The insert is prepared once, and each item only reassigns the three
                        // parameter values.
                        cmd.Prepare();

                        foreach (var item in customerList)
                        {
                            // The flag picks between removal and upsert for each item, and items
                            // are handled in list order.
                            if (item.IsDeleted)
                            {
                                Delete(item.AccountNumber, conn);
                            }
                            else
                            {
                                CUSTOMERIDParam.Value = item.AccountNumber;
                                NAMEParam.Value = item.Name;
                                // A null Name is stored as NULL. The invariant culture keeps the
                                // upper-casing the same on every device locale, for example "ab"
                                // becomes "AB".
                                SEARCHTEXTParam.Value = item.Name?.ToUpper(CultureInfo.InvariantCulture);
                                cmd.ExecuteNonQueryWithNulls();
                            }
                        }
                    }
                    // A failure before Commit leaves the transaction uncommitted, and disposing it
                    // rolls back the batch.
                    transaction.Commit();
                }
                conn.Close();
            }
        }

        /// <summary>
        /// Deletes by account number with a bound parameter on the caller's connection. A null
        /// account number is bound as DBNull, and because "= NULL" never matches in SQL, no row is
        /// deleted in that case.
        /// </summary>
        private void Delete(string Id, SqliteConnection conn)
        {
            using (SqliteCommand cmd = conn.CreateCommand())
            {
                cmd.CommandText = "delete from CUSTOMERTABLE where CUSTOMERID = @CUSTOMERID";
                cmd.Parameters.AddWithValue("@CUSTOMERID", (object)Id ?? DBNull.Value);
                cmd.ExecuteNonQuery();
            }
        }
    }
}
