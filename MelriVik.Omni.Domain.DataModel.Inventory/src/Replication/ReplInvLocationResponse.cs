/*
 * Wraps a list of replicated locations; the constructor starts it empty, so callers can add to it
 * without a null check.
 */
using System.Collections.Generic;

namespace MelriVik.Omni.Domain.DataModel.Inventory.Replication
{
    public class ReplInvLocationResponse
    {
        public List<ReplInvLocation> Locations { get; set; }

        public ReplInvLocationResponse()
        {
            Locations = new List<ReplInvLocation>();
        }
    }
}
