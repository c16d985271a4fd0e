/*
 * Declares a contract to replicate terminals, given app, store, terminal and mobile device ids and
 * a batchSize; unlike the other replication contracts, it returns a Terminal.
 */
using MelriVik.Omni.Domain.DataModel.Base.Setup;

namespace MelriVik.Omni.Domain.Services.Inventory.Replication
{
    public interface ITerminalReplication
    {
        Terminal Replicate(string appId, string storeId, string terminalId, int batchSize, string mobileDeviceId);
    }
}
