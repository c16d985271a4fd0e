/*
 * Copies menu headers from replication records into the local SQLite table. Save opens its own
 * connection, prepares one parameterised upsert and runs it once per record inside a single
 * transaction, so the whole list is committed together. DeleteAll clears the table on a separate
 * connection and has to be called first when a full replacement is wanted.
 */
using System;
using System.Collections.Generic;
using MelriVik.Omni.Domain.DataModel.Inventory.Replication;
using MelriVik.Omni.Infrastructure.Data.SQLite.DB;
using Microsoft.Data.Sqlite;

namespace MelriVik.Omni.Infrastructure.Data.SQLite.Inventory.DataImport
{
    /// <summary>
    /// Writes menu header rows into MENUHEADERTABLE. Each save upserts the given list; clearing the
    /// table is left to DeleteAll.
    /// </summary>
    public class MenuHeadersImportRepository
    {
        /// <summary>
        /// With INSERT OR REPLACE, a row that collides with an existing one on a unique or primary
        /// key replaces the old row instead of raising a constraint error.
        /// </summary>
        private string sqlInsert =
@"
INSERT OR REPLACE INTO MENUHEADERTABLE(MENUID,TITLE,BITMAP) 
VALUES(@MENUID,@TITLE,@BITMAP)
";
        public void DeleteAll()
        {
            using (var conn = new SqliteConnection(SqliteHelper.DatabaseConnectionString()))
            {
                conn.Open();
                string sqlString = string.Format("delete from MENUHEADERTABLE");
                using (SqliteCommand command = new SqliteCommand(sqlString, conn))
                {
                    command.ExecuteNonQuery();
                }
                conn.Close();
            }
        }

        /// <summary>
        /// Headers not in the list are kept. A null or empty list does nothing.
        /// </summary>
        public void Save(List<ReplInvMenu> menuHeaderList)
        {
            if (menuHeaderList == null || menuHeaderList.Count == 0) return;
            using (var conn = new SqliteConnection(SqliteHelper.DatabaseConnectionString()))
            {
                conn.Open();
                using (SqliteTransaction transaction = conn.BeginTransaction())
                {
                    using (var command = conn.CreateCommand())
                    {
                        command.CommandText = sqlInsert;
                        command.Transaction = transaction;

                        // The three parameters are created once, and only their values change per
                        // record, so the prepared statement is reused for the whole list.
                        SqliteParameter MENUID = new SqliteParameter("@MENUID", SqliteType.Text);
                        SqliteParameter TITLE = new SqliteParameter("@TITLE", SqliteType.Text);
                        SqliteParameter BITMAP = new SqliteParameter("@BITMAP", SqliteType.Text);

                        command.Parameters.Add(MENUID);
                        command.Parameters.Add(TITLE);
                        command.Parameters.Add(BITMAP);

                        command.Prepare();
                        foreach (ReplInvMenu menuheader in menuHeaderList)
                        {
                            // Null fields are stored as empty strings, so a header with no bitmap
                            // gets '' in BITMAP rather than NULL.
                            MENUID.Value = menuheader.Code ?? string.Empty;
                            TITLE.Value = menuheader.Text ?? string.Empty;
                            BITMAP.Value = menuheader.Bitmap ?? string.Empty;

                            command.ExecuteNonQueryWithNulls();
                        }
                    }
                    // Nothing is visible to other connections until this commit. An exception in
                    // the loop leaves the using block without committing, and disposing the
                    // uncommitted transaction rolls it back.
                    transaction.Commit();
                }
                conn.Close();
            }
        }
    }
}
