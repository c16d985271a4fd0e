/*
 * Stores and reads string settings as ID/VALUE rows in a SQLite table named SYSTEMSETTINGS. Each
 * call opens its own connection from SqliteHelper's connection string, runs one parameterized
 * statement and then disposes it, so calls share no connection state. The table must exist,
 * through CreateTable, before any save or read succeeds. Every exception inside a call is rethrown
 * as an InventoryException with a save or get error code, with the original kept as the inner
 * exception.
 */
using MelriVik.Omni.Infrastructure.Data.SQLite.DB;
using MelriVik.Omni.Domain.DataModel.Inventory;
using MelriVik.Omni.Domain.Services.Inventory.SystemSettings;
using Microsoft.Data.Sqlite;

namespace MelriVik.Omni.Infrastructure.Data.SQLite.Inventory.SystemSettings
{
    public class SystemSettingsRepository : ISystemSettingsRepository
    {
        /// <summary>
        /// The constructor fills these with default setting IDs; they are settable, so callers can
        /// point them at other IDs.
        /// </summary>
        public string TerminalKey { get; set; }
        public string StoreKey { get; set; }
        public string UrlKey { get; set; }
        public string TimeoutInSecKey { get; set; }
        public string BarcodeMaskPrefix { get; set; }

        /// <summary>
        /// COLLATE NOCASE on ID makes "Terminal" and "terminal" the same primary key, so they are
        /// one row.
        /// </summary>
        public const string CreateTable = "CREATE TABLE IF NOT EXISTS SYSTEMSETTINGS(\r\n" +
                                                "\t                                                ID nvarchar(50) NOT NULL COLLATE NOCASE,\r\n" +
                                                "\t                                                VALUE nvarchar(50) NOT NULL COLLATE NOCASE,\r\n" +
                                                "                                            CONSTRAINT PK_SYSTEMSETTINGS PRIMARY KEY(ID));";

        public const string DeleteTable = "DROP TABLE IF EXISTS SYSTEMSETTINGS;";

        /// <summary>
        /// OR REPLACE turns a save with an existing ID into an overwrite, so saving a key twice
        /// keeps only the last value.
        /// </summary>
        private string sqlSave = "INSERT OR REPLACE INTO SYSTEMSETTINGS(ID, VALUE) VALUES( @ID, @VALUE)";

        public SystemSettingsRepository()
        {
            TerminalKey = "Terminal";
            StoreKey = "Store";
            UrlKey = "Url";
            TimeoutInSecKey = "TimeoutInSec";
            BarcodeMaskPrefix = "Barcode.Mask.Prefix.StripCode";
        }

        public void ValueSave(string key, string value)
        {
            try
            {
                using (SqliteConnection conn = new SqliteConnection(SqliteHelper.DatabaseConnectionString()))
                {
                    conn.Open();
                    using (SqliteCommand command = new SqliteCommand(sqlSave, conn))
                    {
                        command.Parameters.Add("@ID", SqliteType.Text).Value = key;
                        command.Parameters.Add("@VALUE", SqliteType.Text).Value = value;

                        command.ExecuteNonQuery();
                    }
                    conn.Close();
                }
            }
            catch (System.Exception e)
            {
                throw new InventoryException(InventoryErrorCode.CouldNotSaveCurrentInformation, e);
            }
        }

        private static readonly string getSettingsByIdCommandText = "Select * From SYSTEMSETTINGS where ID=@ID";
        public string ValueGetByKey(string key)
        {
            SystemSettingsFactory factory = new SystemSettingsFactory();
            string output = "";

            try
            {
                using (SqliteConnection conn = new SqliteConnection(SqliteHelper.DatabaseConnectionString()))
                {
                    conn.Open();
                    using (SqliteCommand command = new SqliteCommand(getSettingsByIdCommandText, conn))
                    {
                        // The key is trimmed, so " Store " finds the row with ID "Store".
                        command.Parameters.Add("@ID", SqliteType.Text).Value = key.Trim();
                        SqliteDataReader reader = command.ExecuteReader();
                        // ID is the primary key, so at most one row matches and a single Read is
                        // enough.
                        if (reader.Read())
                        {
                            output = factory.BuildEntity(reader).Value;
                        }
                        reader.Close();
                    }
                    conn.Close();
                }
            }
            catch (System.Exception e)
            {
                throw new InventoryException(InventoryErrorCode.CouldNotGetCurrentInformation, e);
            }

            // A missing key returns "" rather than null, and a stored " 30 " comes back as "30".
            return output.Trim();
        }
    }
}
