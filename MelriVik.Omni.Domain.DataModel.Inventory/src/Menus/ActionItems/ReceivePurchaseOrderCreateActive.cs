/*
 * A menu action type that only forwards its location code to DocumentActionItem.
 */
namespace MelriVik.Omni.Domain.DataModel.Inventory.Menus.ActionItems
{
    public class ReceivePurchaseOrderCreateActive : DocumentActionItem
    {
        public ReceivePurchaseOrderCreateActive(string locationCode) : base(locationCode)
        {
        }
    }
}
