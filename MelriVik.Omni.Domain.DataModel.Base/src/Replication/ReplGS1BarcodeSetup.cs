/*
 * Replication record for one GS1 barcode setup row: a text Identifier, plus integer codes and
 * sizes for its section, identifier length, mapping, preferred sequence and decimals.
 */
namespace MelriVik.Omni.Domain.DataModel.Base.Replication
{
    public class ReplGS1BarcodeSetup
    {
        public int Id { get; set; }
        public int Type { get; set; }
        public string Identifier { get; set; }
        public int SectionType { get; set; }
        public int SectionSize { get; set; }
        public int IdentifierSize { get; set; }
        public int SectionMapping { get; set; }
        public int MappingStartingChar { get; set; }
        public int PreferredSequence { get; set; }
        public int Decimals { get; set; }
    }
}
