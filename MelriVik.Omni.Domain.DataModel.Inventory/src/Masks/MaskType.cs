/*
 * Mask kinds as a data contract enum; its first fourteen members repeat JournalType's names in the
 * same order, so values 0 to 13 match.
 */
using System.Runtime.Serialization;

namespace MelriVik.Omni.Domain.DataModel.Inventory.Masks
{
    [DataContract(Namespace = "http://melrivik.com/DordaViaService/Inv/2017")]
    public enum MaskType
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
        [EnumMember]Prepack,
        /// <summary>
        /// ItemList (14), ItemUpdt (15) and CustomerUpdt (16) have no counterpart in JournalType.
        /// </summary>
        [EnumMember]
        ItemList,
        [EnumMember]
        ItemUpdt,
        [EnumMember]
        CustomerUpdt
    }
}
