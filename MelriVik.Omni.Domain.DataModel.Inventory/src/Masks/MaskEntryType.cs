/*
 * Data contract enum of mask entry modes, numbered 0 to 3 in declaration order and serialized by
 * member name.
 */
using System.Runtime.Serialization;

namespace MelriVik.Omni.Domain.DataModel.Inventory.Masks
{
    [DataContract(Namespace = "http://melrivik.com/DordaViaService/Inv/2017")]
    public enum MaskEntryType
    {
        [EnumMember]IncrementOneItemByQTY,
        [EnumMember]SpecifyQty,
        [EnumMember]AddNewItem,
        [EnumMember]StrictUpdate
    }
}
