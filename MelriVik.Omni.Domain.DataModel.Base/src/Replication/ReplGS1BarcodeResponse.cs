/*
 * A batch of GS1 barcode setups plus LastKey and RecordsRemaining; the constructor creates Setups
 * empty rather than leaving it null.
 */
using System.Collections.Generic;

namespace MelriVik.Omni.Domain.DataModel.Base.Replication
{
    public class ReplGS1BarcodeResponse
    {
        public string LastKey { get; set; }
        public int RecordsRemaining { get; set; }
        public List<ReplGS1BarcodeSetup> Setups { get; set; }

        public ReplGS1BarcodeResponse()
        {
            Setups = new List<ReplGS1BarcodeSetup>();
        }
    }
}
