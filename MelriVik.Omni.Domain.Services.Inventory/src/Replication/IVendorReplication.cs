/*
 * Declares a contract to replicate vendors, given app, store and terminal ids and a batchSize.
 */
namespace MelriVik.Omni.Domain.Services.Inventory.Replication
{
    public interface IVendorReplication
    {
        void Replicate(string appId, string storeId, string terminalId, int batchSize);
    }
}
