/*
 * Gives table providers shared helpers that run reads, counts and single statements on a
 * Connection the caller supplies. The caller therefore decides which connection and transaction
 * the work joins.
 */
using System;
using System.Collections.Generic;
using Microsoft.Data.Sqlite;

namespace MelriVik.Omni.Infrastructure.Data.SQLite.DB
{
    /// <summary>
    /// Base of the table providers: runs their commands and statements on a Connection.
    /// </summary>
    public abstract class DataProvider
    {
        protected List<T> GetList<T>(Connection connection, SqliteCommand command, DataConstructionPopulator<T> populator)
        {
            var list = new List<T>();
            using (SqliteDataReader reader = command.ExecuteReader())
            {
                // The populator turns each row into an object while the reader is on it; the list
                // keeps the query's order and is empty when no row matches.
                while (reader.Read())
                    list.Add(populator(reader));
            }
            return list;
        }

        protected long Count(Connection connection, string tableName)
        {
            // The table name is placed into the SQL text as given, not bound as a parameter.
            using (SqliteCommand command = connection.CreateCommand("select count(*) from " + tableName))
            {
                return Convert.ToInt64(command.ExecuteScalar());
            }
        }

        protected void Save(Connection connection, Statement statement)
        {
            ExecuteNonQuery(connection, statement);
        }

        protected void ExecuteNonQuery(Connection connection, Statement statement)
        {
            using (SqliteCommand command = statement.CreateCommand(connection))
            {
                command.ExecuteNonQuery();
            }
        }
    }
}
