/*
 * Store list that the constructor creates empty; unlike the other responses it has no LastKey or
 * RecordsRemaining.
 */
using System.Collections.Generic;

namespace MelriVik.Omni.Domain.DataModel.Base.Replication
{
    public class ReplStoreResponse
    {
        public List<ReplStore> Stores { get; set; }

        public ReplStoreResponse()
        {
            Stores = new List<ReplStore>();
        }
    }
}
