/*
 * Lists the data-contract-serializable options for a document quantity method.
 */
using System.Runtime.Serialization;

namespace MelriVik.Omni.Domain.DataModel.Base.Setup
{
    [DataContract(Namespace = "http://retailvendor.example/RetailService/Base/2017")]
    public enum DocumentQuantityMethod
    {
        [EnumMember]
        Ask = 0,
        [EnumMember]
        QuickScan = 1,
        [EnumMember]
        SuggestiveQuickScan = 3
    }
}
