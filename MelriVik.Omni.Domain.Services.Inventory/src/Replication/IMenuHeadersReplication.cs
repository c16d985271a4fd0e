/*
 * Declares a contract to replicate menu headers, given app, store and terminal ids and a
 * batchSize.
 */
namespace MelriVik.Omni.Domain.Services.Inventory.Replication
{
    public interface IMenuHeadersReplication
    {
        void Replicate(string appId, string storeId, string terminalId, int batchSize);
    }
}
