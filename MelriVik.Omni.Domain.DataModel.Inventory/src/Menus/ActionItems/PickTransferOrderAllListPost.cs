/*
 * A menu action type that only forwards its location code to DocumentActionItem.
 */
namespace MelriVik.Omni.Domain.DataModel.Inventory.Menus.ActionItems
{
    public class PickTransferOrderAllListPost : DocumentActionItem
    {
        public PickTransferOrderAllListPost(string locationCode) : base(locationCode)
        {
        }
    }
}
