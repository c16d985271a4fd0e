/*
 * Looks up customers through an injected repository, returning every customer when the search text
 * is null or empty and a criteria match otherwise, through an async method that wraps the
 * synchronous lookup.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using MelriVik.Omni.Domain.DataModel.Inventory.Customers;

namespace MelriVik.Omni.Domain.Services.Inventory.Customers
{
    public class CustomerService
    {
        private ICustomerRepository repository;

        public CustomerService(ICustomerRepository repository)
        {
            this.repository = repository;
        }
    
        private List<Customer> CustomerGetList(string searchString)
        {
            if (string.IsNullOrEmpty(searchString))
                return repository.CustomersGetAll();
            return repository.CustomersGetByCriteria(searchString);
        }

        public async Task<List<Customer>> CustomerGetListAsync(string searchString)
        {
            // Task.Run moves the blocking repository call onto a thread-pool thread, and any
            // exception it throws surfaces at this await.
            return await Task.Run(() => CustomerGetList(searchString));
        }
    }
}
