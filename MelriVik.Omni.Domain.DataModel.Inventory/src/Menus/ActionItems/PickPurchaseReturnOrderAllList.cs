/*
 * A document action item with no members of its own; its constructor only hands the location code
 * to DocumentActionItem.
 */
namespace MelriVik.Omni.Domain.DataModel.Inventory.Menus.ActionItems
{
    public class PickPurchaseReturnOrderAllList : DocumentActionItem
    {
        public PickPurchaseReturnOrderAllList(string locationCode) : base(locationCode)
        {
        }
    }
}
