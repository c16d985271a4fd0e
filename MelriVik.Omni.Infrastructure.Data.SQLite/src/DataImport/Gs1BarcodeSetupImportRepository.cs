/*
 * Bulk-loads replicated GS1 barcode section setups into GS1BARCODESETUP on a SqliteConnection of
 * its own, outside the Connection class. DeleteAll empties the table. Save upserts a batch inside
 * one transaction, using a single prepared command whose parameter values are reassigned for each
 * setup. Calling DeleteAll before Save replaces the whole set; Save alone only adds or overwrites
 * rows.
 */
using System.Collections.Generic;
using MelriVik.Omni.Domain.DataModel.Base.Replication;
using MelriVik.Omni.Infrastructure.Data.SQLite.DB;
using Microsoft.Data.Sqlite;

namespace MelriVik.Omni.Infrastructure.Data.SQLite.DataImport
{
    /// <summary>
    /// Writes the replicated GS1 section setups into GS1BARCODESETUP, keyed by their id.
    /// </summary>
    public class Gs1BarcodeSetupImportRepository
    {
        /// <summary>
        /// INSERT OR REPLACE drops any existing row that clashes on a unique key and writes the new
        /// one, so re-importing a setup overwrites it instead of failing.
        /// </summary>
        private string sqlInsert = @"INSERT OR REPLACE INTO GS1BARCODESETUP(ID,TYPE,IDENTIFIER,SECTIONTYPE,SECTIONSIZE,IDENTIFIERSIZE,SECTIONMAPPING,MAPPINGSTARTINGCHAR,PREFERREDSEQUENCE,DECIMALS)
VALUES(@ID,@TYPE,@IDENTIFIER,@SECTIONTYPE,@SECTIONSIZE,@IDENTIFIERSIZE,@SECTIONMAPPING,@MAPPINGSTARTINGCHAR,@PREFERREDSEQUENCE,@DECIMALS)";

        public void DeleteAll()
        {
            using (var conn = new SqliteConnection(SqliteHelper.DatabaseConnectionString()))
            {
                conn.Open();
                // This delete runs on its own connection with no transaction, so it takes effect
                // at once, apart from any later Save.
                using (SqliteCommand cmd = new SqliteCommand("delete from GS1BARCODESETUP", conn))
                {
                    cmd.ExecuteNonQuery();
                }
            }
        }

        /// <summary>
        /// Upserts the setups in one transaction. A null or empty list does nothing.
        /// </summary>
        public void Save(List<ReplGS1BarcodeSetup> setups)
        {
            if (setups == null || setups.Count == 0)
                return;

            using (var conn = new SqliteConnection(SqliteHelper.DatabaseConnectionString()))
            {
                conn.Open();
                using (SqliteTransaction transaction = conn.BeginTransaction())
                {
                    using (SqliteCommand cmd = conn.CreateCommand())
                    {
                        cmd.CommandText = sqlInsert;
                        cmd.Transaction = transaction;
                        // The parameters are created once and kept in locals so the loop only
                        // changes their values. Prepare then compiles the statement a single time
                        // for the whole batch.
                        var id = cmd.Parameters.Add("@ID", SqliteType.Integer);
                        var type = cmd.Parameters.Add("@TYPE", SqliteType.Integer);
                        var identifier = cmd.Parameters.Add("@IDENTIFIER", SqliteType.Text);
                        var sectionType = cmd.Parameters.Add("@SECTIONTYPE", SqliteType.Integer);
                        var sectionSize = cmd.Parameters.Add("@SECTIONSIZE", SqliteType.Integer);
                        var identifierSize = cmd.Parameters.Add("@IDENTIFIERSIZE", SqliteType.Integer);
                        var sectionMapping = cmd.Parameters.Add("@SECTIONMAPPING", SqliteType.Integer);
                        var mappingStartingChar = cmd.Parameters.Add("@MAPPINGSTARTINGCHAR", SqliteType.Integer);
                        var preferredSequence = cmd.Parameters.Add("@PREFERREDSEQUENCE", SqliteType.Integer);
                        var decimals = cmd.Parameters.Add("@DECIMALS", SqliteType.Integer);
                        cmd.Prepare();

                        foreach (ReplGS1BarcodeSetup setup in setups)
                        {
                            id.Value = setup.Id;
                            type.Value = setup.Type;
                            // A null identifier is written as an empty string rather than NULL.
                            identifier.Value = setup.Identifier ?? string.Empty;
                            sectionType.Value = setup.SectionType;
                            sectionSize.Value = setup.SectionSize;
                            identifierSize.Value = setup.IdentifierSize;
                            sectionMapping.Value = setup.SectionMapping;
                            mappingStartingChar.Value = setup.MappingStartingChar;
                            preferredSequence.Value = setup.PreferredSequence;
                            decimals.Value = setup.Decimals;
                            cmd.ExecuteNonQuery();
                        }
                    }
                    // Commit comes after every row. If any insert throws, the transaction is
                    // disposed without commit and none of the batch is kept.
                    transaction.Commit();
                }
            }
        }
    }
}
