/*
 * Serialized enum of five document kinds in the 2017 contract namespace.
 */
using System.Runtime.Serialization;

namespace MelriVik.Omni.Domain.DataModel.Inventory.Documents
{
    /// <summary>
    /// Empty is the default value.
    /// </summary>
    [DataContract(Namespace = "http://melrivik.example/DordaViaService/Inv/2017")]
    public enum DocumentType
    {
        [EnumMember]
        Empty,
        [EnumMember]
        Document,
        [EnumMember]
        Create,
        /// <summary>
        /// All is an ordinary member with value 3, not a flags combination.
        /// </summary>
        [EnumMember]
        All,
        [EnumMember]
        Order
    }
}
