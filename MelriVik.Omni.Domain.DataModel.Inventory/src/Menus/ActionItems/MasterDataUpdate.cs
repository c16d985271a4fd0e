/*
 * An action item holding the data update type passed to its constructor; the property stays
 * settable afterwards.
 */
namespace MelriVik.Omni.Domain.DataModel.Inventory.Menus.ActionItems
{
    public class MasterDataUpdate : ActionItem
    {
        public DataUpdateType UpdateType { get; set; }

        public MasterDataUpdate(DataUpdateType updateType)
        {
            UpdateType = updateType;
        }
    }
}
