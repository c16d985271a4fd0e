/*
 * Pairs an item id and variant id with a decimal quantity, so fractional amounts fit.
 */
namespace MelriVik.Omni.Domain.DataModel.Inventory.Orders
{
    public class OrderQuantity
    {
        public string ItemId { get; set; }
        public string VariantId { get; set; }
        public decimal Quantity { get; set; }
    }
}
