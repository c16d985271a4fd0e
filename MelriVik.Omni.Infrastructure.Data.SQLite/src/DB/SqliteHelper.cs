using System.IO;
using MelriVik.Omni.Infrastructure.Data.SQLite.Inventory;
using Microsoft.Data.Sqlite;

namespace MelriVik.Omni.Infrastructure.Data.SQLite.DB
{
    /// <summary>
    /// Where the local database file lives. The app sets DatabaseFolder to a folder of the device
    /// before the first database call.
    /// </summary>
    public static class SqliteHelper
    {
        private static string preparedFile;

        public static string DatabaseFolder { get; set; }

        public static string DatabaseFilePath
        {
            get { return Path.Combine(DatabaseFolder, SqlMobileHelper.DbName); }
        }

        /// <summary>
        /// Connection string of the database file; the schema is created first when the file is
        /// new.
        /// </summary>
        public static string DatabaseConnectionString()
        {
            string filePath = DatabaseFilePath;
            string connectionString = new SqliteConnectionStringBuilder { DataSource = filePath }.ToString();
            if (preparedFile != filePath)
            {
                using (var connection = new SqliteConnection(connectionString))
                {
                    connection.Open();
                    Connection.CreateSchemaIfNew(connection);
                }
                preparedFile = filePath;
            }
            return connectionString;
        }

        internal static void Forget()
        {
            preparedFile = null;
        }
    }
}
