/*
 * Mirrors replicated item records into ITEMTABLE of the local SQLite database. DeleteAll empties
 * the table on a connection of its own. Save opens one connection and one transaction per call,
 * prepares a single INSERT OR REPLACE and walks the list in order. Records flagged deleted, and
 * records with Blocked equal to 1, are handed with the open connection to Delete, which removes
 * the row by ITEMID. Every other record has its fields bound to the prepared parameters and is
 * upserted. The parameter objects and sqlInsert share placeholder names, so a column change
 * touches the parameter list, the binding loop and the SQL together.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using Microsoft.Data.Sqlite;
using MelriVik.Omni.Domain.DataModel.Base.Replication;
using MelriVik.Omni.Infrastructure.Data.SQLite.DB;

namespace MelriVik.Omni.Infrastructure.Data.SQLite.Inventory.DataImport
{
    /// <summary>
    /// Writes replicated items into ITEMTABLE. Deleted records are removed and blocked items are
    /// skipped.
    /// </summary>
    public class ItemImportRepository
    {
        /// <summary>
        /// Empties ITEMTABLE outside any transaction.
        /// </summary>
        public void DeleteAll()
        {
            // Each call builds a new connection from SqliteHelper's connection string, so this
            // delete takes effect on its own and is not tied to any Save batch.
            using (SqliteConnection sqlConn = new SqliteConnection(SqliteHelper.DatabaseConnectionString()))
            {
                sqlConn.Open();
                string sqlCommandStr = "delete from ITEMTABLE";
                using (SqliteCommand sqlCommand = new SqliteCommand(sqlCommandStr, sqlConn))
                {
                    // The affected-row count is ignored, and an already empty table simply deletes
                    // nothing.
                    sqlCommand.ExecuteNonQuery();
                }
                sqlConn.Close();
            }
        }

        /// <summary>
        /// A null or empty list is a no-op. Deletes and upserts share one transaction, so the whole
        /// batch commits together or not at all.
        /// </summary>
        public void Save(List<ReplItem> itemList)
        {
            // Returning here means an empty batch opens no connection and starts no transaction.
            if (itemList == null || itemList.Count == 0)
                return;
            using (SqliteConnection sqlConn = new SqliteConnection(SqliteHelper.DatabaseConnectionString()))
            {
                sqlConn.Open();

                // The transaction is disposed at the end of this block, and leaving the block by
                // an exception before Commit disposes it uncommitted.
                using (SqliteTransaction sqlTrans = sqlConn.BeginTransaction())
                {
                    // A single command object serves every upsert in the loop, and only the
                    // parameter values change between rows.
                    using (SqliteCommand insertCommand = sqlConn.CreateCommand())
                    {
                        insertCommand.CommandText = sqlInsert;
                        insertCommand.Transaction = sqlTrans;

                        // Each name must equal a placeholder in sqlInsert, including the
                        // mixed-case @ItemTrackingCode at the end of the list.
                        var pID = new SqliteParameter("@ITEMID", SqliteType.Text);
                        var pDESCRIPTION = new SqliteParameter("@DESCRIPTION", SqliteType.Text);
                        // SEARCHTEXT is typed through DbType.String rather than SqliteType.Text,
                        // and both bind as text.
                        var pSEARCHTEXT = new SqliteParameter("@SEARCHTEXT", DbType.String);
                        var pPRODUCTGROUPCODE = new SqliteParameter("@PRODUCTGROUPCODE", SqliteType.Text);
                        var pBASEUNITOFMEASURE = new SqliteParameter("@BASEUNITOFMEASURE", SqliteType.Text);
                        var pPURCHASEUNITOFMEASURE = new SqliteParameter("@PURCHASEUNITOFMEASURE", SqliteType.Text);
                        var pSALESUNITOFMEASURE = new SqliteParameter("@SALESUNITOFMEASURE", SqliteType.Text);
                        var pVENDORID = new SqliteParameter("@VENDORID", SqliteType.Text);
                        var pVENDORITEMID = new SqliteParameter("@VENDORITEMID", SqliteType.Text);
                        // The five flag parameters are Int16 and receive 0 or 1, from
                        // Convert.ToInt16 applied to a bool.
                        var pSCALEITEM = new SqliteParameter("@SCALEITEM", System.Data.DbType.Int16);
                        var pBLOCKED = new SqliteParameter("@BLOCKED", System.Data.DbType.Int16);
                        var pBLOCKEDPOSADJ = new SqliteParameter("@BLOCKEDPOSADJ", System.Data.DbType.Int16);
                        var pBLOCKEDNEGADJ = new SqliteParameter("@BLOCKEDNEGADJ", System.Data.DbType.Int16);
                        var pBLOCKEDPURCHASERETURN = new SqliteParameter("@BLOCKEDPURCHASERETURN", System.Data.DbType.Int16);
                        var pITEMTRACKINGCODE = new SqliteParameter("@ItemTrackingCode", SqliteType.Text);

                        insertCommand.Parameters.Add(pID);
                        insertCommand.Parameters.Add(pDESCRIPTION);
                        insertCommand.Parameters.Add(pSEARCHTEXT);
                        insertCommand.Parameters.Add(pPRODUCTGROUPCODE);
                        insertCommand.Parameters.Add(pBASEUNITOFMEASURE);
                        insertCommand.Parameters.Add(pPURCHASEUNITOFMEASURE);
                        insertCommand.Parameters.Add(pSALESUNITOFMEASURE);
                        insertCommand.Parameters.Add(pVENDORID);
                        insertCommand.Parameters.Add(pVENDORITEMID);
                        insertCommand.Parameters.Add(pSCALEITEM);
                        insertCommand.Parameters.Add(pBLOCKED);
                        insertCommand.Parameters.Add(pBLOCKEDPOSADJ);
                        insertCommand.Parameters.Add(pBLOCKEDNEGADJ);
                        insertCommand.Parameters.Add(pBLOCKEDPURCHASERETURN);
                        insertCommand.Parameters.Add(pITEMTRACKINGCODE);

                        // Prepare comes after all fifteen parameters are attached, so the compiled
                        // statement is reused for every record in the list.
                        insertCommand.Prepare();

                        // List order decides the final state when an Id appears more than once.
                        // For Id X sent first as deleted and then as a live record, the row ends
                        // up stored. Sent in the reverse order, the row ends up removed.
                        foreach (ReplItem item in itemList)
                        {
                            // A deleted record removes the row by Id and never reaches the insert
                            // below.
                            if (item.IsDeleted)
                                Delete(item.Id, sqlConn);
                            else
                            {
                                // Blocked items are never inserted. A row already stored for that
                                // Id is removed.
                                if (item.Blocked == 1)
                                {
                                    // If no row with this Id is stored, the delete matches nothing
                                    // and the loop moves on to the next record.
                                    Delete(item.Id, sqlConn);
                                    continue;
                                }
                                pID.Value = item.Id;
                                // Only Description and SEARCHTEXT are turned into DBNull here,
                                // while the other fields are assigned as they are and left to
                                // ExecuteNonQueryWithNulls.
                                pDESCRIPTION.Value = (object)item.Description ?? DBNull.Value;
                                // SEARCHTEXT is the invariant-culture upper-case copy, so lookups
                                // do not depend on the device locale. A null Description is stored
                                // as NULL.
                                pSEARCHTEXT.Value = (object)item.Description?.ToUpper(CultureInfo.InvariantCulture) ?? DBNull.Value;
                                pPRODUCTGROUPCODE.Value = item.ProductGroupId;
                                pBASEUNITOFMEASURE.Value = item.BaseUnitOfMeasure;
                                pPURCHASEUNITOFMEASURE.Value = item.PurchUnitOfMeasure;
                                pSALESUNITOFMEASURE.Value = item.SalseUnitOfMeasure;
                                pVENDORID.Value = item.VendorId;
                                pVENDORITEMID.Value = item.VendorItemId;
                                // Convert.ToInt16 on the bool from ToBool yields 1 for true and 0
                                // for false, and the three block flags below follow the same
                                // pattern.
                                pSCALEITEM.Value = Convert.ToInt16(SqlMobileHelper.ToBool(item.ScaleItem));
                                // Because blocked items were skipped above, this always stores 0
                                // unless ToBool treats Blocked differently from == 1.
                                pBLOCKED.Value = Convert.ToInt16(SqlMobileHelper.ToBool(item.Blocked));
                                pBLOCKEDPOSADJ.Value = Convert.ToInt16(SqlMobileHelper.ToBool(item.BlockPositiveAdjustment));
                                pBLOCKEDNEGADJ.Value = Convert.ToInt16(SqlMobileHelper.ToBool(item.BlockNegativeAdjustment));
                                pBLOCKEDPURCHASERETURN.Value = Convert.ToInt16(SqlMobileHelper.ToBool(item.BlockPurchaseReturn));
                                pITEMTRACKINGCODE.Value = item.ItemTrackingCode;
                                // Under INSERT OR REPLACE, a record that collides with a stored
                                // row on the table's key replaces that row instead of raising a
                                // constraint error.
                                insertCommand.ExecuteNonQueryWithNulls();
                            }
                        }

                        // Commit is reached only once the loop finishes without an exception, and
                        // it runs while the command is still open.
                        sqlTrans.Commit();
                    }
                }
                // Close is explicit here, and the using block disposes the connection in any case.
                sqlConn.Close();
            }
        }

        /// <summary>
        /// Runs on the batch connection. The command is not given the transaction, and it relies on
        /// Microsoft.Data.Sqlite accepting that while a transaction is open. A null Id becomes an
        /// empty string, which matches no normal key.
        /// </summary>
        private void Delete(string Id, SqliteConnection conn)
        {
            // Each call creates, runs and disposes its own unprepared command on the connection
            // that Save passes in.
            using (SqliteCommand sqlCommand = conn.CreateCommand())
            {
                sqlCommand.CommandText = "delete from ITEMTABLE where ITEMID = @ITEMID";
                sqlCommand.Parameters.AddWithValue("@ITEMID", Id ?? string.Empty);
                // Zero affected rows is not treated as an error.
                sqlCommand.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Each column lines up with the VALUES placeholder in the same position. Adding a column
        /// means adding it to both lists and creating a matching parameter in Save.
        /// </summary>
        private string sqlInsert = @"
INSERT OR REPLACE INTO ITEMTABLE(ITEMID,DESCRIPTION,SEARCHTEXT,PRODUCTGROUPCODE,BASEUNITOFMEASURE,PURCHASEUNITOFMEASURE,SALESUNITOFMEASURE,VENDORID,VENDORITEMID,SCALEITEM,BLOCKED,BLOCKEDPOSADJ,BLOCKEDNEGADJ,BLOCKEDPURCHASERETURN, ItemTrackingCode) 
VALUES(@ITEMID,@DESCRIPTION,@SEARCHTEXT,@PRODUCTGROUPCODE,@BASEUNITOFMEASURE,@PURCHASEUNITOFMEASURE,@SALESUNITOFMEASURE,@VENDORID,@VENDORITEMID,@SCALEITEM,@BLOCKED,@BLOCKEDPOSADJ,@BLOCKEDNEGADJ,@BLOCKEDPURCHASERETURN, @ItemTrackingCode)
";

    }
}
