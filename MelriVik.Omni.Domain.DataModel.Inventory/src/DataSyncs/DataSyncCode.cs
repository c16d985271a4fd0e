/*
 * Data sync codes. Items to ItemTrackingCode take 0 to 16 implicitly; the next five are pinned to
 * 31–35.
 */
namespace MelriVik.Omni.Domain.DataModel.Inventory.DataSyncs
{
    public enum DataSyncCode
    {
        Items,
        Vendor,
        Customer,
        Barcode,
        UnitOfMeasures,
        ItemVariants,
        ExtendedVariantValues,
        CountingArea,
        Menus,
        MenuLine,
        InventoryMask,
        InventoryLocations,
        Staff,
        PosTerminals,
        RetailGroup,
        PriceRetail,
        ItemTrackingCode,
        InvBarcodeMask = 31,
        InvBarcodeMaskSegment = 32,
        Code128Setup = 33,
        OrderQuantity = 34,
        Gs1BarcodeMask = 35,
        /// <summary>
        /// Unknown is 50, so CalculatingStats, Master, Oops and Rebuild take 51 to 54.
        /// </summary>
        Unknown = 50,
        CalculatingStats,
        Master,
        Oops,
        Rebuild
    }
}
