/*
 * Serialized enum of eleven document input kinds, numbered 0 to 10 in declaration order.
 */
using System.Runtime.Serialization;

namespace MelriVik.Omni.Domain.DataModel.Inventory.Documents
{
    /// <summary>
    /// Undetermined is the default value.
    /// </summary>
    [DataContract(Namespace = "http://melrivik.example/DordaViaService/Inv/2017")]
    public enum DocumentInputType
    {
        [EnumMember]
        Undetermined,
        [EnumMember]
        Blind,
        [EnumMember]
        ItemList,
        [EnumMember]
        Create,
        [EnumMember]
        Count,
        [EnumMember]
        DocumentAdd,
        [EnumMember]
        HospitalityTrade,
        [EnumMember]
        ItemNo,
        [EnumMember]
        QuickScan,
        /// <summary>
        /// Members serialize by name, so renaming any one, this included, changes the value sent.
        /// </summary>
        [EnumMember]
        RecevingCount,
        [EnumMember]
        Select
    }
}
