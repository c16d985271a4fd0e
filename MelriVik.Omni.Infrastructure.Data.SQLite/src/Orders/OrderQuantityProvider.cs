/*
 * Looks up the stored order quantity for one item and variant pair in ORDERQUANTITY. It returns
 * the result as an OrderQuantity, or null when the pair has no row.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.Data.Common;
using Microsoft.Data.Sqlite;
using MelriVik.Omni.Domain.DataModel.Inventory.Orders;
using MelriVik.Omni.Infrastructure.Data.SQLite.DB;
using MelriVik.Omni.Infrastructure.Data.SQLite.Inventory.Orders;



namespace MelriVik.Omni.Infrastructure.Data.SQLite.Inventory.Orders
{
    class OrderQuantityProvider : DataProvider
    {
        const string TableName = "ORDERQUANTITY";

        private static OrderQuantity OrderQuantityPopulator(IDataReader dr)
        {
            OrderQuantity orderquantity = new OrderQuantity();
            // The id columns are cast directly, so they must hold text; a NULL value raises
            // InvalidCastException instead of reading as empty.
            orderquantity.ItemId = (string)dr["ITEMID"];
            orderquantity.VariantId = (string)dr["VARIANTID"];
            // QUANTITY is turned into text and parsed by Convert.ToDecimal with the current
            // culture.
            orderquantity.Quantity = Convert.ToDecimal(dr["QUANTITY"].ToString());

            return orderquantity;
        }

        public OrderQuantity Get(Connection connection, String itemId, string variantId)
        {
            // The = tests never match a NULL column, so a row stored with a NULL VARIANTID cannot
            // be found by this query.
            using (Microsoft.Data.Sqlite.SqliteCommand cmd = connection.CreateCommand("select * from ORDERQUANTITY where ITEMID=@ITEMID and VARIANTID=@VARIANTID"))
            {
                cmd.Parameters.Add(new Microsoft.Data.Sqlite.SqliteParameter("@ITEMID", SqliteType.Text) { Value = itemId });
                cmd.Parameters.Add(new Microsoft.Data.Sqlite.SqliteParameter("@VARIANTID", SqliteType.Text) { Value = variantId });
                List<OrderQuantity> retVal = GetList<OrderQuantity>(connection, cmd, OrderQuantityPopulator);
                return retVal.Count > 0 ? retVal[0] : null;
            }
        }

    }
}
