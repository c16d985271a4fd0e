/*
 * Base type that gives each entity a string Id, which is either set at construction or assigned
 * later.
 */
namespace MelriVik.Omni.Domain.DataModel.Base.Base
{
    public class Entity
    {
        public string Id { get; set; }

        public Entity()
        {
        }

        public Entity(string id)
        {
            Id = id;
        }
    }
}
