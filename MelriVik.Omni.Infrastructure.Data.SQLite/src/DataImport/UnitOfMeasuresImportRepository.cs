/*
 * Loads item units of measure into ITEMUNITOFMEASURETABLE on its own SqliteConnection. The DTO
 * overload of Save converts its entries to ReplItemUnitOfMeasure and passes them to the other
 * overload. That overload walks the list in a single transaction, upserting each live unit with
 * one prepared command. It deletes each unit flagged IsDeleted through a separate command on the
 * same transaction. DeleteAll clears the table outside any transaction.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using MelriVik.Omni.Domain.DataModel.Base.Replication;
using MelriVik.Omni.Infrastructure.Data.SQLite.DB;
using Microsoft.Data.Sqlite;

namespace MelriVik.Omni.Infrastructure.Data.SQLite.Inventory.DataImport
{
    /// <summary>
    /// Writes the units of measure of items into ITEMUNITOFMEASURETABLE, keyed by item and unit
    /// code. The quantity per unit is kept as invariant text.
    /// </summary>
    public class UnitOfMeasuresImportRepository
    {
        private string sqlInsert = @"INSERT OR REPLACE INTO ITEMUNITOFMEASURETABLE(ITEMID,UNITOFMEASURECODE,QTYPERUNITOFMEASURE,DESCRIPTION,SHORTDESCRIPTION)
VALUES(@ITEMID,@UNITOFMEASURECODE,@QTYPERUNITOFMEASURE,@DESCRIPTION,@SHORTDESCRIPTION)";

        public void DeleteAll()
        {
            using (var conn = new SqliteConnection(SqliteHelper.DatabaseConnectionString()))
            {
                conn.Open();
                using (SqliteCommand cmd = new SqliteCommand("delete from ITEMUNITOFMEASURETABLE", conn))
                {
                    cmd.ExecuteNonQuery();
                }
            }
        }

        public void Save(List<UnitOfMeasureDTO> uomList)
        {
            if (uomList == null)
                return;
            // Only item id, code and quantity are copied; Description, ShortDescription and
            // IsDeleted keep ReplItemUnitOfMeasure's defaults. If the quantity is text, it is
            // parsed with the invariant culture, so "2.5" reads as 2.5 under any device language.
            // An empty list converts to an empty list, which the other overload ignores.
            Save(uomList.Select(uom => new ReplItemUnitOfMeasure
            {
                ItemId = uom.ItemId,
                Code = uom.UnitOfMeasureCode,
                QtyPerUnitOfMeasure = Convert.ToDecimal(uom.QtyPerUnitOfMeasure, CultureInfo.InvariantCulture)
            }).ToList());
        }

        /// <summary>
        /// Upserts live units and deletes those flagged IsDeleted, in one transaction. A null or
        /// empty list does nothing.
        /// </summary>
        public void Save(List<ReplItemUnitOfMeasure> uomList)
        {
            if (uomList == null || uomList.Count == 0)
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
                        var itemId = cmd.Parameters.Add("@ITEMID", SqliteType.Text);
                        var code = cmd.Parameters.Add("@UNITOFMEASURECODE", SqliteType.Text);
                        var qty = cmd.Parameters.Add("@QTYPERUNITOFMEASURE", SqliteType.Text);
                        var description = cmd.Parameters.Add("@DESCRIPTION", SqliteType.Text);
                        var shortDescription = cmd.Parameters.Add("@SHORTDESCRIPTION", SqliteType.Text);
                        cmd.Prepare();

                        foreach (ReplItemUnitOfMeasure uom in uomList)
                        {
                            // Deletions and upserts run in list order, so when the same item and
                            // code appear twice, the later entry decides whether the row ends up
                            // present.
                            if (uom.IsDeleted)
                            {
                                Delete(uom.ItemId, uom.Code, conn, transaction);
                                continue;
                            }
                            itemId.Value = uom.ItemId;
                            code.Value = uom.Code;
                            // The quantity is written as invariant text and keeps the decimal's
                            // scale: 2.50 becomes "2.50" and 1 becomes "1".
                            qty.Value = uom.QtyPerUnitOfMeasure.ToString(CultureInfo.InvariantCulture);
                            // Missing descriptions are stored as empty strings, not NULL.
                            description.Value = uom.Description ?? string.Empty;
                            shortDescription.Value = uom.ShortDescription ?? string.Empty;
                            cmd.ExecuteNonQuery();
                        }
                    }
                    // Upserts and deletes commit together; an exception in the loop leaves both
                    // uncommitted, and they are rolled back when the transaction is disposed.
                    transaction.Commit();
                }
            }
        }

        private void Delete(string itemId, string code, SqliteConnection conn, SqliteTransaction transaction)
        {
            using (SqliteCommand cmd = conn.CreateCommand())
            {
                cmd.Transaction = transaction;
                cmd.CommandText = "delete from ITEMUNITOFMEASURETABLE where ITEMID = @ITEMID and UNITOFMEASURECODE = @UNITOFMEASURECODE";
                // A null item id or code is bound as NULL. Since NULL equals nothing in SQL, such
                // a delete removes no row.
                cmd.Parameters.AddWithValue("@ITEMID", (object)itemId ?? DBNull.Value);
                cmd.Parameters.AddWithValue("@UNITOFMEASURECODE", (object)code ?? DBNull.Value);
                cmd.ExecuteNonQuery();
            }
        }
    }
}
