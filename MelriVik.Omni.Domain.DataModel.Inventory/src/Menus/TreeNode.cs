using System.Collections.Generic;

namespace MelriVik.Omni.Domain.DataModel.Inventory.Menus
{
    public class TreeNode
    {
        public ActionItem ActionItem { get; set; }
        public TreeNode Parent { get; set; }
        public List<TreeNode> Children { get; set; }
        public string Caption { get; set; }
        public string Bitmap { get; set; }

        /// <summary>
        /// Links the node to its parent only; the caller adds it to the parent's Children.
        /// </summary>
        public TreeNode(ActionItem actionItem, TreeNode parent)
        {
            ActionItem = actionItem;
            Parent = parent;
            Children = new List<TreeNode>();
        }
    }
}
