/*
 * Flat replication record for a barcode mask: an integer id and type codes, a prefix, a number
 * series and a deletion flag.
 */
namespace MelriVik.Omni.Domain.DataModel.Base.Replication
{
    public class ReplBarcodeMask
    {
        public int Id { get; set; }
        public string Description { get; set; }
        public bool IsDeleted { get; set; }
        public int MaskType { get; set; }
        public string Prefix { get; set; }
        public int Symbology { get; set; }
        public string NumberSeries { get; set; }
    }
}
