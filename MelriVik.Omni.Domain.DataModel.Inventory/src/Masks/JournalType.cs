/*
 * Lists the kinds of inventory journal as a data contract enum; each member has EnumMember, so it
 * is serialized by name, and values run from 0 (Purchase) to 13 (Prepack) in declaration order.
 */
using System.Runtime.Serialization;

namespace MelriVik.Omni.Domain.DataModel.Inventory.Masks
{
    [DataContract(Namespace = "http://melrivik.com/DordaViaService/Inv/2017")]
    public enum JournalType
    {
        [EnumMember]Purchase,
        [EnumMember]Sale,
        [EnumMember]Positive,
        [EnumMember]Negative,
        [EnumMember]Transfer,
        [EnumMember]Counting,
        [EnumMember]PriceCheck,
        [EnumMember]Labels,
        [EnumMember]Receiving,
        [EnumMember]Return,
        [EnumMember]Picking,
        [EnumMember]PurchaseReturn,
        [EnumMember]StockRequest,
        [EnumMember]Prepack
    }
}
