/*
 * A menu action type with no data beyond what ActionItem holds.
 */
namespace MelriVik.Omni.Domain.DataModel.Inventory.Menus.ActionItems
{
    public class WhoAmI : ActionItem
    {
        public WhoAmI()
        {
        }
    }
}
