/*
 * A document action item with no members of its own; its constructor only hands the location code
 * to DocumentActionItem.
 */
namespace MelriVik.Omni.Domain.DataModel.Inventory.Menus.ActionItems
{
    public class PickPurchaseReturnOrderCreateLocal : DocumentActionItem
    {
        public PickPurchaseReturnOrderCreateLocal(string locationCode) : base(locationCode)
        {
        }
    }
}
