/*
 * Sealed marker subtype of Vendor whose constructor forwards the id, giving an empty Name and a
 * null VendorItem.
 */
namespace MelriVik.Omni.Domain.DataModel.Inventory.Items.SpecialCase
{
    using System.Runtime.Serialization;
    using Base.Base;

    [DataContract(Namespace = "http://melrivik.com/LSOmniService/Inv/2017")]
    public sealed class UnknownVendor : Vendor
    {
        public UnknownVendor(string id) : base(id)
        {
        }
    }
}
