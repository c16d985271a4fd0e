/*
 * Finds an item's unit price in the PRICE table by trying progressively broader keys until a row
 * is found. GetItemPrice runs the same six-parameter query up to four times, each through a new
 * command from CreatePriceCommand. It replaces the unit of measure, then the variant, then both
 * with empty strings. The first non-null result is parsed and returned, and 0 is returned when
 * none match.
 */
using System;
using Microsoft.Data.Sqlite;
using MelriVik.Omni.Domain.DataModel.Inventory;
using MelriVik.Omni.Domain.DataModel.Base.Replication;
using MelriVik.Omni.Domain.DataModel.Base;
using MelriVik.Omni.Infrastructure.Data.SQLite.DB;
using MelriVik.Omni.Domain.DataModel.Base.Utils;
using MelriVik.Omni.Domain.DataModel.Base.Setup;

namespace MelriVik.Omni.Infrastructure.Data.SQLite.Inventory.Price
{
    class PriceProvider : DataProvider
    {
        private const string tableName = "PRICE";     

        /// <summary>
        /// Builds the command without parameters, so every caller must add all six named parameters
        /// before executing it.
        /// </summary>
        private Microsoft.Data.Sqlite.SqliteCommand CreatePriceCommand(Connection connection)
        {
	        Microsoft.Data.Sqlite.SqliteCommand cmd = connection.CreateCommand(@"Select UNITPRICE From PRICE where " +
                                                            "STOREID=@STOREID and ITEMID=@ITEMID " +
                                                            "and VARIANTID=@VARIANTID and UOMID=@UOMID and " +
                                                            "CUSTOMERDISCOUNTGROUP=@CUSTOMERDISCOUNTGROUP and LOYALTYSCHEMECODE=@LOYALTYSCHEMECODE");

	        return cmd;
        }

        /// <summary>
        /// Example: for variant V1 and unit PCS, the lookups run as (V1, PCS), (V1, empty), (empty,
        /// PCS) and (empty, empty). Store, item, discount group and loyalty code stay fixed
        /// throughout.
        /// </summary>
        public decimal GetItemPrice(Connection connection, String storeId, String itemId, String variantId, String uomId, String customerDiscountGroup, String loyaltySchemeCode)
        {
            object result = null;

            using (Microsoft.Data.Sqlite.SqliteCommand cmd = CreatePriceCommand(connection))
            {
                cmd.Parameters.Add("@STOREID", SqliteType.Text).Value = storeId;
                cmd.Parameters.Add("@ITEMID", SqliteType.Text).Value = itemId;
                cmd.Parameters.Add("@VARIANTID", SqliteType.Text).Value = variantId;
                cmd.Parameters.Add("@UOMID", SqliteType.Text).Value = uomId;
                cmd.Parameters.Add("@CUSTOMERDISCOUNTGROUP", SqliteType.Text).Value = customerDiscountGroup;
                cmd.Parameters.Add("@LOYALTYSCHEMECODE", SqliteType.Text).Value = loyaltySchemeCode;

                // ExecuteScalar returns the first column of the first matching row, or null when
                // there is none. Both null and DBNull therefore mean the key was not found.
                result = cmd.ExecuteScalar();

                if (result != DBNull.Value && result != null)
                {
                    return DecimalUtils.ParseDecimal(result.ToString()); 
                }
            }

            using (Microsoft.Data.Sqlite.SqliteCommand cmd = CreatePriceCommand(connection))
            {
                cmd.Parameters.Add("@STOREID", SqliteType.Text).Value = storeId;
                cmd.Parameters.Add("@ITEMID", SqliteType.Text).Value = itemId;
                cmd.Parameters.Add("@VARIANTID", SqliteType.Text).Value = variantId;
                // Second try: same variant, but only prices stored with an empty unit of measure.
                cmd.Parameters.Add("@UOMID", SqliteType.Text).Value = string.Empty;
                cmd.Parameters.Add("@CUSTOMERDISCOUNTGROUP", SqliteType.Text).Value = customerDiscountGroup;
                cmd.Parameters.Add("@LOYALTYSCHEMECODE", SqliteType.Text).Value = loyaltySchemeCode;

                result = cmd.ExecuteScalar();
                if (result != DBNull.Value && result != null)
                {
                    return DecimalUtils.ParseDecimal(result.ToString()); 
                }
            }

            using (Microsoft.Data.Sqlite.SqliteCommand cmd = CreatePriceCommand(connection))
            {
                cmd.Parameters.Clear();
                cmd.Parameters.Add("@STOREID", SqliteType.Text).Value = storeId;
                cmd.Parameters.Add("@ITEMID", SqliteType.Text).Value = itemId;
                // Third try: the requested unit with an empty variant. A variant-specific price
                // stored with an empty unit, found in the second try, wins over this one.
                cmd.Parameters.Add("@VARIANTID", SqliteType.Text).Value = string.Empty;
                cmd.Parameters.Add("@UOMID", SqliteType.Text).Value = uomId;
                cmd.Parameters.Add("@CUSTOMERDISCOUNTGROUP", SqliteType.Text).Value = customerDiscountGroup;
                cmd.Parameters.Add("@LOYALTYSCHEMECODE", SqliteType.Text).Value = loyaltySchemeCode;

                result = cmd.ExecuteScalar();

                if (result != DBNull.Value && result != null)
                {
                    return DecimalUtils.ParseDecimal(result.ToString()); 
                }
            }

            using (Microsoft.Data.Sqlite.SqliteCommand cmd = CreatePriceCommand(connection))
            {
                cmd.Parameters.Clear();
                cmd.Parameters.Add("@STOREID", SqliteType.Text).Value = storeId;
                cmd.Parameters.Add("@ITEMID", SqliteType.Text).Value = itemId;
                // Last try: both variant and unit empty, the broadest price for the item in this
                // store.
                cmd.Parameters.Add("@VARIANTID", SqliteType.Text).Value = string.Empty;
                cmd.Parameters.Add("@UOMID", SqliteType.Text).Value = string.Empty;
                cmd.Parameters.Add("@CUSTOMERDISCOUNTGROUP", SqliteType.Text).Value = customerDiscountGroup;
                cmd.Parameters.Add("@LOYALTYSCHEMECODE", SqliteType.Text).Value = loyaltySchemeCode;

                result = cmd.ExecuteScalar();


                if (result != DBNull.Value && result != null)
                {
                    return DecimalUtils.ParseDecimal(result.ToString()); 
                }
            }

            // A missing price and a stored price of zero both reach the caller as 0.
            return 0M;
        }

 
    }
}
