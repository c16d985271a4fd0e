namespace MelriVik.Omni.Domain.DataModel.Inventory.Documents
{
    /// <summary>
    /// How a line's quantity was captured. Scan is the first value and so the default.
    /// </summary>
    public enum DocumentLineInputMethod
    {
        Scan,
        Enter,
        Item,
        Weight,
        GroupItems
    }
}
