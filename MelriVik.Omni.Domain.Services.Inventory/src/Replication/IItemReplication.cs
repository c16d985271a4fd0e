/*
 * Declares a contract to replicate items, given app, store and terminal ids and a batchSize.
 */
namespace MelriVik.Omni.Domain.Services.Inventory.Replication
{
    public interface IItemReplication
    {
        void Replicate(string appId, string storeId, string terminalId, int batchSize);
    }
}
