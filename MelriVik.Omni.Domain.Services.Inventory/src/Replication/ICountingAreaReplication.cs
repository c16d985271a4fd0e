/*
 * Declares a contract to replicate counting areas, given app, store and terminal ids and a
 * batchSize.
 */
namespace MelriVik.Omni.Domain.Services.Inventory.Replication
{
    public interface ICountingAreaReplication
    {
        void Replicate(string appId, string storeId, string terminalId, int batchSize);
    }
}
