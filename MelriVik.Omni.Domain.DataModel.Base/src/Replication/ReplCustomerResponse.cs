/*
 * A batch of customers plus LastKey and RecordsRemaining; the constructor supplies an empty list,
 * not null.
 */
using System.Collections.Generic;

namespace MelriVik.Omni.Domain.DataModel.Base.Replication
{
    public class ReplCustomerResponse
    {
        public string LastKey { get; set; }
        public int RecordsRemaining { get; set; }
        public List<ReplCustomer> Customers { get; set; }

        public ReplCustomerResponse()
        {
            Customers = new List<ReplCustomer>();
        }
    }
}
