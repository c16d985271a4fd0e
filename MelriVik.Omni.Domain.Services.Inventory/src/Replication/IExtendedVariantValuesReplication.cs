/*
 * Declares a contract to replicate extended variant values, given app, store and terminal ids and
 * a batchSize.
 */
namespace MelriVik.Omni.Domain.Services.Inventory.Replication
{
    public interface IExtendedVariantValuesReplication
    {
        void Replicate(string appId, string storeId, string terminalId, int batchSize);
    }
}
