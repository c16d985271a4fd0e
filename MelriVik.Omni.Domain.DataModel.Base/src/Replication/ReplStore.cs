/*
 * Replication record for a store, holding only its id and name.
 */
namespace MelriVik.Omni.Domain.DataModel.Base.Replication
{
    public class ReplStore
    {
        public string Id { get; set; }
        public string Name { get; set; }
    }
}
