/*
 * Declares a contract to replicate customers, given app, store and terminal ids and a batchSize.
 */
namespace MelriVik.Omni.Domain.Services.Inventory.Replication
{
    public interface ICustomerReplication
    {
        void Replicate(string appId, string storeId, string terminalId, int batchSize);
    }
}
