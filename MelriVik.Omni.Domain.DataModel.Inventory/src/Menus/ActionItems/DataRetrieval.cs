/*
 * Action item without fields; it carries no data beyond its type.
 */
namespace MelriVik.Omni.Domain.DataModel.Inventory.Menus.ActionItems
{
    public class DataRetrieval : ActionItem
    {
    }
}
