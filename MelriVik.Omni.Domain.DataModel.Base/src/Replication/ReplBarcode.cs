/*
 * Flat replication record for a barcode that ties it to an item, a variant and a unit of measure,
 * with a deletion flag.
 */
namespace MelriVik.Omni.Domain.DataModel.Base.Replication
{
    public class ReplBarcode
    {
        public string Id { get; set; }
        public string Description { get; set; }
        public bool IsDeleted { get; set; }
        public string ItemId { get; set; }
        public string VariantId { get; set; }
        public string UnitOfMeasure { get; set; }
    }
}
