namespace Infrastructure.BS
{
    /// <summary>
    /// The symbology a hardware scan reports.
    /// </summary>
    public enum BarcodeType
    {
        CODE128
    }
}
