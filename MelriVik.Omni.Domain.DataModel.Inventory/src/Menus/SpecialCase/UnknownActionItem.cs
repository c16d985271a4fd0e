/*
 * An action item that adds no members of its own to ActionItem.
 */
namespace MelriVik.Omni.Domain.DataModel.Inventory.Menus.SpecialCase
{
    public class UnknownActionItem : ActionItem
    {
    }
}
