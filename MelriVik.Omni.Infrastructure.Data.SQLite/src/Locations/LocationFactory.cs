/*
 * Builds a Location from the current IDataReader row, taking its identifier from the LOCATIONCODE
 * column and its Name from LOCATIONNAME, both read as text through ToString.
 */
using System.Data;
using MelriVik.Omni.Domain.DataModel.Inventory.Locations;
using MelriVik.Omni.Infrastructure.Data.SQLite.Inventory.Locations;

namespace MelriVik.Omni.Infrastructure.Data.SQLite.Inventory.Locations
{
    class LocationFactory
    {
        internal static class FieldNames
        {
            public const string Id = "LOCATIONCODE";
            public const string Name = "LOCATIONNAME";           
        }

        public Location BuildEntity(IDataReader reader)
        {
            var item = new Location(reader[FieldNames.Id].ToString());
            item.Name = reader[FieldNames.Name].ToString();

            return item;
        }
    }
}
