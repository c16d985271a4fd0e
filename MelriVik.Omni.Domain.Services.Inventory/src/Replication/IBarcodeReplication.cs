/*
 * Declares a contract to replicate barcodes, given app, store and terminal ids and a batchSize.
 */
namespace MelriVik.Omni.Domain.Services.Inventory.Replication
{
    public interface IBarcodeReplication
    {
        void Replicate(string appId, string storeId, string terminalId, int batchSize);
    }
}
