/*
 * Marks an unknown tracking code; the constructor only forwards the code.
 */
namespace MelriVik.Omni.Domain.DataModel.Inventory.Items
{
    public class UnknownItemTrackingCode : ItemTrackingCode
    {
        public UnknownItemTrackingCode(string code) : base(code)
        {
        }
    }
}
