/*
 * Gives the domain read access to order quantities through IOrderRepository and holds the SQL that
 * creates and drops the ORDERQUANTITY table.
 */
using MelriVik.Omni.Domain.DataModel.Base;
using MelriVik.Omni.Domain.DataModel.Inventory;
using MelriVik.Omni.Domain.DataModel.Inventory.Orders;
using MelriVik.Omni.Domain.Services.Inventory.Orders;

using MelriVik.Omni.Infrastructure.Data.SQLite.DB;
using MelriVik.Omni.Infrastructure.Data.SQLite.Inventory.Orders;

namespace MelriVik.Omni.Infrastructure.Data.SQLite.Inventory.Orders
{
    public class OrderQuantityRepository : IOrderRepository
    {
        /// <summary>
        /// ITEMID and VARIANTID together form the key and compare without regard to ASCII case, so
        /// a non-null item and variant pair has at most one row.
        /// </summary>
        public const string CreateTable = @"CREATE TABLE  IF NOT EXISTS ORDERQUANTITY (
			                                            ITEMID text NOT NULL COLLATE NOCASE,
			                                            VARIANTID text NULL COLLATE NOCASE,
			                                            QUANTITY numeric NULL COLLATE NOCASE,
                                            CONSTRAINT PK_ORDERQUANTITYTABLE  PRIMARY KEY (ITEMID,VARIANTID) );";

        public const string DeleteTable = "DROP TABLE IF EXISTS ORDERQUANTITY;";

        /// <summary>
        /// Returns null when no order quantity exists; any database failure is rethrown as a
        /// DordaViaException with StatusCode.SqliteException.
        /// </summary>
        public OrderQuantity Get(string itemId, string variantId)
        {
            try
            {
                // A fresh Connection is opened for every lookup and disposed when the provider
                // returns.
                using (Connection dbConnection = new Connection())
                {
                    OrderQuantityProvider provider = new OrderQuantityProvider();
                    return provider.Get(dbConnection, itemId, variantId);

                }
            }
            catch (System.Exception ex)
            { throw new DordaViaException(StatusCode.SqliteException, ex); }
        }
    }
}
