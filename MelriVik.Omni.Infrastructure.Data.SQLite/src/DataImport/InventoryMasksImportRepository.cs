/*
 * Replaces or clears the locally stored inventory mask settings in the SQLite table MASKTABLE.
 * DeleteAll empties the table in one statement. Save writes a batch of replicated ReplInvMask
 * records through a single prepared INSERT OR REPLACE command inside one transaction. The two
 * methods share nothing but the connection string from SqliteHelper, and each opens and closes its
 * own connection, so a caller wanting a full refresh calls DeleteAll before Save.
 */
using System;
using System.Collections.Generic;
using Microsoft.Data.Sqlite;
using MelriVik.Omni.Domain.DataModel.Inventory.Replication;
using MelriVik.Omni.Infrastructure.Data.SQLite.DB;

namespace MelriVik.Omni.Infrastructure.Data.SQLite.Inventory.DataImport
{
    public class InventoryMasksImportRepository
    {
        /// <summary>
        /// Removes every row in MASKTABLE with no filter and no explicit transaction, so the delete
        /// is committed as soon as ExecuteNonQuery returns.
        /// </summary>
        public void DeleteAll()
        {
            using (SqliteConnection sqlConn = new SqliteConnection(SqliteHelper.DatabaseConnectionString()))
            {
                sqlConn.Open();
                string sqlCommandStr = "delete from MASKTABLE";
                using (SqliteCommand sqlCommand = new SqliteCommand(sqlCommandStr, sqlConn))
                {
                    sqlCommand.ExecuteNonQuery();
                }
                sqlConn.Close();
            }
        }

        /// <summary>
        /// Upserts each mask in list order, so a later entry that collides with an earlier one
        /// under the table's unique constraints overwrites it.
        /// </summary>
        public void Save(List<ReplInvMask> maskList)
        {
            // A null or empty list returns before any connection is opened, so the database is not
            // touched.
            if (maskList == null || maskList.Count == 0)
                return;
            using (SqliteConnection sqlConn = new SqliteConnection(SqliteHelper.DatabaseConnectionString()))
            {
                sqlConn.Open();

                // All inserts share this transaction. If any row throws, Commit is never reached,
                // and disposing the transaction rolls back the rows already written, leaving the
                // table as it was.
                using (SqliteTransaction sqlTrans = sqlConn.BeginTransaction())
                {
                    using (SqliteCommand insertCommand = sqlConn.CreateCommand())
                    {
                        insertCommand.CommandText = sqlInsert;
                        insertCommand.Transaction = sqlTrans;

                        // The parameter objects are created once and reused for every mask. Only
                        // their Value changes inside the loop, so the statement is prepared a
                        // single time below.
                        var pMASKID = new SqliteParameter("@MASKID", SqliteType.Text);
                        var pDESCRIPTION = new SqliteParameter("@DESCRIPTION", SqliteType.Text);
                        var pSTOREID = new SqliteParameter("@STOREID", SqliteType.Text);
                        var pTYPE = new SqliteParameter("@TYPE", SqliteType.Text);
                        var pUNIT = new SqliteParameter("@UNIT", SqliteType.Text);
                        var pVENDORID = new SqliteParameter("@VENDORID", SqliteType.Text);
                        var pGROUPID = new SqliteParameter("@GROUPID", SqliteType.Text);
                        var pUSEAREA = new SqliteParameter("@USEAREA", SqliteType.Integer);
                        var pENTRYTYPE = new SqliteParameter("@ENTRYTYPE", SqliteType.Text);
                        var pQUANTITYMETHOD = new SqliteParameter("@QUANTITYMETHOD", SqliteType.Text);
                        var pQUICKSCANQUANTITY = new SqliteParameter("@QUICKSCANQUANTITY", SqliteType.Real);
                        var pSEARCHFORITEMBY = new SqliteParameter("@SEARCHFORITEMBY", SqliteType.Integer);
                        var pPRODUCTGROUPFILTER = new SqliteParameter("@PRODUCTGROUPFILTER", SqliteType.Text);
                        var pUSEBARCODEUOM = new SqliteParameter("@USEBARCODEUOM", SqliteType.Integer);
                        var pSHOWSALESINFO = new SqliteParameter("@SHOWSALESINFO", SqliteType.Integer);
                        var pALLOWIMAGEUPLOAD = new SqliteParameter("@ALLOWIMAGEUPLOAD", SqliteType.Integer);
                        var pSHOULDGETTEMPLATE = new SqliteParameter("@SHOULDGETTEMPLATE", SqliteType.Integer);
                        var pALLOWADDINGLINES = new SqliteParameter("@ALLOWADDINGLINES", SqliteType.Integer);
                        var pMASKLINEFIELDS = new SqliteParameter("@MASKLINEFIELDS", SqliteType.Integer);
                        var pMAXLINESTOSEND = new SqliteParameter("@MAXLINESTOSEND", SqliteType.Integer);
                        var pCYCLECOUNTING = new SqliteParameter("@CYCLECOUNTING", SqliteType.Integer);

                        insertCommand.Parameters.Add(pMASKID);
                        insertCommand.Parameters.Add(pDESCRIPTION);
                        insertCommand.Parameters.Add(pSTOREID);
                        insertCommand.Parameters.Add(pTYPE);
                        insertCommand.Parameters.Add(pUNIT);
                        insertCommand.Parameters.Add(pVENDORID);
                        insertCommand.Parameters.Add(pGROUPID);
                        insertCommand.Parameters.Add(pUSEAREA);
                        insertCommand.Parameters.Add(pENTRYTYPE);
                        insertCommand.Parameters.Add(pQUANTITYMETHOD);
                        insertCommand.Parameters.Add(pQUICKSCANQUANTITY);
                        insertCommand.Parameters.Add(pSEARCHFORITEMBY);
                        insertCommand.Parameters.Add(pPRODUCTGROUPFILTER);
                        insertCommand.Parameters.Add(pUSEBARCODEUOM);
                        insertCommand.Parameters.Add(pSHOWSALESINFO);
                        insertCommand.Parameters.Add(pALLOWIMAGEUPLOAD);
                        insertCommand.Parameters.Add(pSHOULDGETTEMPLATE);
                        insertCommand.Parameters.Add(pALLOWADDINGLINES);
                        insertCommand.Parameters.Add(pMASKLINEFIELDS);
                        insertCommand.Parameters.Add(pMAXLINESTOSEND);
                        insertCommand.Parameters.Add(pCYCLECOUNTING);

                        insertCommand.Prepare();

                        foreach (ReplInvMask mask in maskList)
                        {
                            // Property and column names do not line up one to one: SeqNumber feeds
                            // MASKID, EntryType feeds TYPE while TypeOfEntering feeds ENTRYTYPE,
                            // and ShowItemDetails feeds SHOWSALESINFO; keep this mapping intact
                            // when editing.
                            pMASKID.Value = mask.SeqNumber;
                            pDESCRIPTION.Value = mask.Description;
                            pSTOREID.Value = mask.StoreId;
                            pTYPE.Value = mask.EntryType;
                            pUNIT.Value = mask.Unit;
                            pVENDORID.Value = mask.VendorNo;
                            pGROUPID.Value = mask.DocumentGroup;
                            // UseArea passes through SqlMobileHelper.ToBool and is stored as 1 or
                            // 0, since Convert.ToInt32(true) is 1.
                            pUSEAREA.Value = Convert.ToInt32(SqlMobileHelper.ToBool(mask.UseArea));
                            pENTRYTYPE.Value = mask.TypeOfEntering;
                            pQUANTITYMETHOD.Value = mask.QuantityMethod;
                            // QuickDefaultQuantity is converted to decimal before it is bound to
                            // the Real-typed parameter.
                            pQUICKSCANQUANTITY.Value = Convert.ToDecimal(mask.QuickDefaultQuantity);
                            pSEARCHFORITEMBY.Value = Convert.ToInt32(mask.SearchForItemBy);
                            pPRODUCTGROUPFILTER.Value = mask.ProductGroupFilter;
                            pUSEBARCODEUOM.Value = mask.UseBarcodeUOM;
                            pSHOWSALESINFO.Value = mask.ShowItemDetails;
                            pALLOWIMAGEUPLOAD.Value = mask.AllowImageUpload;
                            pSHOULDGETTEMPLATE.Value = mask.ShouldGetTemplate;
                            pALLOWADDINGLINES.Value = mask.AllowAddingLines;
                            // MaskLineFields is cast to int, so the column holds its numeric
                            // value.
                            pMASKLINEFIELDS.Value = (int)mask.MaskLineFields;
                            pMAXLINESTOSEND.Value = mask.MaxLinesToSend;
                            pCYCLECOUNTING.Value = mask.CycleCounting;

                            // Runs once per mask, and the row becomes visible to other connections
                            // only after the Commit below.
                            insertCommand.ExecuteNonQueryWithNulls();
                        }
                    }

                    sqlTrans.Commit();
                }
                sqlConn.Close();
            }
        }

        /// <summary>
        /// The 21 column names and @-parameters must match those declared in Save by name. Adding a
        /// column means listing it here, creating and adding its parameter, and assigning its Value
        /// in the loop.
        /// </summary>
        private string sqlInsert = @"
INSERT OR REPLACE INTO MASKTABLE(MASKID,DESCRIPTION,STOREID,TYPE,UNIT,VENDORID,GROUPID,USEAREA,ENTRYTYPE,QUANTITYMETHOD,QUICKSCANQUANTITY,SEARCHFORITEMBY,PRODUCTGROUPFILTER, USEBARCODEUOM, SHOWSALESINFO, ALLOWIMAGEUPLOAD, SHOULDGETTEMPLATE,  ALLOWADDINGLINES, MASKLINEFIELDS, MAXLINESTOSEND, CYCLECOUNTING) 
VALUES(@MASKID,@DESCRIPTION,@STOREID,@TYPE,@UNIT,@VENDORID,@GROUPID,@USEAREA,@ENTRYTYPE,@QUANTITYMETHOD,@QUICKSCANQUANTITY,@SEARCHFORITEMBY, @PRODUCTGROUPFILTER, @USEBARCODEUOM, @SHOWSALESINFO, @ALLOWIMAGEUPLOAD, @SHOULDGETTEMPLATE, @ALLOWADDINGLINES, @MASKLINEFIELDS, @MAXLINESTOSEND, @CYCLECOUNTING)
";


    }
}
