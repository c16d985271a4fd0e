using MelriVik.Omni.Domain.DataModel.Base.Retail;

namespace MelriVik.Omni.Domain.Services.Inventory.Barcode
{
    /// <summary>
    /// What BarcodeParser read from a scanned code. Without a matching mask, Mask is null and
    /// ItemBarcode is the scanned code itself. Price and Quantity are the raw digits, to be scaled
    /// by their decimals.
    /// </summary>
    public class BarcodeParseResult
    {
        public BarcodeMask Mask { get; set; }
        public string ItemBarcode { get; set; }
        public decimal Price { get; set; }
        public int PriceDecimals { get; set; }
        public decimal Quantity { get; set; }
        public int QuantityDecimals { get; set; }
    }
}
