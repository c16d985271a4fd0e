/*
 * Values returned by CustomerPickingLine.Status; NotStarted is the default.
 */
namespace MelriVik.Omni.Domain.DataModel.Inventory.CustomerOrders
{
    public enum PickingStatus
    {
        NotStarted,
        NotFinished,
        Finished
    }
}
