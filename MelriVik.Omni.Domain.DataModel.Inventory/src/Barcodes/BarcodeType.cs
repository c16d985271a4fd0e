/*
 * Barcode types; Barcode is the default value 0.
 */
namespace MelriVik.Omni.Domain.DataModel.Inventory.Barcodes
{
    public enum BarcodeType
    {
        Barcode,
        Code128
    }
}
