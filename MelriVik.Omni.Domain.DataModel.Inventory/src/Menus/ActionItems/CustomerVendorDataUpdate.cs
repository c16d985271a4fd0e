/*
 * Action item whose only data is the DataUpdateType passed to its constructor.
 */
namespace MelriVik.Omni.Domain.DataModel.Inventory.Menus.ActionItems
{
    public class CustomerVendorDataUpdate : ActionItem
    {
        public DataUpdateType UpdateType { get; set; }

        public CustomerVendorDataUpdate(DataUpdateType updateType)
        {
            UpdateType = updateType;
        }
    }
}
