/*
 * A batch of staff records plus LastKey and RecordsRemaining; the constructor creates Staff as an
 * empty list.
 */
using System.Collections.Generic;

namespace MelriVik.Omni.Domain.DataModel.Base.Replication
{
    public class ReplStaffResponse
    {
        public string LastKey { get; set; }
        public int RecordsRemaining { get; set; }
        public List<ReplStaff> Staff { get; set; }

        public ReplStaffResponse()
        {
            Staff = new List<ReplStaff>();
        }
    }
}
