/*
 * Serializable document sort orders; each EnumMember name is its contract value, and Alphabetical
 * is the default.
 */
using System.Runtime.Serialization;

namespace MelriVik.Omni.Domain.DataModel.Inventory.Documents
{
    [DataContract(Namespace = "http://melrivik.example/DordaViaService/Inv/2017")]
    public enum DocumentSortOrder
    {
        [EnumMember]
        Alphabetical,
        [EnumMember]
        ExpectedDate,
        [EnumMember]
        Ascending,
        [EnumMember]
        Descending
    }
}
