/*
 * One segment of a barcode mask, with its character, length and decimal count; the two-argument
 * constructor leaves Decimals at zero.
 */
namespace MelriVik.Omni.Domain.DataModel.Base.Retail
{
    public class Segment
    {
        public string Char { get; set; }
        public int Length { get; set; }
        public int Decimals { get; set; }

        public Segment()
        {
        }

        public Segment(string character, int length)
        {
            Char = character;
            Length = length;
        }
    }
}
