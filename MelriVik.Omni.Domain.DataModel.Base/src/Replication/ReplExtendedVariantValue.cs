/*
 * Replication record for one extended variant value of an item; Dimensions is held as text, and
 * LogicalOrder is an integer.
 */
namespace MelriVik.Omni.Domain.DataModel.Base.Replication
{
    public class ReplExtendedVariantValue
    {
        public string ItemId { get; set; }
        public string FrameworkCode { get; set; }
        public string Dimensions { get; set; }
        public string Code { get; set; }
        public string Value { get; set; }
        public int LogicalOrder { get; set; }
    }
}
