/*
 * A replicated item number, variant number, decimal quantity and IsDeleted flag, with no logic.
 */
namespace MelriVik.Omni.Domain.DataModel.Inventory.Replication
{
    public class ReplInvOrderQty
    {
        public string ItemNo { get; set; }
        public string VariantNo { get; set; }
        public decimal Quantity { get; set; }
        public bool IsDeleted { get; set; }
    }
}
