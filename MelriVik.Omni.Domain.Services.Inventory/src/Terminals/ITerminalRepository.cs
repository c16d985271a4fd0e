/*
 * Declares a contract for reading setup records: a staff member, store or terminal by id, and the
 * list of all stores.
 */
using MelriVik.Omni.Domain.DataModel.Base.Setup;
using System.Collections.Generic;

namespace MelriVik.Omni.Domain.Services.Inventory.Terminals
{
    public interface ITerminalRepository
    {
        Staff StaffGetById(string staffId);
        Store StoreGetById(string storeId);
        Terminal TerminalGetById(string terminalId);
        List<Store> StoresGetAll();
    }
}
