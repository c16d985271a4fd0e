/*
 * Sealed marker subtype with the same defaults as InventoryItem's id constructor, accepted in
 * serialized data through InventoryItem's KnownType entry.
 */
using System.Runtime.Serialization;
using MelriVik.Omni.Domain.DataModel.Base;

namespace MelriVik.Omni.Domain.DataModel.Inventory.Items.SpecialCase
{
    [DataContract(Namespace = "http://melrivik.com/LSOmniService/Inv/2017")]
    public sealed class UnknownInventoryItem : InventoryItem
    {
        public UnknownInventoryItem(string itemId) : base(itemId)
        {
        }
    }
}
