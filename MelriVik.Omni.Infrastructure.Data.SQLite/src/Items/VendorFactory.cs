/*
 * Builds a Vendor from the VENDORID and NAME columns of a reader row.
 */
using MelriVik.Omni.Domain.DataModel.Inventory.Items;
using System.Data;

namespace MelriVik.Omni.Infrastructure.Data.SQLite.Inventory.Items
{
    internal class VendorFactory
    {
        /// <summary>
        /// Both columns go through ToString, so a database null name becomes an empty string.
        /// </summary>
        public Vendor BuildEntity(IDataReader reader)
        {
            string id = reader[FieldNames.Id].ToString();

            Vendor vendor = new Vendor(id);

            vendor.Name = reader[FieldNames.Name].ToString();

            return vendor;
        }

        #region Table and Field Constant resources
        internal static class FieldNames
        {
            public const string Id = "VENDORID";
            public const string Name = "NAME";
        }
        #endregion
    }
}
