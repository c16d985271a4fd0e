/*
 * Replication record for a staff member: store, password, first and last name, whether inventory
 * is active, and the inventory main menu.
 */
namespace MelriVik.Omni.Domain.DataModel.Base.Replication
{
    public class ReplStaff
    {
        public string Id { get; set; }
        public string StoreID { get; set; }
        public string Password { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public bool InventoryActive { get; set; }
        public string InventoryMainMenu { get; set; }
    }
}
