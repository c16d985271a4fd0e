/*
 * Replicated order quantities under Items, with a LastKey string and a RecordsRemaining count; the
 * constructor starts Items as an empty list.
 */
using System.Collections.Generic;

namespace MelriVik.Omni.Domain.DataModel.Inventory.Replication
{
    public class ReplInvOrderQtyResponse
    {
        public string LastKey { get; set; }
        public int RecordsRemaining { get; set; }
        public List<ReplInvOrderQty> Items { get; set; }

        public ReplInvOrderQtyResponse()
        {
            Items = new List<ReplInvOrderQty>();
        }
    }
}
