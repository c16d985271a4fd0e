/*
 * Mirrors replicated item variant registrations into ITEMVARIANTREGISTRATIONTABLE of the local
 * SQLite database. DeleteAll clears the table on its own connection. Save opens one connection and
 * one transaction, prepares one INSERT OR REPLACE with nine text parameters and walks the list in
 * order. Records flagged deleted go to Delete together with the open connection and are removed by
 * the pair of item Id and variant Id. Every other record is bound and upserted, and none is
 * skipped for being blocked.
 */
using System.Collections.Generic;
using Microsoft.Data.Sqlite;
using MelriVik.Omni.Domain.DataModel.Base.Replication;
using MelriVik.Omni.Infrastructure.Data.SQLite.DB;

namespace MelriVik.Omni.Infrastructure.Data.SQLite.Inventory.DataImport
{
    /// <summary>
    /// Writes replicated item variant registrations into ITEMVARIANTREGISTRATIONTABLE.
    /// </summary>
    public class ItemVariantRegistrationsImportRepository
    {
        /// <summary>
        /// Removes every registration row without a transaction.
        /// </summary>
        public void DeleteAll()
        {
            // A fresh connection per call means this delete commits on its own, apart from any
            // Save batch.
            using (SqliteConnection sqlConn = new SqliteConnection(SqliteHelper.DatabaseConnectionString()))
            {
                sqlConn.Open();
                string sqlCommandStr = "delete from ITEMVARIANTREGISTRATIONTABLE";
                using (SqliteCommand sqlCommand = new SqliteCommand(sqlCommandStr, sqlConn))
                {
                    sqlCommand.ExecuteNonQuery();
                }
                sqlConn.Close();
            }
        }

        /// <summary>
        /// A null or empty list is a no-op. The batch runs in one transaction, so a failing row
        /// leaves the table unchanged.
        /// </summary>
        public void Save(List<ReplItemVariantRegistration> itemVariantRegistrationList)
        {
            // A null or empty list opens no connection at all.
            if (itemVariantRegistrationList == null || itemVariantRegistrationList.Count == 0)
                return;
            using (SqliteConnection sqlConn = new SqliteConnection(SqliteHelper.DatabaseConnectionString()))
            {
                sqlConn.Open();

                // The batch ends with Commit below, and leaving this block by an exception
                // disposes the transaction uncommitted.
                using (SqliteTransaction sqlTrans = sqlConn.BeginTransaction())
                {
                    using (SqliteCommand insertCommand = sqlConn.CreateCommand())
                    {
                        insertCommand.CommandText = sqlInsert;
                        insertCommand.Transaction = sqlTrans;

                        // All nine parameters are text, and each name must equal a placeholder in
                        // sqlInsert.
                        var pID = new SqliteParameter("@ITEMID", SqliteType.Text);
                        var pCODE = new SqliteParameter("@CODE", SqliteType.Text);
                        var pVARIANT = new SqliteParameter("@VARIANT", SqliteType.Text);
                        var pVARIANTDIMENSION1 = new SqliteParameter("@VARIANTDIMENSION1", SqliteType.Text);
                        var pVARIANTDIMENSION2 = new SqliteParameter("@VARIANTDIMENSION2", SqliteType.Text);
                        var pVARIANTDIMENSION3 = new SqliteParameter("@VARIANTDIMENSION3", SqliteType.Text);
                        var pVARIANTDIMENSION4 = new SqliteParameter("@VARIANTDIMENSION4", SqliteType.Text);
                        var pVARIANTDIMENSION5 = new SqliteParameter("@VARIANTDIMENSION5", SqliteType.Text);
                        var pVARIANTDIMENSION6 = new SqliteParameter("@VARIANTDIMENSION6", SqliteType.Text);

                        insertCommand.Parameters.Add(pID);
                        insertCommand.Parameters.Add(pCODE);
                        insertCommand.Parameters.Add(pVARIANT);
                        insertCommand.Parameters.Add(pVARIANTDIMENSION1);
                        insertCommand.Parameters.Add(pVARIANTDIMENSION2);
                        insertCommand.Parameters.Add(pVARIANTDIMENSION3);
                        insertCommand.Parameters.Add(pVARIANTDIMENSION4);
                        insertCommand.Parameters.Add(pVARIANTDIMENSION5);
                        insertCommand.Parameters.Add(pVARIANTDIMENSION6);

                        // The statement is prepared once, after every parameter is attached, and
                        // then executed once per non-deleted record.
                        insertCommand.Prepare();

                        // Order matters for repeated keys. A deleted record for item A, variant V1
                        // followed by a live one for the same pair leaves the row stored. The
                        // reverse order leaves it removed.
                        foreach (ReplItemVariantRegistration itemVariantRegistration in itemVariantRegistrationList)
                        {
                            if (itemVariantRegistration.IsDeleted)
                            {
                                // Only the given item and variant pair is removed. For item A,
                                // deleting V1 leaves a stored A with V2 in place.
                                Delete(itemVariantRegistration.ItemId, itemVariantRegistration.VariantId, sqlConn);
                            }
                            else
                            {
                                // Which rows are replaced depends on the table's key. Only ITEMID
                                // is known from the shown code.
                                pID.Value = itemVariantRegistration.ItemId;
                                // Property and column names differ here: FrameworkCode fills CODE
                                // and VariantId fills VARIANT.
                                pCODE.Value = itemVariantRegistration.FrameworkCode;
                                pVARIANT.Value = itemVariantRegistration.VariantId;
                                pVARIANTDIMENSION1.Value = itemVariantRegistration.VariantDimension1;
                                pVARIANTDIMENSION2.Value = itemVariantRegistration.VariantDimension2;
                                pVARIANTDIMENSION3.Value = itemVariantRegistration.VariantDimension3;
                                pVARIANTDIMENSION4.Value = itemVariantRegistration.VariantDimension4;
                                pVARIANTDIMENSION5.Value = itemVariantRegistration.VariantDimension5;
                                pVARIANTDIMENSION6.Value = itemVariantRegistration.VariantDimension6;

                                // Null dimension values are passed as they are, and how they are
                                // written is left to ExecuteNonQueryWithNulls.
                                insertCommand.ExecuteNonQueryWithNulls();
                            }
                        }

                        // Commit is reached only if every record in the loop went through without
                        // an exception.
                        sqlTrans.Commit();
                    }
                }
                sqlConn.Close();
            }
        }

        /// <summary>
        /// Removes one variant of an item. Null keys are matched as empty strings.
        /// </summary>
        private void Delete(string Id, string variantId, SqliteConnection conn)
        {
            // A new, unprepared command is built for each deleted record on the connection Save
            // passes in.
            using (SqliteCommand sqlCommand = conn.CreateCommand())
            {
                sqlCommand.CommandText = "delete from ITEMVARIANTREGISTRATIONTABLE where ITEMID = @ITEMID and VARIANT = @VARIANT";
                // Both conditions must match. A record with a null variant Id therefore matches
                // only rows whose VARIANT is an empty string, not rows holding NULL.
                sqlCommand.Parameters.AddWithValue("@ITEMID", Id ?? string.Empty);
                sqlCommand.Parameters.AddWithValue("@VARIANT", variantId ?? string.Empty);
                // When no row matches, the table stays unchanged and no error is raised.
                sqlCommand.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Under INSERT OR REPLACE, a record that hits an existing key overwrites the stored row
        /// instead of raising a constraint error.
        /// </summary>
        private string sqlInsert = @"
INSERT OR REPLACE INTO ITEMVARIANTREGISTRATIONTABLE(ITEMID,CODE,VARIANT,VARIANTDIMENSION1,VARIANTDIMENSION2,VARIANTDIMENSION3,VARIANTDIMENSION4,VARIANTDIMENSION5,VARIANTDIMENSION6) 
VALUES(@ITEMID,@CODE,@VARIANT,@VARIANTDIMENSION1,@VARIANTDIMENSION2,@VARIANTDIMENSION3,@VARIANTDIMENSION4,@VARIANTDIMENSION5,@VARIANTDIMENSION6)
";
    }
}
