/*
 * Lists how a document line's value was entered. Members get implicit values 0 to 7 in order, and
 * EnumMember without a Value sends each member's name when serialized.
 */
using System.Runtime.Serialization;

namespace MelriVik.Omni.Domain.DataModel.Inventory.Documents
{
    [DataContract(Namespace = "http://melrivik.example/DordaViaService/Inv/2017")]
    public enum DocumentLineInputMethod
    {
        [EnumMember]
        Scan,
        [EnumMember]
        Enter,
        [EnumMember]
        Item,
        [EnumMember]
        Weight,
        [EnumMember]
        GroupItems,
        [EnumMember]
        KeyboardEntry,
        [EnumMember]
        ListLookup,
        [EnumMember]
        HHScanner
    }
}
