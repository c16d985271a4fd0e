/*
 * Results of a barcode lookup: the base holds the found InventoryItem and where it came from.
 * BarcodeMaskLookupResult adds a quantity and a price. Gs1BarcodeResult adds GS1 fields and can be
 * built from a plain result, carrying over its Item and Source.
 */
using System;
using MelriVik.Omni.Domain.DataModel.Base.Base;
using MelriVik.Omni.Domain.DataModel.Inventory.Items;

namespace MelriVik.Omni.Domain.DataModel.Inventory.Barcode
{
    public class BarcodeLookupResult : Entity
    {
        public InventoryItem Item { get; set; }
        public BarcodeLookupSource Source { get; set; }

        /// <summary>
        /// Leaves Item null and Source at Unknown, the enum's default value.
        /// </summary>
        public BarcodeLookupResult()
        {

        }

        /// <summary>
        /// Source is not set here, so it stays Unknown.
        /// </summary>
        public BarcodeLookupResult(InventoryItem item)
        {
            Item = item;
        }
    }

    public class BarcodeMaskLookupResult : BarcodeLookupResult
    {
        public decimal Qty { get; set; }
        public decimal Price { get; set; }
    }

    public class Gs1BarcodeResult : BarcodeLookupResult
    {
        public string Barcode { get; set; }
        public string GlobalTradeItemNumber { get; set; }
        public string LotNumber { get; set; }
        /// <summary>
        /// These dates are nullable, and both constructors leave them null.
        /// </summary>
        public DateTime? ExpirationDate { get; set; }
        public DateTime? BestBeforeDate { get; set; }
        public string SerialNumber { get; set; }
        public decimal WeightKg { get; set; }
        public decimal WeightLbs { get; set; }

        public Gs1BarcodeResult()
        {
            Barcode = string.Empty;
            GlobalTradeItemNumber = string.Empty;
            LotNumber = string.Empty;
            SerialNumber = string.Empty;
        }

        /// <summary>
        /// Copies only Item and Source from result, which must not be null; the GS1 strings start
        /// empty, the dates null and the weights zero.
        /// </summary>
        public Gs1BarcodeResult(BarcodeLookupResult result)
        {
            Item = result.Item;
            Source = result.Source;
            Barcode = string.Empty;
            GlobalTradeItemNumber = string.Empty;
            LotNumber = string.Empty;
            SerialNumber = string.Empty;
        }
    }
}
