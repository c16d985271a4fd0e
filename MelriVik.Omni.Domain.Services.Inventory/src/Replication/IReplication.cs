namespace MelriVik.Omni.Domain.Services.Inventory.Replication
{
    /// <summary>
    /// Marks a replication service.
    /// </summary>
    public interface IReplication
    {
    }
}
