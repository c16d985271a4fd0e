/*
 * Replicated masks with a LastKey string and a RecordsRemaining count; the constructor starts
 * Masks as an empty list.
 */
using System.Collections.Generic;

namespace MelriVik.Omni.Domain.DataModel.Inventory.Replication
{
    public class ReplInvMaskResponse
    {
        public string LastKey { get; set; }
        public int RecordsRemaining { get; set; }
        public List<ReplInvMask> Masks { get; set; }

        public ReplInvMaskResponse()
        {
            Masks = new List<ReplInvMask>();
        }
    }
}
