/*
 * Replication record for an item tracking code: its description, a deletion flag, and boolean
 * switches for expiration dates, SN-specific tracking and lot-specific tracking.
 */
namespace MelriVik.Omni.Domain.DataModel.Base.Replication
{
    public class ReplItemTrackingCode
    {
        public string Code { get; set; }
        public string Description { get; set; }
        public bool IsDeleted { get; set; }
        public bool UseExpirationDates { get; set; }
        public bool ManExpirationDateEntryReqired { get; set; }
        public bool SNSpecificTracking { get; set; }
        public bool LotSpecificTracking { get; set; }
    }
}
