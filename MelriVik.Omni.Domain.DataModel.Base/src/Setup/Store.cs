/*
 * Describes a store by a Description over Entity; Staff links to one.
 */
using MelriVik.Omni.Domain.DataModel.Base.Base;

namespace MelriVik.Omni.Domain.DataModel.Base.Setup
{
    public class Store : Entity
    {
        public string Description { get; set; }

        public Store()
        {
        }

        public Store(string id) : base(id)
        {
            Description = string.Empty;
        }

        /// <summary>
        /// Displays as its Description, which is null after the parameterless constructor.
        /// </summary>
        public override string ToString()
        {
            return Description;
        }
    }
}
