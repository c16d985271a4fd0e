/*
 * Loads menu lines from replication records into the local SQLite table, one row per line. Save
 * can first empty the table through DeleteAll. It then opens a fresh connection and runs a
 * prepared seventeen-column upsert for each record inside one transaction, which is committed at
 * the end. DeleteAll works on its own connection, so when Save calls it, the clear is committed
 * before the insert transaction begins.
 */
using System;
using System.Collections.Generic;
using MelriVik.Omni.Domain.DataModel.Inventory.Replication;
using MelriVik.Omni.Infrastructure.Data.SQLite.DB;
using Microsoft.Data.Sqlite;

namespace MelriVik.Omni.Infrastructure.Data.SQLite.Inventory.DataImport
{
    public class MenuLinesImportRepository
    {
        /// <summary>
        /// The column list and the VALUES list must stay in the same order. The parameter names
        /// must match the ones created in Save, because values are bound by those names.
        /// </summary>
        private string sqlInsert =
@"
INSERT OR REPLACE INTO MENULINETABLE(MENUID,LINEID,TEXT,CODETYPE,CODE,BITMAP,STATUS,ORIGINALCODETYPE,MASKTYPE,MASKGROUPID,MASKID,VENDORID,CUSTOMERID,LOCATIONCODE,CARDVIEW,ITEMID, WEBVIEWURL) 
VALUES(@MENUID,@LINEID,@TEXT,@CODETYPE,@CODE,@BITMAP,@STATUS,@ORIGINALCODETYPE,@MASKTYPE,@MASKGROUPID,@MASKID,@VENDORID,@CUSTOMERID,@LOCATIONCODE,@CARDVIEW,@ITEMID,@WEBVIEWURL)
";
        /// <summary>
        /// Removes every menu line on its own connection, and the delete commits as soon as the
        /// statement finishes.
        /// </summary>
        public void DeleteAll()
        {
            using (var conn = new SqliteConnection(SqliteHelper.DatabaseConnectionString()))
            {
                conn.Open();
                string sqlString = string.Format("delete from MENULINETABLE");
                using (SqliteCommand command = new SqliteCommand(sqlString, conn))
                {
                    command.ExecuteNonQuery();
                }
                conn.Close();
            }
        }

        /// <summary>
        /// With deleteall true, the table is replaced by the list. With false, the list is merged
        /// into what is already there, and rows whose keys collide are overwritten.
        /// </summary>
        public void Save(List<ReplInvMenuLine> menuLineList, bool deleteall)
        {
            // The empty check runs before DeleteAll, so Save(emptyList, true) keeps the existing
            // lines rather than clearing the table.
            if (menuLineList == null || menuLineList.Count == 0) return;
            // The clear is committed before the inserts start. If an insert later throws, the
            // transaction below rolls back only the inserts, and the table is left empty.
            if (deleteall)
                DeleteAll();
            using (var conn = new SqliteConnection(SqliteHelper.DatabaseConnectionString()))
            {
                conn.Open();
                using (SqliteTransaction transaction = conn.BeginTransaction())
                {
                    using (var command = conn.CreateCommand())
                    {
                        command.CommandText = sqlInsert;
                        command.Transaction = transaction;

                        // Each parameter is created once and reused for every record, so only the
                        // Value assignments in the loop change between executions.
                        SqliteParameter MENUID = new SqliteParameter("@MENUID", SqliteType.Text);
                        SqliteParameter LINEID = new SqliteParameter("@LINEID", SqliteType.Text);
                        SqliteParameter TEXT = new SqliteParameter("@TEXT", SqliteType.Text);
                        SqliteParameter CODETYPE = new SqliteParameter("@CODETYPE", SqliteType.Text);
                        SqliteParameter CODE = new SqliteParameter("@CODE", SqliteType.Text);
                        SqliteParameter BITMAP = new SqliteParameter("@BITMAP", SqliteType.Text);
                        SqliteParameter STATUS = new SqliteParameter("@STATUS", SqliteType.Text);
                        SqliteParameter ORIGINALCODETYPE = new SqliteParameter("@ORIGINALCODETYPE", SqliteType.Text);
                        SqliteParameter MASKTYPE = new SqliteParameter("@MASKTYPE", SqliteType.Text);
                        SqliteParameter MASKGROUPID = new SqliteParameter("@MASKGROUPID", SqliteType.Text);
                        SqliteParameter MASKID = new SqliteParameter("@MASKID", SqliteType.Text);
                        SqliteParameter VENDORID = new SqliteParameter("@VENDORID", SqliteType.Text);
                        SqliteParameter CUSTOMERID = new SqliteParameter("@CUSTOMERID", SqliteType.Text);
                        SqliteParameter LOCATIONCODE = new SqliteParameter("@LOCATIONCODE", SqliteType.Text);
                        SqliteParameter CARDVIEW = new SqliteParameter("@CARDVIEW", SqliteType.Text);
                        SqliteParameter ITEMID = new SqliteParameter("@ITEMID", SqliteType.Text);
                        SqliteParameter WEBVIEWURL = new SqliteParameter("@WEBVIEWURL", SqliteType.Text);

                        command.Parameters.Add(MENUID);
                        command.Parameters.Add(LINEID);
                        command.Parameters.Add(TEXT);
                        command.Parameters.Add(CODETYPE);
                        command.Parameters.Add(CODE);
                        command.Parameters.Add(BITMAP);
                        command.Parameters.Add(STATUS);
                        command.Parameters.Add(ORIGINALCODETYPE);
                        command.Parameters.Add(MASKTYPE);
                        command.Parameters.Add(MASKGROUPID);
                        command.Parameters.Add(MASKID);
                        command.Parameters.Add(VENDORID);
                        command.Parameters.Add(CUSTOMERID);
                        command.Parameters.Add(LOCATIONCODE);
                        command.Parameters.Add(CARDVIEW);
                        command.Parameters.Add(ITEMID);
                        command.Parameters.Add(WEBVIEWURL);

                        // Preparing once, after all seventeen parameters are attached, lets SQLite
                        // compile the insert a single time for the whole list.
                        command.Prepare();
                        foreach (ReplInvMenuLine menuLine in menuLineList)
                        {
                                MENUID.Value = menuLine.MenuId ?? string.Empty;
                                // LINEID, CODETYPE, ORIGINALCODETYPE, STATUS, MASKTYPE and MASKID
                                // are assigned without a null fallback. The text fields around
                                // them are stored as '' when null.
                                LINEID.Value = menuLine.LineId;
                                TEXT.Value = menuLine.Text ?? string.Empty;
                                // The column names cross over here. CODETYPE receives the model's
                                // LineType and ORIGINALCODETYPE receives its CodeType, so a reader
                                // of the table finds the line type under CODETYPE.
                                CODETYPE.Value = menuLine.LineType;
                                ORIGINALCODETYPE.Value = menuLine.CodeType;
                                CODE.Value = menuLine.Code ?? string.Empty;
                                BITMAP.Value = menuLine.Bitmap ?? string.Empty;
                                STATUS.Value = menuLine.Status;
                                MASKTYPE.Value = menuLine.MaskType;
                                MASKGROUPID.Value = menuLine.MaskGroupId ?? string.Empty;
                                MASKID.Value = menuLine.MaskId;
                                VENDORID.Value = menuLine.VendorId ?? string.Empty;
                                CUSTOMERID.Value = menuLine.CustomerId ?? string.Empty;
                                LOCATIONCODE.Value = menuLine.LocationCode ?? string.Empty;
                                // CARDVIEW takes CardViewId and ITEMID takes ItemNo, so here the
                                // column names differ from the property names.
                                CARDVIEW.Value = menuLine.CardViewId ?? string.Empty;
                                ITEMID.Value = menuLine.ItemNo ?? string.Empty;
                                WEBVIEWURL.Value = menuLine.WebViewUrl ?? string.Empty;

                                command.ExecuteNonQueryWithNulls();
                        }
                    }
                    // Commits every line from this call at once. An exception before this point
                    // rolls back all of the inserts.
                    transaction.Commit();
                }
                conn.Close();
            }
        }
    }
}
