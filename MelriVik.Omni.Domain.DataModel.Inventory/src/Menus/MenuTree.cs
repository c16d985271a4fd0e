/*
 * Holds only the root TreeNode; deeper nodes are reached through each node's Children.
 */
namespace MelriVik.Omni.Domain.DataModel.Inventory.Menus
{
    public class MenuTree
    {
        public TreeNode Root { get; set; }
    }
}
