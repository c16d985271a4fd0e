/*
 * Pairs a store and a location, both typed Store, with an InventoryLocationType flag value saying
 * what kind of place it is.
 */
using System.Runtime.Serialization;
using MelriVik.Omni.Domain.DataModel.Base.Setup;

namespace MelriVik.Omni.Domain.DataModel.Inventory.Documents
{
    /// <summary>
    /// This contains store/locations, This is exposed for scan on Document lines. 
    /// </summary>
    [DataContract(Namespace = "http://melrivik.com/LSOmniService/Inv/2017")]
    public class InventoryLocation
    {
        [DataMember]
        public Store Store { get; set; }

        [DataMember]
        public Store Location { get; set; }

        [DataMember]
        public InventoryLocationType InventoryLocationType { get; set; }

        /// <summary>
        /// Leaves Store and Location null and the type at None, its zero value.
        /// </summary>
        public InventoryLocation()
        {
            
        }

        public InventoryLocation(Store store, Store location, InventoryLocationType inventorylocationType)
        {
            Store = store;
            Location = location;
            InventoryLocationType = inventorylocationType;
        }
    }
}
