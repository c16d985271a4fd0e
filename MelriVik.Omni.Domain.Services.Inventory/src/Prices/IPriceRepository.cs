/*
 * Declares a contract returning a decimal item price for a store, item, variant and unit of
 * measure.
 */
namespace MelriVik.Omni.Domain.Services.Inventory.Prices
{
    public interface IPriceRepository
    {
        decimal GetItemPrice(string storeId, string itemId, string variantId, string uomId);
    }
}
