/*
 * Copies a list of ExtendedVariant records into EXTENDEDVARIANTVALUESTABLE through one prepared
 * INSERT OR REPLACE statement. DeleteAll and Save each open their own connection from
 * SqliteHelper, so they share no transaction. Running DeleteAll before Save gives a full reload,
 * but if Save then fails the table is left empty. Running Save alone merges the list into the
 * existing rows.
 */
using System.Collections.Generic;
using MelriVik.Omni.Domain.DataModel.Base.Retail;
using MelriVik.Omni.Infrastructure.Data.SQLite.DB;
using Microsoft.Data.Sqlite;

namespace MelriVik.Omni.Infrastructure.Data.SQLite.Inventory.DataImport
{
    /// <summary>
    /// Writes item variant dimension values into EXTENDEDVARIANTVALUESTABLE. There is no delete
    /// flag, so every entry is upserted.
    /// </summary>
    public class ExtendedVariantValuesImportRepository
    {
        /// <summary>
        /// A row that collides with a stored row on a unique or primary key replaces that row
        /// instead of raising a constraint error, so resending the same values leaves one copy.
        /// </summary>
        private string sqlInsert = @"
INSERT OR REPLACE INTO EXTENDEDVARIANTVALUESTABLE(FRAMEWORKCODE,ITEMID,DIMENSION,CODE,VALUE,LOGICALORDER) 
VALUES(@FRAMEWORKCODE,@ITEMID,@DIMENSION,@CODE,@VALUE,@LOGICALORDER)
";
        /// <summary>
        /// Clears all variant values on a separate connection with no transaction.
        /// </summary>
        public void DeleteAll()
        {
            // The delete commits as soon as it runs, because no transaction is opened here.
            using (var conn = new SqliteConnection(SqliteHelper.DatabaseConnectionString()))
            {
                conn.Open();
                string cmdText = ("delete from EXTENDEDVARIANTVALUESTABLE");
                using (SqliteCommand cmd = new SqliteCommand(cmdText, conn))
                {
                    cmd.ExecuteNonQuery();
                }
                conn.Close();
            }
        }

        /// <summary>
        /// Upserts all variant values in one transaction. A null or empty list returns early.
        /// </summary>
        public void Save(List<ExtendedVariant> extendedVariantValueList)
        {
            if (extendedVariantValueList == null || extendedVariantValueList.Count == 0)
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

                        // Each column gets its own parameter object so the loop below can rebind
                        // it by reference. Only LOGICALORDER is bound as an integer; the other
                        // five are text.
                        SqliteParameter FRAMEWORKCODEParam = new SqliteParameter("@FRAMEWORKCODE", SqliteType.Text);
                        SqliteParameter ITEMIDParam = new SqliteParameter("@ITEMID", SqliteType.Text);
                        SqliteParameter DIMENSIONParam = new SqliteParameter("@DIMENSION", SqliteType.Text);
                        SqliteParameter CODEParam = new SqliteParameter("@CODE", SqliteType.Text);
                        SqliteParameter VALUEParam = new SqliteParameter("@VALUE", SqliteType.Text);
                        SqliteParameter LOGICALORDERParam = new SqliteParameter("@LOGICALORDER", SqliteType.Integer);

                        cmd.Parameters.Add(FRAMEWORKCODEParam);
                        cmd.Parameters.Add(ITEMIDParam);
                        cmd.Parameters.Add(DIMENSIONParam);
                        cmd.Parameters.Add(CODEParam);
                        cmd.Parameters.Add(VALUEParam);
                        cmd.Parameters.Add(LOGICALORDERParam);

                        // Preparing after all six parameters are added fixes the parameter set,
                        // and from here on only each parameter's Value changes.
                        cmd.Prepare();

                        foreach (var item in extendedVariantValueList)
                        {
                            // Every field is reassigned on each pass, so no value from the
                            // previous item is carried into the next row.
                            FRAMEWORKCODEParam.Value = item.FrameworkCode;
                            ITEMIDParam.Value = item.ItemId;
                            DIMENSIONParam.Value = item.Dimension;
                            CODEParam.Value = item.Code;
                            VALUEParam.Value = item.Value;
                            LOGICALORDERParam.Value = item.LogicalOrder;

                            cmd.ExecuteNonQueryWithNulls();
                        }
                        // Commit sits inside the command's using block. Any exception in the loop
                        // skips it, and disposing the transaction rolls the batch back.
                        transaction.Commit();
                    }
                }
                // This close runs only on success. On an exception the using block still disposes
                // the connection.
                conn.Close();
            }
        }
    }
}
