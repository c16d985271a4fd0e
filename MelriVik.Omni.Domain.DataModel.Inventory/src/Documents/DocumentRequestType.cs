/*
 * Serialized two-member enum in the 2020 contract namespace.
 */
using System.Runtime.Serialization;

namespace MelriVik.Omni.Domain.DataModel.Inventory.Documents
{
    /// <summary>
    /// PrDocNo is the default value.
    /// </summary>
    [DataContract(Namespace = "http://melrivik.example/DordaViaService/Inv/2020")]
    public enum DocumentRequestType
    {
        /// <summary>
        /// PRCountingHeader is first, with value 0, and Document is 1.
        /// </summary>
        [EnumMember]
        PRCountingHeader,
        [EnumMember]
        Document
    }
}
