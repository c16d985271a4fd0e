/*
 * Kinds of in-store management mask, numbered by declaration order from Purchase (0) to Prepack
 * (13), so inserting a member renumbers every member after it.
 */
using System.Runtime.Serialization;

namespace MelriVik.Omni.Domain.DataModel.Inventory.Masks
{
    public enum InStoreManagementMaskType
    {
        [EnumMember] Purchase,
        [EnumMember] Sale,
        [EnumMember] Positive,
        [EnumMember] Negative,
        [EnumMember] Transfer,
        [EnumMember] Counting,
        [EnumMember] PriceCheck,
        [EnumMember] Labels,
        [EnumMember] Receiving,
        [EnumMember] Return,
        [EnumMember] Picking,
        [EnumMember] PurchaseReturn,
        [EnumMember] StockRequest,
        [EnumMember] Prepack
    }
}
