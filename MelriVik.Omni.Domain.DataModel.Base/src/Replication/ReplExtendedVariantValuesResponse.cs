/*
 * A batch of extended variant values plus LastKey and RecordsRemaining; the constructor creates
 * the ExtendedVariantValue list empty, so it is not null on a new instance.
 */
using System.Collections.Generic;

namespace MelriVik.Omni.Domain.DataModel.Base.Replication
{
    public class ReplExtendedVariantValuesResponse
    {
        public string LastKey { get; set; }
        public int RecordsRemaining { get; set; }
        public List<ReplExtendedVariantValue> ExtendedVariantValue { get; set; }

        public ReplExtendedVariantValuesResponse()
        {
            ExtendedVariantValue = new List<ReplExtendedVariantValue>();
        }
    }
}
