/*
 * Replicated menus with a LastKey string and a RecordsRemaining count; the constructor starts
 * Menus as an empty list, not null.
 */
using System.Collections.Generic;

namespace MelriVik.Omni.Domain.DataModel.Inventory.Replication
{
    public class ReplInvMenuResponse
    {
        public string LastKey { get; set; }
        public int RecordsRemaining { get; set; }
        public List<ReplInvMenu> Menus { get; set; }

        public ReplInvMenuResponse()
        {
            Menus = new List<ReplInvMenu>();
        }
    }
}
