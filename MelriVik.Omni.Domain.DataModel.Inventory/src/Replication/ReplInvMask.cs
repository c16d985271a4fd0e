/*
 * A replicated mask setup: the store, entry type, unit, vendor and document group strings, several
 * boolean options, a quick default quantity, an item search setting, a limit on lines to send and
 * the mask line fields. CountAreas holds the counting areas and starts as an empty list from the
 * constructor. MaskLineFields has no default and stays null until it is set.
 */
using System.Collections.Generic;
using MelriVik.Omni.Domain.DataModel.Inventory.Masks;

namespace MelriVik.Omni.Domain.DataModel.Inventory.Replication
{
    public class ReplInvMask
    {
        public string SeqNumber { get; set; }
        public string Description { get; set; }
        public string StoreId { get; set; }
        public string EntryType { get; set; }
        public string Unit { get; set; }
        public string VendorNo { get; set; }
        public string DocumentGroup { get; set; }
        public bool UseArea { get; set; }
        public string TypeOfEntering { get; set; }
        public string QuantityMethod { get; set; }
        public decimal QuickDefaultQuantity { get; set; }
        public int SearchForItemBy { get; set; }
        public string ProductGroupFilter { get; set; }
        public bool UseBarcodeUOM { get; set; }
        public bool ShowItemDetails { get; set; }
        public bool AllowImageUpload { get; set; }
        public bool ShouldGetTemplate { get; set; }
        public bool AllowAddingLines { get; set; }
        public MaskLineField MaskLineFields { get; set; }
        public int MaxLinesToSend { get; set; }
        public bool CycleCounting { get; set; }
        public List<ReplInvCountingArea> CountAreas { get; set; }

        public ReplInvMask()
        {
            CountAreas = new List<ReplInvCountingArea>();
        }
    }
}
