/*
 * Reads customers from CUSTOMERTABLE, opening a new Connection for each call. It returns either
 * the first 100 by name or the first 100 whose search text matches a substring. Both public
 * methods go through Read, which builds each Customer with a CustomerFactory. Each method wraps
 * any failure, including a null query, in an InventoryException with its own error code.
 */
using System;
using System.Collections.Generic;
using MelriVik.Omni.Domain.DataModel.Inventory;
using MelriVik.Omni.Domain.DataModel.Inventory.Customers;
using MelriVik.Omni.Domain.Services.Inventory.Customers;
using MelriVik.Omni.Infrastructure.Data.SQLite.DB;
using Microsoft.Data.Sqlite;

namespace MelriVik.Omni.Infrastructure.Data.SQLite.Inventory.Customers
{
    /// <summary>
    /// Reads the replicated customers from CUSTOMERTABLE, at most 100 by name.
    /// </summary>
    public class CustomerRepository : ICustomerRepository
    {
        public List<Customer> CustomersGetAll()
        {
            try
            {
                return Read("select * from CUSTOMERTABLE order by NAME asc limit 100", null);
            }
            catch (Exception ex)
            {
                throw new InventoryException(InventoryErrorCode.SqLite_CustomersGetAllError, ex);
            }
        }

        /// <summary>
        /// Customers whose search text contains the trimmed query.
        /// </summary>
        public List<Customer> CustomersGetByCriteria(string query)
        {
            try
            {
                // The query is trimmed and wrapped in % so LIKE matches it anywhere: " smith "
                // becomes "%smith%". A null query throws on Trim and is reported as
                // SqLite_CustomersGetByCriteriaError.
                return Read("select * from CUSTOMERTABLE where SEARCHTEXT like @SEARCHTEXT order by NAME asc limit 100", "%" + query.Trim() + "%");
            }
            catch (Exception ex)
            {
                throw new InventoryException(InventoryErrorCode.SqLite_CustomersGetByCriteriaError, ex);
            }
        }

        private List<Customer> Read(string sql, string searchText)
        {
            var factory = new CustomerFactory();
            var customers = new List<Customer>();
            using (var connection = new Connection())
            using (SqliteCommand command = connection.CreateCommand(sql))
            {
                // A null searchText means the SQL has no @SEARCHTEXT placeholder, so no parameter
                // is bound.
                if (searchText != null)
                    command.Parameters.Add(new SqliteParameter("@SEARCHTEXT", SqliteType.Text) { Value = searchText });
                using (SqliteDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                        customers.Add(factory.BuildEntity(reader));
                }
            }
            return customers;
        }
    }
}
