/*
 * DocumentActionItem subclass that passes its location code straight to the base.
 */
namespace MelriVik.Omni.Domain.DataModel.Inventory.Menus.ActionItems
{
    public class DocumentSearch : DocumentActionItem
    {
        public DocumentSearch(string locationCode) : base(locationCode)
        {
        }
    }
}
