/*
 * Action item carrying one Filter string, which is null unless set.
 */
namespace MelriVik.Omni.Domain.DataModel.Inventory.Menus.ActionItems
{
    public class CustomerOrderList : ActionItem
    {
        public string Filter { get; set; }
    }
}
