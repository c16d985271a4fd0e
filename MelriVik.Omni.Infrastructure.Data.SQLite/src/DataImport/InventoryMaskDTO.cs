/*
 * Holds one inventory mask record for data import with every field as a string, so no value is
 * parsed or checked here.
 */
namespace MelriVik.Omni.Infrastructure.Data.SQLite.Inventory.DataImport
{
    public class InventoryMaskDTO
    {
        public string Id { get; set; }
        public string Description { get; set; }
        public string StoreId { get; set; }
        public string Location { get; set; }
        public string Type { get; set; }
        public string Unit { get; set; }
        public string VendorId { get; set; }
        public string MaskGroupID { get; set; }
        public string UseArea { get; set; }
        public string TypeOfEntering { get; set; }
        public string QuantityMethod { get; set; }
        public string QuickDefaultQuantity { get; set; }
        public string ReasonCode { get; set; }
        public string SearchForItemBy { get; set; }
        public string ProductGroupFilter { get; set; }

        /// <summary>
        /// ProductGroupFilter starts as an empty string, while every other property starts as null
        /// until it is set.
        /// </summary>
        public InventoryMaskDTO()
        {
            ProductGroupFilter = string.Empty;
        }
    }
}
