/*
 * A serializable item number, variant number and quantity triple with no constructor logic, so
 * both strings start null and Quantity at zero.
 */
using System.Runtime.Serialization;

namespace MelriVik.Omni.Domain.DataModel.Inventory.Masks
{
    [DataContract(Namespace = "http://omni.example/OmniService/Inv/2017")]
    public class StoreInvLine
    {
        [DataMember]
        public  string ItemNo { get; set; }
        [DataMember]
        public string VariantNo { get; set; }
        [DataMember]
        public decimal Quantity { get; set; }
    }
}
