/*
 * Enum choosing a full or incremental data update; Full is 0, the default.
 */
namespace MelriVik.Omni.Domain.DataModel.Inventory.Menus.ActionItems
{
    public enum DataUpdateType
    {
        Full,
        Incremental,
    }
}
