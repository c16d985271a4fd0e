/*
 * Records where a lookup result was found; Unknown is the default.
 */
namespace MelriVik.Omni.Domain.DataModel.Inventory.Barcode
{
    public enum BarcodeLookupSource
    {
        Unknown,
        Barcode,
        Item
    }
}
