/*
 * A batch of vendors plus LastKey and RecordsRemaining; Vendors starts as an empty list rather
 * than null.
 */
using System.Collections.Generic;

namespace MelriVik.Omni.Domain.DataModel.Base.Replication
{
    public class ReplVendorResponse
    {
        public string LastKey { get; set; }
        public int RecordsRemaining { get; set; }
        public List<ReplVendor> Vendors { get; set; }

        public ReplVendorResponse()
        {
            Vendors = new List<ReplVendor>();
        }
    }
}
