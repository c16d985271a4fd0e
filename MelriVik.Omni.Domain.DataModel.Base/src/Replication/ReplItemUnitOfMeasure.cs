/*
 * Replication record for one unit of measure of an item, with its decimal quantity per unit and
 * two descriptions.
 */
namespace MelriVik.Omni.Domain.DataModel.Base.Replication
{
    public class ReplItemUnitOfMeasure
    {
        public string ItemId { get; set; }
        public string Code { get; set; }
        public decimal QtyPerUnitOfMeasure { get; set; }
        public string Description { get; set; }
        public string ShortDescription { get; set; }
        public bool IsDeleted { get; set; }
    }
}
