namespace MelriVik.Omni.Domain.DataModel.Inventory.Items
{
    using System.Runtime.Serialization;
    using Base;
    
    /// <summary>
    /// In Navision Vendor is exposed on Item card and refers to the main vendor
    /// In AX 2012 relation to the vendor table is on InventTable contained in dlvModule
    /// </summary>
    [DataContract(Namespace = Namespaces.DataContractNamespace)]
    public class Vendor : Base.Base.Entity
    {
        /// <summary>
        /// The parameterless constructor is kept for serialization and leaves the id unset.
        /// </summary>
        public Vendor()
        {
        }

        public Vendor(string id) : base(id)
        {
        }
    }
}
