/*
 * Loads the menu tree for a staff member through MenuService over a MenuRepository from the Sqlite
 * menus namespace, passing any exception to HandleUIExceptionAsync.
 */
using System;
using System.Threading.Tasks;
using Android.Content;
using MelriVik.Omni.Domain.DataModel.Base.Setup;
using MelriVik.Omni.Domain.DataModel.Inventory.Menus;
using MelriVik.Omni.Domain.Services.Inventory.Menus;
using MelriVik.Omni.Inventory.Infrastructure.Data.Sqlite.Menus;

namespace Presentation.Models
{
    class MenuModel : BaseModel
    {
        private MenuService menuService;

        public MenuModel(Context context) : base(context)
        {
            this.menuService = new MenuService(new MenuRepository());
        }

        /// <summary>
        /// Returns null when loading the tree throws.
        /// </summary>
        public async Task<MenuTree> GetMenuTree(Staff staff)
        {
            MenuTree menuTree = null;
            try
            {
                menuTree = await this.menuService.MenuTreeGetAsync(staff);
            }
            catch (Exception ex)
            {
                await HandleUIExceptionAsync(ex);
            }

            return menuTree;
        }
    }
}
