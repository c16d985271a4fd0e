/*
 * Keeps the CODE128GS1SETUP table in the local SQLite database filled with replicated Code 128
 * setup records. DeleteAll empties the table, and Save writes a list of records in one
 * transaction. Each public method opens and closes its own connection, so the two share no state.
 * Calling DeleteAll and then Save gives a full reload, while Save alone merges into existing rows.
 */
using MelriVik.Omni.Domain.DataModel.Inventory.Replication;
using MelriVik.Omni.Infrastructure.Data.SQLite.DB;
using Microsoft.Data.Sqlite;
using System.Collections.Generic;

namespace MelriVik.Omni.Infrastructure.Data.SQLite.Inventory.DataImport
{
    public class Code128SetupImportRepository
    {
        public void DeleteAll()
        {
            using (SqliteConnection conn = new SqliteConnection(SqliteHelper.DatabaseConnectionString()))
            {
                conn.Open();
                using (SqliteCommand command = new SqliteCommand("delete from CODE128GS1SETUP", conn))
                    command.ExecuteNonQuery();

                conn.Close();
            }
        }

        public void Save(List<ReplCode128Setup> code128Setups)
        {
            // A null or empty list returns before any connection is opened, so nothing in the
            // table changes.
            if (code128Setups == null || code128Setups.Count == 0)
                return;

            using (SqliteConnection conn = new SqliteConnection(SqliteHelper.DatabaseConnectionString()))
            {
                conn.Open();
                // All inserts run in one transaction: if any row throws, Commit is never reached
                // and disposing the transaction rolls back, so none of the batch is kept.
                using (SqliteTransaction trans = conn.BeginTransaction())
                {
                    using (SqliteCommand command = conn.CreateCommand())
                    {
                        command.CommandText = sqlInsert;
                        command.Transaction = trans;

                        // The parameters are created once and only their values change per row, so
                        // the one prepared statement is reused for every record.
                        var paramId = new SqliteParameter("@ID", SqliteType.Text);
                        var paramDescription = new SqliteParameter("@DESCRIPTION", SqliteType.Text);
                        var paramDataDescription = new SqliteParameter("@DATA_DESCRIPTION", SqliteType.Text);
                        var paramDataType = new SqliteParameter("@DATA_TYPE", SqliteType.Integer);
                        var paramLength = new SqliteParameter("@LENGTH", SqliteType.Integer);
                        var paramDecimalPoint = new SqliteParameter("@DECIMAL_POINT", SqliteType.Integer);

                        command.Parameters.Add(paramId);
                        command.Parameters.Add(paramDescription);
                        command.Parameters.Add(paramDataDescription);
                        command.Parameters.Add(paramDataType);
                        command.Parameters.Add(paramLength);
                        command.Parameters.Add(paramDecimalPoint);

                        command.Prepare();

                        foreach (ReplCode128Setup setup in code128Setups)
                        {
                            paramId.Value = setup.Id;
                            paramDescription.Value = setup.Description;
                            paramDataDescription.Value = setup.DataDescription;
                            paramDataType.Value = setup.DataType;
                            paramLength.Value = setup.Length;
                            paramDecimalPoint.Value = setup.DecimalPoint;
                            command.ExecuteNonQuery();
                        }

                        trans.Commit();
                        command.Dispose();
                    }

                    trans.Dispose();
                }
                conn.Close();
            }
        }

        /// <summary>
        /// Runs on a connection the caller has already opened and leaves it open.
        /// </summary>
        private void Delete(int Id, SqliteConnection conn)
        {
            using (SqliteCommand command = conn.CreateCommand())
            {
                command.CommandText = "delete from CODE128GS1SETUP where ID = @ID";
                // The id is bound as text, matching the text type Save uses for @ID.
                command.Parameters.AddWithValue("@ID", Id.ToString());
                command.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// When a row breaks a unique constraint, SQLite deletes the old row and inserts the new
        /// one, so the last of several records with the same key wins.
        /// </summary>
        string sqlInsert = @"
INSERT OR REPLACE INTO CODE128GS1SETUP(ID, DESCRIPTION, DATA_DESCRIPTION, DATA_TYPE, LENGTH, DECIMAL_POINT) 
VALUES(@ID, @DESCRIPTION, @DATA_DESCRIPTION, @DATA_TYPE, @LENGTH, @DECIMAL_POINT)
";
    }
}
