namespace MelriVik.Omni.Domain.DataModel.Inventory.Items
{
    using System.Runtime.Serialization;
    using Base;
    using SpecialCase;
    
    /// <summary>
    /// In Navision Vendor is exposed on Item card and refers to the main vendor
    /// In AX 2012 relation to the vendor table is on InventTable contained in dlvModule
    /// Deserialization does not run constructors, so the defaults below hold only for vendors
    /// created in code.
    /// </summary>
    [DataContract(Namespace = Namespaces.DataContractNamespace)]
    [KnownType(typeof(UnknownVendor))]
    public class Vendor : Base.Base.Entity
    {
        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public VendorItem VendorItem { get; set; }

        /// <summary>
        /// The parameterless constructor is kept for serialization and leaves the id unset.
        /// Leaves Name null, so ToString can return null for instances built this way.
        /// </summary>
        public Vendor()
        {
        }

        public Vendor(string id) : base(id)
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
