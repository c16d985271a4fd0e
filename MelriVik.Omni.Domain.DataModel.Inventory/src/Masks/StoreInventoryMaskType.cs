/*
 * Plain enum without data contract attributes; Transfer is 3 here but 4 in MaskType, so their
 * numbers differ.
 */
namespace MelriVik.Omni.Domain.DataModel.Inventory.Masks
{
    public enum StoreInventoryMaskType
    {
        Purchase,
        PositiveAdjustment,
        NegativeAdjustment,
        Transfer,
        Counting,
        PriceCheck,
        Labels,
        PurchaseReturn,
        StockRequest,
        Prepack
    }
}
