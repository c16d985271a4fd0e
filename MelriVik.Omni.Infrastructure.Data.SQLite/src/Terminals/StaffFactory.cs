/*
 * Builds a Staff from one staff row, reading only the id and first name unless loadDetail is set.
 * When it is set, the password, last name, inventory settings and a Store looked up through
 * TerminalRepository are filled in too.
 */
using System.Data;
using MelriVik.Omni.Domain.DataModel.Base.Setup;

namespace MelriVik.Omni.Infrastructure.Data.SQLite.Inventory.Terminals
{
    class StaffFactory
    {
        internal static class FieldNames
        {
            public const string Id = "STAFFID";
            public const string Password = "PASSWORD";
            public const string FirstName = "FIRSTNAME";
            public const string LastName = "LASTNAME";
            public const string InventoryActive = "INVENTORYACTIVE";
            public const string InventoryMainMenuId = "INVENTORYMAINMENUID";
            public const string StoreId = "STOREID"; 
        }
        public Staff BuildEntity(IDataReader reader, bool loadDetail) 
        {
            var entity = new Staff(reader[FieldNames.Id].ToString());

            entity.FirstName = reader[FieldNames.FirstName].ToString();

            // When loadDetail is false these columns are never read, so a lighter query only needs
            // STAFFID and FIRSTNAME.
            if (loadDetail)
            {
                entity.Password = reader[FieldNames.Password].ToString();
                entity.LastName = reader[FieldNames.LastName].ToString();
                entity.InventoryActive = reader[FieldNames.InventoryActive].ToBool();
                entity.InventoryMainMenuId = reader[FieldNames.InventoryMainMenuId].ToString();
                // Each detailed row starts a separate store lookup while this reader is still
                // open.
                entity.Store = new TerminalRepository().StoreGetById(reader[FieldNames.StoreId].ToString());
            }
            return entity;
        }
    }
}
