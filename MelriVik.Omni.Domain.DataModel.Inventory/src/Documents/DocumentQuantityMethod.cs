/*
 * Serialized enum of three quantity methods in the 2017 contract namespace.
 */
using System.Runtime.Serialization;

namespace MelriVik.Omni.Domain.DataModel.Inventory.Documents
{
    /// <summary>
    /// Ask is the default value.
    /// </summary>
    [DataContract(Namespace = "http://melrivik.example/DordaViaService/Inv/2017")]
    public enum DocumentQuantityMethod
    {
        /// <summary>
        /// Prompt is declared first, so its value is 0.
        /// </summary>
        [EnumMember]
        Prompt,
        [EnumMember]
        QuickScanned,
        [EnumMember]
        SuggestiveQuickScan
    }
}
