/*
 * A batch of item variant registrations plus LastKey and RecordsRemaining; the constructor creates
 * ItemVariantRegistrations as an empty list, so it starts non-null.
 */
using System.Collections.Generic;

namespace MelriVik.Omni.Domain.DataModel.Base.Replication
{
    public class ReplItemVariantRegistrationResponse
    {
        public string LastKey { get; set; }
        public int RecordsRemaining { get; set; }
        public List<ReplItemVariantRegistration> ItemVariantRegistrations { get; set; }

        public ReplItemVariantRegistrationResponse()
        {
            ItemVariantRegistrations = new List<ReplItemVariantRegistration>();
        }
    }
}
