/*
 * Replaces the local SQLite INVENTORYLOCATIONSTABLE with a replicated list of inventory locations.
 * Save treats the list as the complete set. Inside one transaction it empties the table and then
 * inserts every item through one prepared command, whose four text parameters are reassigned for
 * each item. DeleteAll is a standalone clear on its own connection.
 */
using System;
using System.Collections.Generic;
using MelriVik.Omni.Domain.DataModel.Inventory.Replication;
using MelriVik.Omni.Infrastructure.Data.SQLite.DB;
using Microsoft.Data.Sqlite;

namespace MelriVik.Omni.Infrastructure.Data.SQLite.Inventory.DataImport
{
    public class InventoryLocationsImportRepository
    {
        /// <summary>
        /// The table is emptied first, so the REPLACE part only matters when two items in the same
        /// list clash on a unique or primary key. The later item then wins.
        /// </summary>
        private string sqlInsert = @"
INSERT OR REPLACE INTO INVENTORYLOCATIONSTABLE(STORENO,LOCATIONCODE,TYPE,LOCATIONNAME) 
VALUES(@STORENO,@LOCATIONCODE,@TYPE,@LOCATIONNAME)
";
        /// <summary>
        /// Empties the location table. Save runs the same delete inside its insert transaction.
        /// </summary>
        public void DeleteAll()
        {
            using (var conn = new SqliteConnection(SqliteHelper.DatabaseConnectionString()))
            {
                conn.Open();
                string cmdText = ("delete from INVENTORYLOCATIONSTABLE");
                using (SqliteCommand cmd = new SqliteCommand(cmdText, conn))
                {
                    cmd.ExecuteNonQuery();
                }
                conn.Close();
            }
        }

        public void Save(List<ReplInvLocation> inventoryLocationsList)
        {
            // A null or empty list returns before the delete runs, so an empty import leaves the
            // existing locations in place and does not clear them.
            if (inventoryLocationsList == null || inventoryLocationsList.Count == 0)
                return;

            // The delete runs in the insert transaction. If the inserts then fail, the rollback
            // restores the old rows.
            using (var conn = new SqliteConnection(SqliteHelper.DatabaseConnectionString()))
            {
                conn.Open();
                using (SqliteTransaction transaction = conn.BeginTransaction())
                {
                    using (SqliteCommand cmd = conn.CreateCommand())
                    {
                        cmd.Transaction = transaction;
                        cmd.CommandText = "delete from INVENTORYLOCATIONSTABLE";
                        cmd.ExecuteNonQuery();
                        // The same command object first runs the delete and is then switched to
                        // the insert. The parameters are added only after the delete, which needs
                        // none.
                        cmd.CommandText = sqlInsert;

                        var StoreIdParam = new SqliteParameter("@STORENO", SqliteType.Text);
                        var LocationCodeParam = new SqliteParameter("@LOCATIONCODE", SqliteType.Text);
                        var TypeParam = new SqliteParameter("@TYPE", SqliteType.Text);
                        var LocationNameParam = new SqliteParameter("@LOCATIONNAME", SqliteType.Text);

                        cmd.Parameters.Add(StoreIdParam);
                        cmd.Parameters.Add(LocationCodeParam);
                        cmd.Parameters.Add(TypeParam);
                        cmd.Parameters.Add(LocationNameParam);

                        cmd.Prepare();

                        // No item carries a deletion flag here. Any location missing from the list
                        // disappears because of the earlier delete.
                        foreach (var item in inventoryLocationsList)
                        {
                            StoreIdParam.Value = item.StoreId;
                            LocationCodeParam.Value = item.LocationCode;
                            TypeParam.Value = item.Type;
                            LocationNameParam.Value = item.Name;

                            cmd.ExecuteNonQueryWithNulls();
                        }
                    }
                    // Only this commit makes the delete and all the inserts visible together.
                    transaction.Commit();
                }
                conn.Close();
            }
        }
    }
}
