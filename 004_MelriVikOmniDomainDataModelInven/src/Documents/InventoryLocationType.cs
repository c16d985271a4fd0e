using System;

namespace MelriVik.Omni.Domain.DataModel.Inventory.Documents
{
    /// <summary>
    /// Flags, so values combine by bitwise or. Test for a type with HasFlag or a mask, not with
    /// equality.
    /// </summary>
    [System.Flags]
    public enum InventoryLocationType
    {
        None = 0, // If GetLocation returns none, then the passed in location is invalid
        Location = 1,
        Storage = 2,

        /// <summary>
        /// Equals 3 and matches either kind.
        /// </summary>
        LocationOrStorage = Location | Storage
    }
}
