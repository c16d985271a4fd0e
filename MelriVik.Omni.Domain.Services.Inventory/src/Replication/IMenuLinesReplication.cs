/*
 * Declares a contract to replicate menu lines, given app, store and terminal ids and a batchSize.
 */
namespace MelriVik.Omni.Domain.Services.Inventory.Replication
{
    public interface IMenuLinesReplication
    {
        void Replicate(string appId, string storeId, string terminalId, int batchSize);
    }
}
