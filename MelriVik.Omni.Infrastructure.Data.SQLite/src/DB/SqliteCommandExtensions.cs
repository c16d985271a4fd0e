using System;
using Microsoft.Data.Sqlite;

namespace MelriVik.Omni.Infrastructure.Data.SQLite.DB
{
    /// <summary>
    /// Microsoft.Data.Sqlite refuses a parameter whose value is null; the import repositories
    /// leave null for a missing value, which is stored as NULL.
    /// </summary>
    internal static class SqliteCommandExtensions
    {
        public static int ExecuteNonQueryWithNulls(this SqliteCommand command)
        {
            foreach (SqliteParameter parameter in command.Parameters)
            {
                if (parameter.Value == null)
                    parameter.Value = DBNull.Value;
            }
            return command.ExecuteNonQuery();
        }
    }
}
