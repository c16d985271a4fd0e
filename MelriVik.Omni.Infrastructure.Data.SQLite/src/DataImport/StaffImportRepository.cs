/*
 * Copies replicated staff records into the local STAFFTABLE. Save prepares a seven-column upsert
 * once and runs it for each record within a single transaction on its own connection, committing
 * after the loop. DeleteAll empties the table separately and Save does not call it, so staff
 * missing from the list stay in the table.
 */
using System;
using System.Collections.Generic;
using System.Data;
using MelriVik.Omni.Domain.DataModel.Base.Replication;
using MelriVik.Omni.Infrastructure.Data.SQLite.DB;
using Microsoft.Data.Sqlite;

namespace MelriVik.Omni.Infrastructure.Data.SQLite.Inventory.DataImport
{
    public class StaffImportRepository
    {
        /// <summary>
        /// A row that collides on a unique key is replaced, so sending a staff record again
        /// overwrites its name, store, password and menu fields.
        /// </summary>
        private string sqlInsert =
@"
INSERT OR REPLACE INTO STAFFTABLE(STAFFID,STOREID,PASSWORD,FIRSTNAME,LASTNAME,INVENTORYACTIVE,INVENTORYMAINMENUID) 
VALUES(@STAFFID,@STOREID,@PASSWORD,@FIRSTNAME,@LASTNAME,@INVENTORYACTIVE,@INVENTORYMAINMENUID)
";
        public void DeleteAll()
        {
            using (var conn = new SqliteConnection(SqliteHelper.DatabaseConnectionString()))
            {
                conn.Open();
                string sqlString = string.Format("delete from STAFFTABLE");
                using (SqliteCommand command = new SqliteCommand(sqlString, conn))
                {
                    command.ExecuteNonQuery();
                }
                conn.Close();
            }
        }

        public void Save(List<ReplStaff> staffList)
        {
            if (staffList == null || staffList.Count == 0) return;
            using (var conn = new SqliteConnection(SqliteHelper.DatabaseConnectionString()))
            {
                conn.Open();
                using (SqliteTransaction transaction = conn.BeginTransaction())
                {
                    using (var command = conn.CreateCommand())
                    {
                        command.CommandText = sqlInsert;
                        command.Transaction = transaction;

                        SqliteParameter STAFFID = new SqliteParameter("@STAFFID", SqliteType.Text);
                        SqliteParameter STOREID = new SqliteParameter("@STOREID", SqliteType.Text);
                        SqliteParameter PASSWORD = new SqliteParameter("@PASSWORD", SqliteType.Text);
                        SqliteParameter FIRSTNAME = new SqliteParameter("@FIRSTNAME", SqliteType.Text);
                        SqliteParameter LASTNAME = new SqliteParameter("@LASTNAME", SqliteType.Text);
                        // INVENTORYACTIVE is the only parameter that is not text. It uses
                        // DbType.Int16, so the column receives a small integer.
                        SqliteParameter INVENTORYACTIVE = new SqliteParameter("@INVENTORYACTIVE", DbType.Int16);
                        SqliteParameter INVENTORYMAINMENUID = new SqliteParameter("@INVENTORYMAINMENUID", SqliteType.Text);

                        command.Parameters.Add(STAFFID);
                        command.Parameters.Add(STOREID);
                        command.Parameters.Add(PASSWORD);
                        command.Parameters.Add(FIRSTNAME);
                        command.Parameters.Add(LASTNAME);
                        command.Parameters.Add(INVENTORYACTIVE);
                        command.Parameters.Add(INVENTORYMAINMENUID);

                        command.Prepare();
                        foreach (ReplStaff staff in staffList)
                        {
                                // None of these fields get a '' fallback, unlike the menu
                                // repositories; each value is assigned as the model holds it.
                                STAFFID.Value = staff.Id;
                                STOREID.Value = staff.StoreID;
                                PASSWORD.Value = staff.Password;
                                FIRSTNAME.Value = staff.FirstName;
                                LASTNAME.Value = staff.LastName;
                                // Convert.ToInt16 maps the bool returned by ToBool to 1 for true
                                // and 0 for false.
                                INVENTORYACTIVE.Value = Convert.ToInt16(staff.InventoryActive.ToBool());
                                INVENTORYMAINMENUID.Value = staff.InventoryMainMenu;

                                command.ExecuteNonQueryWithNulls();
                        }
                    }
                    // One commit covers the whole list, so an exception in the loop rolls back
                    // every staff row written in this call.
                    transaction.Commit();
                }
                conn.Close();
            }
        }
    }
}
