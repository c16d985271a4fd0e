using System;
using System.Threading.Tasks;

using MelriVik.Omni.Domain.DataModel.Inventory.Menus;
using MelriVik.Omni.Domain.DataModel.Base.Setup;

namespace MelriVik.Omni.Domain.Services.Inventory.Menus
{
    /// <summary>
    /// Service for Menu rules
    /// </summary>
	public class MenuService
    {
        /// <summary>
        /// Interface to the underlying CRUD layer. Parent of repository class must implement this interface
        /// </summary>
        private IMenuRepository repository;

        /// <summary>
        /// Constructor for the service that takes the repository for this service as a parameter.
        /// </summary>
        /// <param name="repository">The inherited class must implement this interface</param>
        public MenuService(IMenuRepository repository)
        {
            this.repository = repository;
        }

        private MenuTree MenuTreeGet(Staff staff)
        {
            // The tree is chosen only by the staff member's InventoryMainMenuId, so staff sharing
            // that id get the same menu; staff must not be null.
            return this.repository.GetMenuTree(staff.InventoryMainMenuId);
        }

        private TreeNode RootMenuGet(Staff staff)
        {
            // Loads the whole tree from the repository on every call and keeps only its root.
            return MenuTreeGet(staff).Root;
        }

        public async Task<MenuTree> MenuTreeGetAsync(Staff staff)
        {
            return await Task.Run(() => this.MenuTreeGet(staff));
        }

        public async Task<TreeNode> RootMenuGetAsync(Staff staff)
        {
            return await Task.Run(() => this.RootMenuGet(staff));
        }
    }
}
