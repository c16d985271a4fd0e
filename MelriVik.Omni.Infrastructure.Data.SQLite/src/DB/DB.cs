using System.Collections.Generic;
using System.IO;
using Microsoft.Data.Sqlite;

namespace MelriVik.Omni.Infrastructure.Data.SQLite.DB
{
    /// <summary>
    /// Whole-database tasks of the app: create, upgrade and delete the local file.
    /// </summary>
    public static class DB
    {
        /// <summary>
        /// Runs the given schema script. The store id is not used by the script.
        /// </summary>
        public static void CreateTables(string storeId, string script)
        {
            using (var connection = new Connection())
            using (SqliteCommand command = connection.CreateCommand(script))
            {
                command.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Runs each statement on its own; a column that is already there counts as done.
        /// </summary>
        public static void UpdateTables(List<string> statements)
        {
            using (var connection = new Connection())
            {
                foreach (string statement in statements)
                {
                    using (SqliteCommand command = connection.CreateCommand(statement))
                    {
                        try
                        {
                            command.ExecuteNonQuery();
                        }
                        catch (SqliteException e) when (e.Message.Contains("duplicate column name"))
                        {
                        }
                    }
                }
            }
        }

        public static void DeleteDB()
        {
            SqliteConnection.ClearAllPools();
            File.Delete(SqliteHelper.DatabaseFilePath);
            SqliteHelper.Forget();
        }
    }
}
