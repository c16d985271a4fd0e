/*
 * Reads an item variant's order quantity from the injected repository, either directly or on a
 * thread-pool task.
 */
using System.Threading.Tasks;
using MelriVik.Omni.Domain.DataModel.Inventory.Orders;

namespace MelriVik.Omni.Domain.Services.Inventory.Orders
{
    public class OrderService
    {
        private IOrderRepository orderRepository;

        public OrderService(IOrderRepository orderRepository)
        {
            this.orderRepository = orderRepository;
        }

        public OrderQuantity GetItemOrderQuantity(string itemId, string variantId)
        {
            return orderRepository.Get(itemId, variantId);
        }

        public async Task<OrderQuantity> GetItemOrderQuantityAsync(string itemId, string variantId)
        {
            // Any exception thrown by the repository is rethrown when this task is awaited.
            return await Task.Run(() => GetItemOrderQuantity(itemId, variantId));
        }
    }
}
