/*
 * Flat replication record for one segment of a barcode mask, linked to it by MaskId, with Number,
 * Length, SegmentType, Decimals and Char.
 */
namespace MelriVik.Omni.Domain.DataModel.Base.Replication
{
    public class ReplBarcodeMaskSegment
    {
        public int Id { get; set; }
        public bool IsDeleted { get; set; }
        public int MaskId { get; set; }
        public int Number { get; set; }
        public int Length { get; set; }
        public int SegmentType { get; set; }
        public int Decimals { get; set; }
        public string Char { get; set; }
    }
}
