/*
 * Declares a contract returning an OrderQuantity for a pair of item and variant ids.
 */
using MelriVik.Omni.Domain.DataModel.Inventory.Orders;

namespace MelriVik.Omni.Domain.Services.Inventory.Orders
{
    public interface IOrderRepository
    {
        OrderQuantity Get(string itemId, string variantId);
    }
}
