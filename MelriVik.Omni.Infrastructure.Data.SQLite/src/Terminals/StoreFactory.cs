/*
 * Builds a Store from a row that holds STOREID and NAME.
 */
using System.Data;
using MelriVik.Omni.Domain.DataModel.Base.Setup;

namespace MelriVik.Omni.Infrastructure.Data.SQLite.Inventory.Terminals
{
    class StoreFactory
    {
        internal static class FieldNames
        {
            public const string Id = "STOREID";
            public const string Name = "NAME";
        }
        public Store BuildEntity(IDataReader reader)
        {
            // The NAME column fills Description; a NULL name becomes an empty string through
            // ToString.
            var store = new Store(reader[FieldNames.Id].ToString())
            {
                Description = reader[FieldNames.Name].ToString()
            };
            return store;
        }
    }
}
