/*
 * Writes replicated prices into the local Price table. Save prepares one eight-column upsert and
 * walks the list in order on a single connection. Entries marked IsDeleted are removed through
 * Delete by six key values, the others are upserted, and the transaction is committed once after
 * the loop. DeleteAll clears the whole table on a separate connection.
 */
using System.Collections.Generic;
using MelriVik.Omni.Domain.DataModel.Base.Replication;
using MelriVik.Omni.Infrastructure.Data.SQLite.DB;
using Microsoft.Data.Sqlite;

namespace MelriVik.Omni.Infrastructure.Data.SQLite.Inventory.DataImport
{
    public class PriceImportRepository
    {
        /// <summary>
        /// A collision on a unique key replaces the stored row, so re-sending a price overwrites it
        /// instead of raising a constraint error.
        /// </summary>
        private string sqlInsert =
@"
INSERT OR REPLACE INTO Price( STOREID,
        ITEMID,
        UOMID,
        VARIANTID,
        CUSTOMERDISCOUNTGROUP,
        LOYALTYSCHEMECODE,
        CURRENCYCODE,
        UNITPRICE)
VALUES(@STOREID,
        @ITEMID,
        @UOMID,
        @VARIANTID,
        @CUSTOMERDISCOUNTGROUP,
        @LOYALTYSCHEMECODE,
        @CURRENCYCODE,
        @UNITPRICE)";
        public void DeleteAll()
        {
            using (var conn = new SqliteConnection(SqliteHelper.DatabaseConnectionString()))
            {
                conn.Open();
                string sqlString = string.Format("delete from Price");
                using (SqliteCommand command = new SqliteCommand(sqlString, conn))
                {
                    command.ExecuteNonQuery();
                }
                conn.Close();
            }
        }

        public void Save(List<ReplPrice> prices)
        {
            if (prices == null || prices.Count == 0) return;
            using (var conn = new SqliteConnection(SqliteHelper.DatabaseConnectionString()))
            {
                conn.Open();
                using (SqliteTransaction transaction = conn.BeginTransaction())
                {
                    using (var command = conn.CreateCommand())
                    {
                        command.CommandText = sqlInsert;
                        // STOREID through CURRENCYCODE are text and UNITPRICE is real. The order
                        // in which parameters are added does not have to match the SQL, because
                        // the provider binds them by name.
                        SqliteParameter STOREID = new SqliteParameter("@STOREID", SqliteType.Text);
                        SqliteParameter ITEMID = new SqliteParameter("@ITEMID", SqliteType.Text);
                        SqliteParameter UOMID = new SqliteParameter("@UOMID", SqliteType.Text);
                        SqliteParameter VARIANTID = new SqliteParameter("@VARIANTID", SqliteType.Text);
                        SqliteParameter CUSTOMERDISCOUNTGROUP = new SqliteParameter("@CUSTOMERDISCOUNTGROUP", SqliteType.Text);
                        SqliteParameter LOYALTYSCHEMECODE = new SqliteParameter("@LOYALTYSCHEMECODE", SqliteType.Text);
                        SqliteParameter CURRENCYCODE = new SqliteParameter("@CURRENCYCODE", SqliteType.Text);
                        SqliteParameter UNITPRICE = new SqliteParameter("@UNITPRICE", SqliteType.Real);

                        command.Parameters.Add(STOREID);
                        command.Parameters.Add(ITEMID);
                        command.Parameters.Add(UOMID);
                        command.Parameters.Add(VARIANTID);
                        command.Parameters.Add(CUSTOMERDISCOUNTGROUP);
                        command.Parameters.Add(LOYALTYSCHEMECODE);
                        command.Parameters.Add(CURRENCYCODE);
                        command.Parameters.Add(UNITPRICE);
                        command.Prepare();
                        // Entries are applied in list order. A delete followed by an insert for
                        // the same keys leaves the row present, and the reverse order leaves it
                        // gone.
                        foreach (ReplPrice price in prices)
                        {
                            if (price.IsDeleted)
                            {
                                // Delete takes its arguments as store, item, variant, unit of
                                // measure, discount group and loyalty scheme, which is not the
                                // column order of the insert.
                                Delete(price.StoreId, price.ItemId, price.VariantId, price.UnitOfMeasure, price.CustomerDiscountGroup, price.LoyaltySchemeCode, conn);
                            }
                            else
                            {
                                STOREID.Value = price.StoreId;
                                ITEMID.Value = price.ItemId;
                                VARIANTID.Value = price.VariantId;
                                UOMID.Value = price.UnitOfMeasure;
                                CUSTOMERDISCOUNTGROUP.Value = price.CustomerDiscountGroup;
                                LOYALTYSCHEMECODE.Value = price.LoyaltySchemeCode;
                                CURRENCYCODE.Value = price.CurrencyCode;
                                // UNITPRICE holds the model's UnitPriceInclVat, the price with VAT
                                // included.
                                UNITPRICE.Value = price.UnitPriceInclVat;

                                command.ExecuteNonQueryWithNulls();
                            }
                        }
                        transaction.Commit();
                    }
                }
                conn.Close();
            }
        }

        /// <summary>
        /// Removes price rows whose six key columns all equal the given values, using the caller's
        /// open connection. Null arguments are compared as ''.
        /// </summary>
        private void Delete(string Id, string ItemID, string VariantId, string UomId, string CDG, string LSC, SqliteConnection conn)
        {
            using (var command = conn.CreateCommand())
            {
                // CURRENCYCODE is not in the condition. If EUR and USD rows share the other six
                // values, one delete removes both.
                command.CommandText =
                        "delete from Price where STOREID = @STOREID AND ITEMID = @ITEMID and VARIANTID = @VARIANTID and UOMID = @UOMID and CUSTOMERDISCOUNTGROUP = @CUSTOMERDISCOUNTGROUP and LOYALTYSCHEMECODE = @LOYALTYSCHEMECODE";
                command.Parameters.AddWithValue("@STOREID", Id ?? string.Empty);
                command.Parameters.AddWithValue("@ITEMID", ItemID ?? string.Empty);
                command.Parameters.AddWithValue("@VARIANTID", VariantId ?? string.Empty);
                command.Parameters.AddWithValue("@UOMID", UomId ?? string.Empty);
                command.Parameters.AddWithValue("@CUSTOMERDISCOUNTGROUP", CDG ?? string.Empty);
                command.Parameters.AddWithValue("@LOYALTYSCHEMECODE", LSC ?? string.Empty);
                command.ExecuteNonQuery();
            }
        }
    }
}
