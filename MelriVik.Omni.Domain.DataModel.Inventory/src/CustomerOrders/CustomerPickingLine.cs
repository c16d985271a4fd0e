/*
 * A customer picking line whose Status is derived from entered and ordered quantities, plus a
 * plain pairing of box number and quantity.
 */
namespace MelriVik.Omni.Domain.DataModel.Inventory.CustomerOrders
{
    public class CustomerPickingLine
    {
        public Items.InventoryItem Item { get; set; }
        public decimal EnteredQty { get; set; }
        public decimal Qty { get; set; }
        public string CustomerComment { get; set; }
        public string ShelfLocation { get; set; }

        public string ExtraField1 { get; set; }
        public string ExtraField2 { get; set; }
        public string ExtraField3 { get; set; }

        /// <summary>
        /// Equality is tested first, so 0 of 0 is Finished. Only an exact match finishes, so 6
        /// entered of 5 is NotFinished.
        /// </summary>
        public PickingStatus Status
        {
            get
            {
                if (EnteredQty == Qty)
                    return PickingStatus.Finished;

                if (EnteredQty > 0)
                    return PickingStatus.NotFinished;

                return PickingStatus.NotStarted;
            }
        }
    }

    public class CustomerPickingBoxLine
    {
        public string BoxNo { get; set; }
        public decimal Qty { get; set; }
    }
}
