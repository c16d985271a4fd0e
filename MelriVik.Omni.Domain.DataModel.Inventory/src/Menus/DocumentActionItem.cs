/*
 * An action item that stores a location code exactly as given to its constructor, null included.
 */
namespace MelriVik.Omni.Domain.DataModel.Inventory.Menus
{
    public class DocumentActionItem : ActionItem
    {
        public string LocationCode { get; set; }

        public DocumentActionItem(string locationCode)
        {
            LocationCode = locationCode;
        }
    }
}
