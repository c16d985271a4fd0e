/*
 * Serializable document process kinds; Receive is the default value.
 */
using System.Runtime.Serialization;

namespace MelriVik.Omni.Domain.DataModel.Inventory.Documents
{
    [DataContract(Namespace = "http://melrivik.example/DordaViaService/Inv/2017")]
    public enum DocumentProcessType
    {
        [EnumMember]
        Receive,
        [EnumMember]
        PickUp
    }
}
