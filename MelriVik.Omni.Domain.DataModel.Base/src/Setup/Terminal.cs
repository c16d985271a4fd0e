/*
 * Terminal entity holding its license, inventory and ASN settings, its feature flags, and links to
 * a store and a staff member.
 */
using MelriVik.Omni.Domain.DataModel.Base.Base;

namespace MelriVik.Omni.Domain.DataModel.Base.Setup
{
    public class Terminal : Entity
    {
        public string Description { get; set; }
        public string LicenseKey { get; set; }
        public bool StoreInventory { get; set; }
        public AsnQuantityMethod AsnQuantityMethod { get; set; }
        public decimal AsnQuickScanQty { get; set; }
        public ItemFilterMethod ItemFilterMethod { get; set; }
        public FeatureFlags Features { get; set; }
        public Store Store { get; set; }
        public Staff Staff { get; set; }

        /// <summary>
        /// Both constructors create Features; Store and Staff start null either way.
        /// </summary>
        public Terminal()
        {
            Features = new FeatureFlags();
        }

        /// <summary>
        /// Unlike the parameterless constructor, this one also sets Description and LicenseKey to
        /// empty strings.
        /// </summary>
        public Terminal(string id) : base(id)
        {
            Description = string.Empty;
            LicenseKey = string.Empty;
            Features = new FeatureFlags();
        }
    }
}
