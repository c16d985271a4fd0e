/*
 * Declares a contract to replicate item units of measure, given app, store and terminal ids and a
 * batchSize.
 */
namespace MelriVik.Omni.Domain.Services.Inventory.Replication
{
    public interface IItemUnitOfMeasureReplication
    {
        void Replicate(string appId, string storeId, string terminalId, int batchSize);
    }
}
