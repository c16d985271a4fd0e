/*
 * Data access contract behind CustomerOrderService for pick headers and lines, line updates,
 * unlocking by terminal and pickup labels; the service forwards each call and adds item data only
 * to pick lines.
 */
using System.Collections.Generic;
using MelriVik.Omni.Domain.DataModel.Inventory.CustomerOrders;

namespace MelriVik.Omni.Domain.Services.Inventory.CustomerOrders
{
    public interface ICustomerOrderRepository
    {
        List<CustomerOrderPickHeader> CustomerOrderPickHeadersGet(COPickingHeadRequest request);
        List<CustomerOrderPickLine> CustomerOrderPickLinesGet(List<COPickingLineRequest> request);
        bool CustomerOrderPickLinesUpdate(List<COPickingLineUpdateRequest> request);
        void CustomerOrderUnlockLines(string terminalNo);
        List<COPickingLabel> CustomerOrderSetPickupLabel(COPickingLabel request);
    }
}
