/*
 * Describes how an item is tracked: by serial number, by lot, and whether expiry dates are used or
 * required. All four flags start false.
 */
namespace MelriVik.Omni.Domain.DataModel.Inventory.Items
{
    using Base.Base;

    public class ItemTrackingCode : Entity
    {
        public string Code { get; set; }

        public string Description { get; set; }

        // tracking
        public bool SerialNumberSpecificTracking { get; set; }

        public bool LotSpecificTracking { get; set; }

        // expiration date

        public bool UseExpirationDate { get; set; }

        public bool ExpirationDateRequired { get; set; }


        /// <summary>
        /// Sets Code only and calls Entity's parameterless constructor, so the entity id is not
        /// taken from the code.
        /// </summary>
        public ItemTrackingCode(string code)
        {
            Code = code;
        }
    }
}
