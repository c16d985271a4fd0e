using System.Collections.Generic;
using System.Linq;
using MelriVik.Omni.Domain.DataModel.Base.Retail;

namespace MelriVik.Omni.Domain.Services.Inventory.Barcode
{
    /// <summary>
    /// Reads a scanned code through the barcode masks. A mask matches a code that starts with its
    /// prefix and is as long as the prefix plus its segments; the segments follow the prefix in
    /// order. Segment character I is the item part, P the price and Q the quantity; other segments
    /// are skipped. The item barcode is the prefix followed by the item part.
    /// </summary>
    public static class BarcodeParser
    {
        public static BarcodeParseResult Parse(List<BarcodeMask> masks, string barcode)
        {
            var result = new BarcodeParseResult { ItemBarcode = barcode };
            BarcodeMask mask = masks.FirstOrDefault(m => !string.IsNullOrEmpty(m.Prefix) && barcode.StartsWith(m.Prefix)
                                                         && m.Prefix.Length + m.Segments.Sum(s => s.Length) == barcode.Length);
            if (mask == null)
                return result;

            result.Mask = mask;
            string item = string.Empty;
            int position = mask.Prefix.Length;
            foreach (Segment segment in mask.Segments)
            {
                string value = barcode.Substring(position, segment.Length);
                position += segment.Length;
                if (segment.Char == "I")
                    item += value;
                else if (segment.Char == "P" && decimal.TryParse(value, out decimal price))
                {
                    result.Price = price;
                    result.PriceDecimals = segment.Decimals;
                }
                else if (segment.Char == "Q" && decimal.TryParse(value, out decimal quantity))
                {
                    result.Quantity = quantity;
                    result.QuantityDecimals = segment.Decimals;
                }
            }
            result.ItemBarcode = mask.Prefix + item;
            return result;
        }
    }
}
