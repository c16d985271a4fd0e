/*
 * Replaces the local store list with the stores supplied. Save clears STORETABLE and inserts each
 * store's id and description through one reused command, all in a single transaction, so the table
 * ends up holding only the stores from the list. DeleteAll clears the table on its own connection
 * without inserting anything.
 */
using System;
using System.Collections.Generic;
using MelriVik.Omni.Domain.DataModel.Base.Setup;
using MelriVik.Omni.Infrastructure.Data.SQLite.DB;
using Microsoft.Data.Sqlite;

namespace MelriVik.Omni.Infrastructure.Data.SQLite.Inventory.DataImport
{
    public class StoreImportRepository
    {
        /// <summary>
        /// Since the table was just cleared, a collision can only occur between entries of the same
        /// list, and then the later entry's row is kept.
        /// </summary>
        private string sqlInsert =
@"
INSERT OR REPLACE INTO STORETABLE(STOREID,NAME) VALUES(@STOREID,@NAME)
";
        public void DeleteAll()
        {
            using (var conn = new SqliteConnection(SqliteHelper.DatabaseConnectionString()))
            {
                conn.Open();
                string sqlString = string.Format("delete from STORETABLE");
                using (SqliteCommand command = new SqliteCommand(sqlString, conn))
                {
                    command.ExecuteNonQuery();
                }
                conn.Close();
            }
        }

        /// <summary>
        /// A null or empty list returns before the delete, so the existing stores stay in place.
        /// </summary>
        public void Save(List<Store> storeList)
        {
            if (storeList == null || storeList.Count == 0)
                return;
            // The table is cleared in the insert transaction. A failed insert therefore rolls back
            // to the old rows.
            using (var conn = new SqliteConnection(SqliteHelper.DatabaseConnectionString()))
            {
                conn.Open();
                using (SqliteTransaction transaction = conn.BeginTransaction())
                {
                    using (var command = conn.CreateCommand())
                    {
                        // The transaction is attached before the delete runs, so the delete is
                        // part of it and is undone with it.
                        command.Transaction = transaction;
                        command.CommandText = "delete from STORETABLE";
                        command.ExecuteNonQuery();
                        // The same command is reused. Its text switches to the insert only after
                        // the delete has run with no parameters; the parameters and Prepare that
                        // follow apply only to the insert.
                        command.CommandText = sqlInsert;

                        SqliteParameter STOREID = new SqliteParameter("@STOREID", SqliteType.Text);
                        SqliteParameter NAME = new SqliteParameter("@NAME", SqliteType.Text);
                        command.Parameters.Add(STOREID);
                        command.Parameters.Add(NAME);
                        command.Prepare();
                        foreach (Store store in storeList)
                        {
                            STOREID.Value = store.Id;
                            // NAME takes the store's Description.
                            NAME.Value = store.Description;
                            command.ExecuteNonQueryWithNulls();
                        }
                    }
                    transaction.Commit();
                }
                conn.Close();
            }
        }
    }
}
