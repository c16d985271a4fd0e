/*
 * A batch of item tracking codes plus LastKey and RecordsRemaining; the constructor creates Codes
 * as an empty list.
 */
using System.Collections.Generic;

namespace MelriVik.Omni.Domain.DataModel.Base.Replication
{
    public class ReplItemTrackingCodeResponse
    {
        public string LastKey { get; set; }
        public int RecordsRemaining { get; set; }
        public List<ReplItemTrackingCode> Codes { get; set; }

        public ReplItemTrackingCodeResponse()
        {
            Codes = new List<ReplItemTrackingCode>();
        }
    }
}
