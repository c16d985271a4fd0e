using System;
using Microsoft.Data.Sqlite;

namespace MelriVik.Omni.Infrastructure.Data.SQLite.DB
{
    /// <summary>
    /// A transaction begun on a Connection. Rollback after the transaction has ended, for example
    /// once its connection was closed, does nothing.
    /// </summary>
    public class Transaction : IDisposable
    {
        internal SqliteTransaction SqliteTransaction { get; private set; }

        internal Transaction(SqliteTransaction transaction)
        {
            SqliteTransaction = transaction;
        }

        public void Commit()
        {
            SqliteTransaction.Commit();
        }

        public void Rollback()
        {
            if (SqliteTransaction.Connection != null)
                SqliteTransaction.Rollback();
        }

        public void Dispose()
        {
            SqliteTransaction.Dispose();
        }
    }
}
