/*
 * Keeps the local ORDERQUANTITY table in step with replicated order quantities. Save walks the
 * list in order on one connection with one transaction open. Records flagged as deleted remove the
 * matching item and variant row through Delete, and the rest are upserted with a prepared
 * statement. DeleteAll empties the table on its own connection.
 */
using System.Collections.Generic;
using MelriVik.Omni.Domain.DataModel.Inventory.Replication;
using MelriVik.Omni.Infrastructure.Data.SQLite.DB;
using Microsoft.Data.Sqlite;

namespace MelriVik.Omni.Infrastructure.Data.SQLite.Inventory.DataImport
{
    public class OrderQuantityImportRepository
    {
        /// <summary>
        /// Upserts an item, a variant and a quantity. A collision on a unique key replaces the
        /// existing row, and QUANTITY is bound as a real number.
        /// </summary>
        private string sqlInsert =
@"INSERT OR REPLACE INTO ORDERQUANTITY(ITEMID,VARIANTID,QUANTITY) 
                                     VALUES(@ITEMID,@VARIANTID,@QUANTITY)";
        public void DeleteAll()
        {
            using (var conn = new SqliteConnection(SqliteHelper.DatabaseConnectionString()))
            {
                conn.Open();
                string sqlString = string.Format("delete from ORDERQUANTITY");
                using (SqliteCommand command = new SqliteCommand(sqlString, conn))
                {
                    command.ExecuteNonQuery();
                }
                conn.Close();
            }
        }

        public void Save(List<ReplInvOrderQty> orderQtys)
        {
            if (orderQtys == null || orderQtys.Count == 0) return;
            using (var conn = new SqliteConnection(SqliteHelper.DatabaseConnectionString()))
            {
                conn.Open();
                using (SqliteTransaction transaction = conn.BeginTransaction())
                {
                    using (var command = conn.CreateCommand())
                    {
                        command.CommandText = sqlInsert;
                        command.Transaction = transaction;

                        SqliteParameter ITEMID = new SqliteParameter("@ITEMID", SqliteType.Text);
                        SqliteParameter VARIANTID = new SqliteParameter("@VARIANTID", SqliteType.Text);
                        SqliteParameter QUANTITY = new SqliteParameter("@QUANTITY", SqliteType.Real);

                        command.Parameters.Add(ITEMID);
                        command.Parameters.Add(VARIANTID);
                        command.Parameters.Add(QUANTITY);

                        command.Prepare();
                        // Records apply in list order, so later entries win. [A/V1 deleted, A/V1
                        // quantity 5] ends with the row holding 5, while the reverse order ends
                        // with the row removed.
                        foreach (ReplInvOrderQty orderqty in orderQtys)
                        {
                            if (orderqty.IsDeleted)
                                Delete(orderqty.ItemNo, orderqty.VariantNo, conn);
                            else
                            {
                                // ItemNo and VariantNo are assigned here as they are, while Delete
                                // turns a null key into '' before comparing.
                                ITEMID.Value = orderqty.ItemNo;
                                VARIANTID.Value = orderqty.VariantNo;
                                QUANTITY.Value = orderqty.Quantity;

                                command.ExecuteNonQueryWithNulls();
                            }
                        }
                        transaction.Commit();
                        command.Dispose();
                    }
                    transaction.Dispose();
                }
                conn.Close();
            }
        }

        /// <summary>
        /// Removes rows that match both keys, using the caller's open connection. A null key is
        /// compared as '', and a record with no matching row deletes nothing.
        /// </summary>
        private void Delete(string itemId, string variantId, SqliteConnection conn)
        {
            using (var command = conn.CreateCommand())
            {
                command.CommandText = "delete from ORDERQUANTITY where ITEMID = @ITEMNO and VARIANTID = @VARIANTNO";
                command.Parameters.AddWithValue("@ITEMNO", itemId ?? string.Empty);
                command.Parameters.AddWithValue("@VARIANTNO", variantId ?? string.Empty);
                command.ExecuteNonQuery();
            }
        }
    }
}
