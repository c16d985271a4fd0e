/*
 * Describes a staff member with names, password, inventory settings and a linked Store, built on
 * the shared Entity base.
 */
using MelriVik.Omni.Domain.DataModel.Base.Base;

namespace MelriVik.Omni.Domain.DataModel.Base.Setup
{
    public class Staff : Entity
    {
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string Password { get; set; }
        public bool InventoryActive { get; set; }
        public string InventoryMainMenuId { get; set; }
        public Store Store { get; set; }

        public Staff()
        {
        }

        /// <summary>
        /// Hands the id to Entity and sets the string properties to empty instead of null; Store
        /// stays null either way.
        /// </summary>
        public Staff(string id) : base(id)
        {
            FirstName = string.Empty;
            LastName = string.Empty;
            Password = string.Empty;
            InventoryMainMenuId = string.Empty;
        }
    }
}
