/*
 * Data contract enum of the unit a mask works in, serialized by name; BaseUnit is 0.
 */
using System.Runtime.Serialization;

namespace MelriVik.Omni.Domain.DataModel.Inventory.Masks
{
    [DataContract(Namespace = "http://melrivik.com/DordaViaService/Inv/2017")]
    public enum MaskUnit
    {
        [EnumMember]BaseUnit,
        [EnumMember]PurchaseUnit,
        [EnumMember]SalesUnit
    }
}
