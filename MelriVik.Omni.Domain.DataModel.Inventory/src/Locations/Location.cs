/*
 * Defines a location entity that is an aggregate root keyed by the id handed to the Entity base,
 * holds four text properties, and is displayed by its Name.
 */
using MelriVik.Omni.Domain.DataModel.Base.Base;

namespace MelriVik.Omni.Domain.DataModel.Inventory.Locations
{
    public class Location : Entity, IAggregateRoot
    {
        #region Properties

        public string Name { get; set; }

        public string Code { get; set; }

        public string StoreNumber { get; set; }

        public string Type { get; set; }

        #endregion

        #region Constructors

        public Location(string locationId)
            : base(locationId)
        {
            // Every property starts empty rather than null, so a newly built location prints empty
            // text.
            Name = string.Empty;
            Code = string.Empty;
            StoreNumber = string.Empty;
            Type = string.Empty;
        }

        public override string ToString()
        {
            return Name;
        }

        #endregion
    }
}
