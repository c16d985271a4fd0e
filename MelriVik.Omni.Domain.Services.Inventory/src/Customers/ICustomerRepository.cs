/*
 * Declares a contract for reading customers, either the full list or only those that match a
 * string query.
 */
using MelriVik.Omni.Domain.DataModel.Inventory.Customers;
using System.Collections.Generic;

namespace MelriVik.Omni.Domain.Services.Inventory.Customers
{
    public interface ICustomerRepository
    {
        List<Customer> CustomersGetAll();
        List<Customer> CustomersGetByCriteria(string query);
    }
}
