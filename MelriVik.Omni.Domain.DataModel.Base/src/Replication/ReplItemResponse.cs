/*
 * A batch of items plus LastKey and RecordsRemaining; Items starts as an empty list, not null.
 */
using System.Collections.Generic;

namespace MelriVik.Omni.Domain.DataModel.Base.Replication
{
    public class ReplItemResponse
    {
        public string LastKey { get; set; }
        public int RecordsRemaining { get; set; }
        public List<ReplItem> Items { get; set; }

        public ReplItemResponse()
        {
            Items = new List<ReplItem>();
        }
    }
}
