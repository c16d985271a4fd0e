/*
 * Serialized enum of five transaction kinds in the 2017 contract namespace.
 */
using System.Runtime.Serialization;

namespace MelriVik.Omni.Domain.DataModel.Inventory.Documents
{
    /// <summary>
    /// Worksheet is the default value.
    /// </summary>
    [DataContract(Namespace = "http://melrivik.example/DordaViaService/Inv/2017")]
    public enum TransactionType
    {
        [EnumMember]
        Worksheet,
        [EnumMember]
        Received,
        [EnumMember]
        Picking,
        [EnumMember]
        Putaway,
        /// <summary>
        /// Issued is last, with value 4, so adding members after it leaves the earlier values
        /// unchanged.
        /// </summary>
        [EnumMember]
        Issued
    }
}
