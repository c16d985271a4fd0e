using System.Runtime.Serialization;
using MelriVik.Omni.Domain.DataModel.Base.Base;
using MelriVik.Omni.Domain.DataModel.Inventory.Items.SpecialCase;

namespace MelriVik.Omni.Domain.DataModel.Inventory.Items
{
    /// <summary>
    /// Deserialization does not run constructors, so the defaults below hold only for vendors
    /// created in code.
    /// </summary>
    [DataContract(Namespace = "http://retailservice.example/OmniService/Inv/2017")]
    [KnownType(typeof(UnknownVendor))]
    public class Vendor : Entity
    {
        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public VendorItem VendorItem { get; set; }

        /// <summary>
        /// Leaves Name null, so ToString can return null for instances built this way.
        /// </summary>
        public Vendor()
        {

        }

        public Vendor(string vendorId)
            : base(vendorId)
        {
            Name = string.Empty;
            VendorItem = null;
        }

        /// <summary>
        /// Returns the name alone so the vendor can be shown directly in lists.
        /// </summary>
        public override string ToString()
        {
            return Name;
        }
    }
}
