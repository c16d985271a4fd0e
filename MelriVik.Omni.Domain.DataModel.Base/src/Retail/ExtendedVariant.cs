/*
 * Extended variant value for an item; unlike the replication record, Dimension here is an integer
 * rather than text.
 */
namespace MelriVik.Omni.Domain.DataModel.Base.Retail
{
    public class ExtendedVariant
    {
        public string ItemId { get; set; }
        public string FrameworkCode { get; set; }
        public int Dimension { get; set; }
        public string Code { get; set; }
        public string Value { get; set; }
        public int LogicalOrder { get; set; }
    }
}
