/*
 * A replicated location record of four strings: store id, location code, name and type.
 */
namespace MelriVik.Omni.Domain.DataModel.Inventory.Replication
{
    public class ReplInvLocation
    {
        public string StoreId { get; set; }
        public string LocationCode { get; set; }
        public string Name { get; set; }
        public string Type { get; set; }
    }
}
