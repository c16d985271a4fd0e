/*
 * Declares a contract that returns the MenuTree for a given menu id.
 */
using MelriVik.Omni.Domain.DataModel.Inventory.Menus;

namespace MelriVik.Omni.Domain.Services.Inventory.Menus
{
    public interface IMenuRepository
    {
        MenuTree GetMenuTree(string menuId);
    }
}
