/*
 * A batch of barcodes plus LastKey and RecordsRemaining; the constructor creates the list empty
 * instead of leaving it null.
 */
using System.Collections.Generic;

namespace MelriVik.Omni.Domain.DataModel.Base.Replication
{
    public class ReplBarcodeResponse
    {
        public string LastKey { get; set; }
        public int RecordsRemaining { get; set; }
        public List<ReplBarcode> Barcodes { get; set; }

        public ReplBarcodeResponse()
        {
            Barcodes = new List<ReplBarcode>();
        }
    }
}
