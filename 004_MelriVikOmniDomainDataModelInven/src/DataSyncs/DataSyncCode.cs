namespace MelriVik.Omni.Domain.DataModel.Inventory.DataSyncs
{
    /// <summary>
    /// The first seventeen members number from 0 to 16. The later members are fixed at 31 to 35,
    /// and Unknown at 50.
    /// </summary>
    public enum DataSyncCode
    {
        Item,
        Vendor,
        Customer,
        Barcode,
        UOM,
        Variant,
        ExtendedVariant,
        CountingArea,
        MenuHeader,
        MenuLine,
        Mask,
        Location,
        Staff,
        Terminal,
        Store,
        Price,
        ItemTrackingCode,
        BarcodeMask = 31,
        BarcodeMaskSegment = 32,
        Code128Setup = 33,
        OrderQuantity = 34,
        Gs1BarcodeSetup = 35,
        Unknown = 50
    }
}
