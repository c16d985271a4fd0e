/*
 * Delegate type for a handler given a scanned code and its symbology.
 */
namespace Infrastructure.BS
{
    public delegate void BarcodeScannedEventHandler(string code, BarcodeType type);
}
