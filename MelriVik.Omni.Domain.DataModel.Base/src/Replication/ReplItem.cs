/*
 * Replication record for an item: its description, product group, vendor references, item tracking
 * code, three units of measure and a deletion flag.
 */
namespace MelriVik.Omni.Domain.DataModel.Base.Replication
{
    public class ReplItem
    {
        public string Id { get; set; }
        public string Description { get; set; }
        public bool IsDeleted { get; set; }
        /// <summary>
        /// Blocked, ScaleItem and the three Block fields are typed int rather than bool, so each
        /// holds a number rather than true or false.
        /// </summary>
        public int Blocked { get; set; }
        public string ProductGroupId { get; set; }
        public string BaseUnitOfMeasure { get; set; }
        public string PurchUnitOfMeasure { get; set; }
        public string SalseUnitOfMeasure { get; set; }
        public string VendorId { get; set; }
        public string VendorItemId { get; set; }
        public int ScaleItem { get; set; }
        public int BlockPositiveAdjustment { get; set; }
        public int BlockNegativeAdjustment { get; set; }
        public int BlockPurchaseReturn { get; set; }
        public string ItemTrackingCode { get; set; }
    }
}
