/*
 * A menu action type that only forwards its location code to DocumentActionItem.
 */
namespace MelriVik.Omni.Domain.DataModel.Inventory.Menus.ActionItems
{
    public class PickPurchaseReturnOrderLocalBlind : DocumentActionItem
    {
        public PickPurchaseReturnOrderLocalBlind(string locationCode) : base(locationCode)
        {
        }
    }
}
