/*
 * Declares a replication service implementing IReplication, with no members of its own.
 */
namespace MelriVik.Omni.Domain.Services.Inventory.Replication
{
    public class ReplicationService : IReplication
    {
    }
}
