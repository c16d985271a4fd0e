/*
 * A batch of barcode mask segments plus LastKey and RecordsRemaining; the constructor starts the
 * list empty, so a new response does not hold null.
 */
using System.Collections.Generic;

namespace MelriVik.Omni.Domain.DataModel.Base.Replication
{
    public class ReplBarcodeMaskSegmentResponse
    {
        public string LastKey { get; set; }
        public int RecordsRemaining { get; set; }
        public List<ReplBarcodeMaskSegment> BarcodeMaskSegments { get; set; }

        public ReplBarcodeMaskSegmentResponse()
        {
            BarcodeMaskSegments = new List<ReplBarcodeMaskSegment>();
        }
    }
}
