/*
 * Mutable holder pairing an InventoryItem with a decimal quantity and price; nothing is validated
 * or computed.
 */
using MelriVik.Omni.Domain.DataModel.Inventory.Items;

namespace MelriVik.Omni.Domain.DataModel.Inventory.Barcodes
{
    public class BarcodeLookupResult
    {
        public InventoryItem Item { get; set; }

        public decimal Qty { get; set; }

        public decimal Price { get; set; }
    }
}
