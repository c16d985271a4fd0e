/*
 * Searches customers through a CustomerService built once over a new CustomerRepository. A failed
 * search shows the inherited error alert and returns null rather than throwing.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Android.Content;
using MelriVik.Omni.Domain.DataModel.Inventory.Customers;
using MelriVik.Omni.Domain.Services.Inventory.Customers;
using MelriVik.Omni.Infrastructure.Data.SQLite.Inventory.Customers;

namespace Presentation.Models
{
    public class CustomerModel : BaseModel
    {
        private readonly CustomerService customerService;

        public CustomerModel(Context context) : base(context)
        {
            customerService = new CustomerService(new CustomerRepository());
        }

        public async Task<List<Customer>> CustomerSearch(string searchString)
        {
            List<Customer> customers = null;
            try
            {
                // The search text is passed through unchanged; how it is matched is up to the
                // service.
                customers = await customerService.CustomerGetListAsync(searchString);
            }
            catch (Exception exc)
            {
                await HandleUIExceptionAsync(exc);
            }

            return customers;
        }
    }
}
