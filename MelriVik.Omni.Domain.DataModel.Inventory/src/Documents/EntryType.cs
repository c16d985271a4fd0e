/*
 * Serialized enum of four entry kinds, numbered 0 to 3.
 */
using System.Runtime.Serialization;

namespace MelriVik.Omni.Domain.DataModel.Inventory.Documents
{
    /// <summary>
    /// AddToQty is the default value.
    /// </summary>
    [DataContract(Namespace = "http://melrivik.example/DordaViaService/Inv/2017")]
    public enum EntryType
    {
        /// <summary>
        /// AddItemToQuantity is first, so an unset EntryType has this value.
        /// </summary>
        [EnumMember]
        AddItemToQuantity,
        [EnumMember]
        ChangeQty,
        [EnumMember]
        AddLine,
        [EnumMember]
        EnterQtyNotInOrder
    }

}
