/*
 * Bulk-loads terminal setups into TERMINALTABLE on its own SqliteConnection. DeleteAll clears the
 * table at once. Save upserts a list in a single transaction, reusing one prepared command whose
 * parameter values change for each terminal. Save also turns the feature flags, the store
 * inventory setting and the ASN quantity method into integers for their columns.
 */
using System;
using System.Collections.Generic;
using MelriVik.Omni.Domain.DataModel.Base.Setup;
using MelriVik.Omni.Infrastructure.Data.SQLite.DB;
using Microsoft.Data.Sqlite;

namespace MelriVik.Omni.Infrastructure.Data.SQLite.Inventory.DataImport
{
    /// <summary>
    /// Writes terminals into TERMINALTABLE; the feature flags go into their columns as numbers,
    /// 0 when a flag is not set.
    /// </summary>
    public class TerminalImportRepository
    {
        /// <summary>
        /// INSERT OR REPLACE lets new data overwrite a terminal already stored under the same key.
        /// </summary>
        private string sqlInsert = @"INSERT OR REPLACE INTO TERMINALTABLE(TERMINALID,DESCRIPTION,SHOWNUMPAD,STOREINVENTORY,LICENSEKEY,AUTOLOGOFFAFTERMIN,ASNQUANTITYMETHOD,ALLOWFENDATIXLOGIN)
VALUES(@TERMINALID,@DESCRIPTION,@SHOWNUMPAD,@STOREINVENTORY,@LICENSEKEY,@AUTOLOGOFFAFTERMIN,@ASNQUANTITYMETHOD,@ALLOWFENDATIXLOGIN)";

        public void DeleteAll()
        {
            using (var conn = new SqliteConnection(SqliteHelper.DatabaseConnectionString()))
            {
                conn.Open();
                using (SqliteCommand cmd = new SqliteCommand("delete from TERMINALTABLE", conn))
                {
                    cmd.ExecuteNonQuery();
                }
            }
        }

        /// <summary>
        /// Upserts the terminals in one transaction. A null or empty list does nothing.
        /// </summary>
        public void Save(List<Terminal> terminalList)
        {
            if (terminalList == null || terminalList.Count == 0)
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
                        // The parameters are added and prepared once, so each pass of the loop
                        // only sets values and executes.
                        var terminalId = cmd.Parameters.Add("@TERMINALID", SqliteType.Text);
                        var description = cmd.Parameters.Add("@DESCRIPTION", SqliteType.Text);
                        var showNumpad = cmd.Parameters.Add("@SHOWNUMPAD", SqliteType.Integer);
                        var storeInventory = cmd.Parameters.Add("@STOREINVENTORY", SqliteType.Integer);
                        var licenseKey = cmd.Parameters.Add("@LICENSEKEY", SqliteType.Text);
                        var autoLogOff = cmd.Parameters.Add("@AUTOLOGOFFAFTERMIN", SqliteType.Integer);
                        var asnQuantityMethod = cmd.Parameters.Add("@ASNQUANTITYMETHOD", SqliteType.Integer);
                        var allowCentralLogin = cmd.Parameters.Add("@ALLOWFENDATIXLOGIN", SqliteType.Integer);
                        cmd.Prepare();

                        foreach (Terminal terminal in terminalList)
                        {
                            terminalId.Value = terminal.Id;
                            // Description and license key go in as NULL when missing; the cast to
                            // object lets ?? combine a string with DBNull.
                            description.Value = (object)terminal.Description ?? DBNull.Value;
                            // GetFlagInt is given 0 as the value to use when the flag is absent,
                            // so a terminal without ShowNumpad stores 0.
                            showNumpad.Value = terminal.Features.GetFlagInt(FeatureFlagName.ShowNumpad, 0);
                            // StoreInventory is stored as the number Convert.ToInt32 gives for it.
                            storeInventory.Value = Convert.ToInt32(terminal.StoreInventory);
                            licenseKey.Value = (object)terminal.LicenseKey ?? DBNull.Value;
                            autoLogOff.Value = terminal.Features.GetFlagInt(FeatureFlagName.AutoLogOffAfterMin, 0);
                            // The ASN quantity method is stored as its int value.
                            asnQuantityMethod.Value = (int)terminal.AsnQuantityMethod;
                            // The AllowCentralLogin flag fills the ALLOWFENDATIXLOGIN column,
                            // again with 0 when the flag is absent.
                            allowCentralLogin.Value = terminal.Features.GetFlagInt(FeatureFlagName.AllowCentralLogin, 0);
                            cmd.ExecuteNonQuery();
                        }
                    }
                    // There is one commit for the whole list: an exception in the loop leaves the
                    // transaction uncommitted, and it is rolled back on dispose.
                    transaction.Commit();
                }
            }
        }
    }
}
