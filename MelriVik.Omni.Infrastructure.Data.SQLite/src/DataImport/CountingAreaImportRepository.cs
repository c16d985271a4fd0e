/*
 * Copies replicated inventory counting areas into the local SQLite COUNTINGAREATABLE. DeleteAll
 * clears the table on a connection of its own. Save writes a whole batch inside one transaction
 * through a single prepared insert-or-replace command, and reassigns the four shared parameters
 * for each item. It reads no deletion flag, so every item in the list is written.
 */
using System.Collections.Generic;
using MelriVik.Omni.Domain.DataModel.Inventory.Replication;
using MelriVik.Omni.Infrastructure.Data.SQLite.DB;
using Microsoft.Data.Sqlite;

namespace MelriVik.Omni.Infrastructure.Data.SQLite.Inventory.DataImport
{
    public class CountingAreaImportRepository
    {
        /// <summary>
        /// All four values are bound as text. If a unique or primary key exists on the table, a
        /// clashing row is replaced, not rejected.
        /// </summary>
        private string sqlInsert = @"
INSERT OR REPLACE INTO COUNTINGAREATABLE(MASKID,AREAID,AREANAME,COUNTEDBY) 
VALUES(@MASKID,@AREAID,@AREANAME,@COUNTEDBY)
";
        public void DeleteAll()
        {
            using (var conn = new SqliteConnection(SqliteHelper.DatabaseConnectionString()))
            {
                conn.Open();
                string cmdText = ("delete from COUNTINGAREATABLE");
                using (SqliteCommand cmd = new SqliteCommand(cmdText, conn))
                {
                    cmd.ExecuteNonQuery();
                }
                conn.Close();
            }
        }

        /// <summary>
        /// A null or empty list returns before a connection is opened, so the table is not touched.
        /// </summary>
        public void Save(List<ReplInvCountingArea> countingAreaList)
        {
            if (countingAreaList == null || countingAreaList.Count == 0)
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

                        var MASKIDParam = new SqliteParameter("@MASKID", SqliteType.Text);
                        var AREAIDParam = new SqliteParameter("@AREAID", SqliteType.Text);
                        var AREANAMEParam = new SqliteParameter("@AREANAME", SqliteType.Text);
                        var COUNTEDBYParam = new SqliteParameter("@COUNTEDBY", SqliteType.Text);

                        cmd.Parameters.Add(MASKIDParam);
                        cmd.Parameters.Add(AREAIDParam);
                        cmd.Parameters.Add(AREANAMEParam);
                        cmd.Parameters.Add(COUNTEDBYParam);

                        // Prepared once for the batch. The loop changes only the parameter values.
                        cmd.Prepare();

                        // Items are written in list order. When two of them clash on a key, the
                        // later one ends up stored.
                        foreach (var item in countingAreaList)
                        {
                            MASKIDParam.Value = item.MaskId;
                            AREAIDParam.Value = item.Area;
                            AREANAMEParam.Value = item.Name;
                            COUNTEDBYParam.Value = item.CountBy;
                            cmd.ExecuteNonQueryWithNulls();
                        }
                    }
                    // Commit runs after the command's block has ended. Its inserts still belong to
                    // the transaction, and an exception before this point rolls them all back.
                    transaction.Commit();
                }
                conn.Close();
            }
        }
    }
}
