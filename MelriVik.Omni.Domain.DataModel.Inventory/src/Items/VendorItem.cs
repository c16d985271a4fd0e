/*
 * An entity holding only an id, referenced from Vendor. The parameterless constructor calls
 * Entity's parameterless one, while the other passes the id to Entity.
 */
namespace MelriVik.Omni.Domain.DataModel.Inventory.Items
{
    using System.Runtime.Serialization;
    using Base;
    [DataContract(Namespace = "http://melrivik.com/LSOmniService/Inv/2017")]
    public class VendorItem : Base.Base.Entity
    {
        public VendorItem()
        {
        }

        public VendorItem(string vendorItemId) : base(vendorItemId)
        {
        }
    }
}
