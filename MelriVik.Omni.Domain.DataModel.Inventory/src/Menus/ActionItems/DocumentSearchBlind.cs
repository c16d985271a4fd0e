/*
 * Another DocumentActionItem subclass; it too only forwards the location code to the base.
 */
namespace MelriVik.Omni.Domain.DataModel.Inventory.Menus.ActionItems
{
    public class DocumentSearchBlind : DocumentActionItem
    {
        public DocumentSearchBlind(string locationCode) : base(locationCode)
        {
        }
    }
}
