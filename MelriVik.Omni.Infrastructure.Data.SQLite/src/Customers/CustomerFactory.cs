/*
 * Builds a Customer from the current IDataReader row: its identifier comes from the CUSTOMERID
 * column and its Name from NAME, both turned into text with ToString.
 */
using System.Data;
using MelriVik.Omni.Domain.DataModel.Inventory.Customers;

namespace MelriVik.Omni.Infrastructure.Data.SQLite.Inventory.Customers
{
    class CustomerFactory
    {
        internal static class FieldNames
        {
            public const string Id = "CUSTOMERID";
            public const string Name = "NAME";           
        }

        public Customer BuildEntity(IDataReader reader)
        {
            var item = new Customer(reader[FieldNames.Id].ToString());
            item.Name = reader[FieldNames.Name].ToString();

            return item;
        }
    }
}
