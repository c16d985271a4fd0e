/*
 * Turns a reader row into an InventoryItem. The flat fields come straight from the row. When
 * details are requested, it also calls ItemRepository to resolve the base, purchase and sales
 * units of measure and to count variants. That means a detailed load runs four more repository
 * queries for each row, while the caller's reader is still on that row.
 */
using MelriVik.Omni.Domain.DataModel.Inventory.Items;
using MelriVik.Omni.Inventory.Infrastructure.Data.Sqlite.Items;
using System.Data;
using MelriVik.Omni.Infrastructure.Data.SQLite;

namespace MelriVik.Omni.Infrastructure.Data.SQLite.Inventory.Items
{
    internal class ItemFactory
    {
        /// <summary>
        /// When loadDetails is false, the unit-of-measure properties and HasVariants are left as
        /// the constructor sets them.
        /// </summary>
        public InventoryItem BuildEntity(IDataReader reader, bool loadDetails)
        {
            string id = reader[FieldNames.Id].ToString();

            InventoryItem item = new InventoryItem(id);

            item.Description = reader[FieldNames.Description].ToString();
            // The flag columns are read as text and converted with the ToBool extension. A
            // database null reaches ToBool as an empty string.
            item.ScaleItem = reader[FieldNames.ScaleItem].ToString().ToBool();
            item.Blocked = reader[FieldNames.Blocked].ToString().ToBool();
            item.BlockNegativeAdjustment = reader[FieldNames.BlockNegativeAdjustment].ToString().ToBool();
            item.BlockPositiveAdjustment = reader[FieldNames.BlockPositiveAdjustment].ToString().ToBool();
            item.BlockPurchaseReturn = reader[FieldNames.BlockPurchaseReturn].ToString().ToBool();
            item.VendorId = reader[FieldNames.VendorId].ToString();
            item.VendorItemId = reader[FieldNames.VendorItemId].ToString();
            item.ProductGroupCode = reader[FieldNames.ProductGroupCode].ToString();

            if (loadDetails)
            {
                // A new repository is created on each call that loads details, so no repository
                // state is shared between rows.
                ItemRepository rep = new ItemRepository();

                item.ProductGroupCode = reader[FieldNames.ProductGroupCode].ToString();
                // Each lookup pairs the item id with the unit code stored in the matching row
                // column. For example, item "1000" with BASEUNITOFMEASURE "PCS" looks up PCS for
                // item 1000.
                item.BaseUOM = rep.UOMGetByItemId(item.Id, reader[FieldNames.BaseUnitOfMeasure].ToString());
                item.PurchaseUOM = rep.UOMGetByItemId(item.Id, reader[FieldNames.PurchaseUnitOfMeasure].ToString());
                item.SalesUOM = rep.UOMGetByItemId(item.Id, reader[FieldNames.SalesUnitOfMeasure].ToString());
                // The count is used only as a yes/no test. A count of 3 sets HasVariants to true,
                // while 0 leaves it unchanged.
                int variants = new ItemRepository().VariantCountGetByItemId(item.Id);
                if (variants > 0)
                {
                    item.HasVariants = true;
                }
            }
            return item;
        }

        #region Table and Field Constant resources
        internal static class FieldNames
        {
            public const string Id = "ITEMID";
            public const string Description = "DESCRIPTION";
            public const string VendorId = "VENDORID";
            public const string VendorItemId = "VENDORITEMID";
            public const string ProductGroupCode = "PRODUCTGROUPCODE";
            public const string BaseUnitOfMeasure = "BASEUNITOFMEASURE";
            public const string PurchaseUnitOfMeasure = "PURCHASEUNITOFMEASURE";
            public const string SalesUnitOfMeasure = "SALESUNITOFMEASURE";
            public const string ScaleItem = "SCALEITEM";
            public const string Blocked = "BLOCKED";
            public const string BlockPositiveAdjustment = "BLOCKEDPOSADJ";
            public const string BlockNegativeAdjustment = "BLOCKEDNEGADJ";
            public const string BlockPurchaseReturn = "BLOCKEDPURCHASERETURN";
        }
        #endregion
    }
}
