/*
 * A batch of barcode masks plus LastKey and RecordsRemaining; the constructor starts the list
 * empty rather than null.
 */
using System.Collections.Generic;

namespace MelriVik.Omni.Domain.DataModel.Base.Replication
{
    public class ReplBarcodeMaskResponse
    {
        public string LastKey { get; set; }
        public int RecordsRemaining { get; set; }
        public List<ReplBarcodeMask> BarcodeMasks { get; set; }

        public ReplBarcodeMaskResponse()
        {
            BarcodeMasks = new List<ReplBarcodeMask>();
        }
    }
}
