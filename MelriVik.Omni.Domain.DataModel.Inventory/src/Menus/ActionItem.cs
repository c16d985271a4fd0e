/*
 * Empty base class for the menu action items; each subclass adds its own data.
 */
namespace MelriVik.Omni.Domain.DataModel.Inventory.Menus
{
    public class ActionItem
    {
    }
}
