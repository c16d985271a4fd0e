/*
 * Declares a contract to replicate item variants, given app, store and terminal ids and a
 * batchSize.
 */
namespace MelriVik.Omni.Domain.Services.Inventory.Replication
{
    public interface IItemVariantReplication
    {
        void Replicate(string appId, string storeId, string terminalId, int batchSize);
    }
}
