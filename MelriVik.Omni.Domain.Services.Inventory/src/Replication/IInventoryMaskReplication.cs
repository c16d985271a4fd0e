/*
 * Declares a contract to replicate inventory masks, given app, store and terminal ids and a
 * batchSize.
 */
namespace MelriVik.Omni.Domain.Services.Inventory.Replication
{
    public interface IInventoryMaskReplication
    {
        void Replicate(string appId, string storeId, string terminalId, int batchSize);
    }
}
