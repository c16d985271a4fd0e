/*
 * Declares a contract to replicate staff, given app, store, terminal and mobile device ids and a
 * batchSize.
 */
namespace MelriVik.Omni.Domain.Services.Inventory.Replication
{
    public interface IStaffReplication
    {
        void Replicate(string appId, string storeId, string terminalId, int batchSize, string mobileDeviceId);
    }
}
