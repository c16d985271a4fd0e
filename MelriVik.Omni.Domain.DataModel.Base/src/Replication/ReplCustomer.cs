/*
 * Replication record for a customer: account number, name and deletion flag.
 */
namespace MelriVik.Omni.Domain.DataModel.Base.Replication
{
    public class ReplCustomer
    {
        public string AccountNumber { get; set; }
        public string Name { get; set; }
        public bool IsDeleted { get; set; }
    }
}
