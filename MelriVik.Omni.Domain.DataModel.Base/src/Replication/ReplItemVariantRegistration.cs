/*
 * Replication record that registers one variant of an item under a framework code. It holds up to
 * six dimension values as text, plus a deletion flag.
 */
namespace MelriVik.Omni.Domain.DataModel.Base.Replication
{
    public class ReplItemVariantRegistration
    {
        public string ItemId { get; set; }
        public string VariantId { get; set; }
        public string FrameworkCode { get; set; }
        public bool IsDeleted { get; set; }
        public string VariantDimension1 { get; set; }
        public string VariantDimension2 { get; set; }
        public string VariantDimension3 { get; set; }
        public string VariantDimension4 { get; set; }
        public string VariantDimension5 { get; set; }
        public string VariantDimension6 { get; set; }
    }
}
