/*
 * Opens the local SQLite database for one unit of work. On first use of a file, SqliteHelper
 * creates the schema from the ordered scripts of the table repositories. Commands are made through
 * CreateCommand, which attaches the transaction last begun with BeginTransaction while it is still
 * open. Statements issued after BeginTransaction therefore run inside it until it is committed or
 * rolled back. Dispose releases the underlying SqliteConnection.
 */
using System;
using MelriVik.Omni.Infrastructure.Data.SQLite.Inventory;
using MelriVik.Omni.Infrastructure.Data.SQLite.Inventory.Documents;
using MelriVik.Omni.Infrastructure.Data.SQLite.Inventory.Items;
using MelriVik.Omni.Infrastructure.Data.SQLite.Inventory.Locations;
using MelriVik.Omni.Infrastructure.Data.SQLite.Inventory.Masks;
using MelriVik.Omni.Infrastructure.Data.SQLite.Inventory.Orders;
using MelriVik.Omni.Infrastructure.Data.SQLite.Inventory.Price;
using MelriVik.Omni.Infrastructure.Data.SQLite.Inventory.SystemSettings;
using MelriVik.Omni.Infrastructure.Data.SQLite.Inventory.Terminals;
using MelriVik.Omni.Infrastructure.Data.SQLite.Inventory.Transactions;
using Microsoft.Data.Sqlite;
using DataSyncRepository = MelriVik.Omni.Inventory.Infrastructure.Data.Sqlite.DataSyncing.DataSyncRepository;
using ItemRepository = MelriVik.Omni.Inventory.Infrastructure.Data.Sqlite.Items.ItemRepository;
using MenuRepository = MelriVik.Omni.Inventory.Infrastructure.Data.Sqlite.Menus.MenuRepository;

namespace MelriVik.Omni.Infrastructure.Data.SQLite.DB
{
    /// <summary>
    /// An open connection to the local database file. Commands made here join the transaction
    /// begun on it.
    /// </summary>
    public class Connection : IDisposable
    {
        /// <summary>
        /// These scripts run in this order, SqlMobileHelper's tables first, and only when the file
        /// has no table at all.
        /// </summary>
        private static readonly string[] SchemaScripts =
        {
            SqlMobileHelper.CreateTables,
            DocumentRepository.CreateTable,
            MenuRepository.CreateTable,
            ItemRepository.CreateTable,
            DataSyncRepository.CreateTable,
            TerminalRepository.CreateTable,
            LocationRepository.CreateTable,
            SystemSettingsRepository.CreateTable,
            OrderQuantityRepository.CreateTable,
            MaskRepository.CreateTable,
            JournalLineRepository.CreateTable,
            CountingAreaRepository.CreateTable,
            PictureInfoRepository.CreateTable,
            JournalRepository.CreateTable,
            BarcodeMaskRepository.CreateTable,
            TransactionRepository.CreateTable,
            PriceRepository.CreateTable
        };

        private readonly SqliteConnection connection;
        /// <summary>
        /// Only the most recent transaction is held; a second BeginTransaction replaces it for
        /// commands made afterwards.
        /// </summary>
        private Transaction transaction;

        public Connection()
        {
            // Getting the connection string may first open the file once and create its schema, as
            // SqliteHelper does for a path it has not prepared yet.
            connection = new SqliteConnection(SqliteHelper.DatabaseConnectionString());
            connection.Open();
        }

        /// <summary>
        /// Runs the schema scripts when the database has no table yet.
        /// </summary>
        internal static void CreateSchemaIfNew(SqliteConnection connection)
        {
            using (var command = connection.CreateCommand())
            {
                command.CommandText = "select count(*) from sqlite_master where type='table'";
                // Any existing table, even one made by a single script, skips every script, so a
                // partly created schema is not completed here.
                if (Convert.ToInt64(command.ExecuteScalar()) > 0)
                    return;
                foreach (string script in SchemaScripts)
                {
                    command.CommandText = script;
                    command.ExecuteNonQuery();
                }
            }
        }

        public SqliteCommand CreateCommand(string commandText)
        {
            SqliteCommand command = connection.CreateCommand();
            command.CommandText = commandText;
            // Microsoft.Data.Sqlite refuses to run a command on a connection with a pending
            // transaction unless the command carries that transaction, so it is attached here.
            command.Transaction = CurrentTransaction();
            return command;
        }

        public Transaction BeginTransaction()
        {
            transaction = new Transaction(connection.BeginTransaction());
            return transaction;
        }

        internal SqliteTransaction CurrentTransaction()
        {
            // A SqliteTransaction whose Connection is null has ended, so commands made after that
            // run outside any transaction.
            if (transaction == null || transaction.SqliteTransaction.Connection == null)
                return null;
            return transaction.SqliteTransaction;
        }

        public void Close()
        {
            connection.Close();
        }

        public void Dispose()
        {
            connection.Dispose();
        }
    }
}
