/*
 * A replicated counting area record with four strings: mask id, area, name and count-by. It has no
 * logic.
 */
namespace MelriVik.Omni.Domain.DataModel.Inventory.Replication
{
    public class ReplInvCountingArea
    {
        public string MaskId { get; set; }
        public string Area { get; set; }
        public string Name { get; set; }
        public string CountBy { get; set; }
    }
}
