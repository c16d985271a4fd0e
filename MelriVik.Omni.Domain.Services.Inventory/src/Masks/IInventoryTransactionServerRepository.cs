/*
 * Declares a contract for server calls around inventory masks. It covers sending a Mask with
 * store, terminal and staff ids and getting a bool back, fetching a worksheet's item template, and
 * reading store inventory lines for a worksheet number and area.
 */
using MelriVik.Omni.Domain.DataModel.Inventory.Items;
using MelriVik.Omni.Domain.DataModel.Inventory.Masks;
using System.Collections.Generic;

namespace MelriVik.Omni.Domain.Services.Inventory.Masks
{
    public interface IInventoryTransactionServerRepository
    {
        bool TransactionSend(Mask mask, string storeId, string terminalId, string staffId);
        List<InventoryItem> WorksheetItemGetTemplate(string storeId, string terminalId, string maskId, int maskType);
        List<StoreInvLine> StoreInventoryGetLines(int workSheetNo, string areaCode, bool addCycleCountItems);
    }
}
