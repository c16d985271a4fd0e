/*
 * A replicated setup record with a string id and descriptions plus integer data type, length and
 * decimal point, and no logic.
 */
namespace MelriVik.Omni.Domain.DataModel.Inventory.Replication
{
    public class ReplCode128Setup
    {
        public string Id { get; set; }
        public string Description { get; set; }
        public string DataDescription { get; set; }
        public int DataType { get; set; }
        public int Length { get; set; }
        public int DecimalPoint { get; set; }
    }
}
