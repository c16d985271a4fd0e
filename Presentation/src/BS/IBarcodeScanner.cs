namespace Infrastructure.BS
{
    /// <summary>
    /// The device's hardware barcode scanner, as AppData holds it.
    /// </summary>
    public interface IBarcodeScanner
    {
    }
}
