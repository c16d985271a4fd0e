/*
 * Gives the domain item prices through IPriceRepository and holds the SQL that creates and drops
 * the PRICE table. GetItemPrice opens a connection, normalizes its arguments and delegates the
 * fallback lookup to PriceProvider.
 */
using MelriVik.Omni.Domain.DataModel.Inventory;
using System;
using MelriVik.Omni.Domain.Services.Inventory.Prices;
using MelriVik.Omni.Infrastructure.Data.SQLite.DB;
using MelriVik.Omni.Infrastructure.Data.SQLite.Inventory.Price;


namespace MelriVik.Omni.Infrastructure.Data.SQLite.Inventory.Price
{
    public class PriceRepository : IPriceRepository
    {
        /// <summary>
        /// All six key columns are NOT NULL, so a price without a variant, unit, discount group or
        /// loyalty scheme is stored with an empty string there, which is what the lookups compare
        /// against.
        /// </summary>
        public const string CreateTable =
            @" CREATE TABLE IF NOT EXISTS  PRICE (
                                                    STOREID nvarchar(10) NOT NULL,
                                                    ITEMID nvarchar(30) NOT NULL,
                                                    UOMID nvarchar(10) NOT NULL,
                                                    VARIANTID nvarchar(30) NOT NULL,
                                                    CUSTOMERDISCOUNTGROUP NVARCHAR(10) NOT NULL,
                                                    LOYALTYSCHEMECODE NVARCHAR(10) NOT NULL,
                                                    CURRENCYCODE nvarchar(10) NOT NULL,
                                                    UNITPRICE numeric(28, 12) NOT NULL,
                                                    ISDELETED  tinyint NOT NULL default(0), 
                                            CONSTRAINT PK_PRICE PRIMARY KEY( STOREID, ITEMID, VARIANTID, UOMID, CUSTOMERDISCOUNTGROUP,LOYALTYSCHEMECODE ));";

        public const string DeleteTable = "DROP TABLE IF EXISTS PRICE;";


        public decimal GetItemPrice(string storeId, string itemId, string variantId, string uomId)
        {
            // A null variant or unit becomes an empty string, which matches the empty-key rows the
            // provider falls back to; a null would never equal a stored key.
            if (variantId == null) { variantId = ""; }
            if (uomId == null) { uomId = ""; }

            try
            {
                using (Connection dbConnection = new Connection())
                {
                    PriceProvider provider = new PriceProvider();
                    // Discount group and loyalty code are passed empty here, so only prices stored
                    // without them are read. Failures are wrapped as an InventoryException with
                    // ProblemReadingInventory.
                    return provider.GetItemPrice(dbConnection, storeId, itemId, variantId, uomId, "", "");
                }
            }
            catch (Exception ex)
            {
                throw new InventoryException(InventoryErrorCode.ProblemReadingInventory, ex);
            }
        } 
    }
}
