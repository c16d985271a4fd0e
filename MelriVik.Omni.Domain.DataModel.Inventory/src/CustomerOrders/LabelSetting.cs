/*
 * Label choices: print or scan; PrintLabels is the default value.
 */
namespace MelriVik.Omni.Domain.DataModel.Inventory.CustomerOrders
{
    public enum LabelSetting
    {
        PrintLabels,
        ScanLabels
    }
}
