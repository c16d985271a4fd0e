/*
 * Collects the leaf nodes of a menu tree that suit a context menu type. The search is depth-first
 * and keeps child order. Inner nodes are never returned themselves, and only the Item type selects
 * anything.
 */
using System.Collections.Generic;
using MelriVik.Omni.Domain.DataModel.Inventory.Menus;
using MelriVik.Omni.Domain.DataModel.Inventory.Menus.ActionItems;

namespace MelriVik.Omni.Domain.DataModel.Inventory.ContextMenu
{
    public class ContextMenu
    {
        public enum ContextMenuType
        {
            None,
            Item,
            Document
        }

        /// <summary>
        /// Both tree and tree.Root must be non-null.
        /// </summary>
        public static List<TreeNode> GetAvailableNodes(ContextMenuType type, MenuTree tree)
        {
            return GetAvailableNodes(type, tree.Root);
        }

        /// <summary>
        /// Nodes with children only recurse and merge their results; a leaf is kept only for
        /// ContextMenuType.Item when its ActionItem is a MaskList, so None and Document always give
        /// an empty list.
        /// </summary>
        public static List<TreeNode> GetAvailableNodes(ContextMenuType type, TreeNode treeNode)
        {
            var actionItems = new List<TreeNode>();

            if (treeNode.Children != null && treeNode.Children.Count > 0)
            {
                foreach (var child in treeNode.Children)
                {
                    actionItems.AddRange(GetAvailableNodes(type, child));
                }
            }
            else
            {
                if (type == ContextMenuType.Item)
                {
                    if (treeNode.ActionItem is MaskList)
                        actionItems.Add(treeNode);
                }
            }

            return actionItems;
        }
    }
}
