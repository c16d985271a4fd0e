/*
 * Adds an end-side drawer with a context menu to the inventory activity. The drawer starts locked
 * closed and no menu button is shown. SetTypeItem takes the menu's tree nodes and the current item
 * and variant ids; it fills the adapter, unlocks the drawer and rebuilds the options menu so the
 * toggle button appears. Tapping a node whose action is a MaskList opens MaskListActivity for that
 * item and variant, and other actions do nothing here.
 */
using Android.Content;
using Android.OS;
using Android.Views;
using AndroidX.DrawerLayout.Widget;
using AndroidX.RecyclerView.Widget;
using MelriVik.Omni.Domain.DataModel.Inventory.ContextMenu;
using MelriVik.Omni.Domain.DataModel.Inventory.Menus;
using MelriVik.Omni.Domain.DataModel.Inventory.Menus.ActionItems;
using Presentation.Activities.MaskList;
using Presentation.Adapters;
using System.Collections.Generic;

namespace Presentation.Activities.Base
{
    public class InventoryContextMenuActivity : InventoryActivity
    {
        private string itemId;
        private string variantId;
        /// <summary>
        /// Set to Item by SetTypeItem; ItemClicked only reacts to clicks while it is Item.
        /// </summary>
        private ContextMenu.ContextMenuType type;
        private List<TreeNode> treeNodes;
        private RecyclerView contextMenuRecyclerView;
        private ContextMenuAdapter adapter;
        private DrawerLayout drawerLayout;

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            // drawer_layout is looked up after base.OnCreate, and every drawer method in this
            // class depends on it being found.
            drawerLayout = FindViewById<DrawerLayout>(Resource.Id.drawer_layout);

            SetDrawerEnabled((int)GravityFlags.End, false);

            contextMenuRecyclerView = FindViewById<RecyclerView>(Resource.Id.context_menu_recyclerview);
            contextMenuRecyclerView.SetLayoutManager(new LinearLayoutManager(this));
            contextMenuRecyclerView.HasFixedSize = true;
            contextMenuRecyclerView.AddItemDecoration(new DefaultItemDecoration(this));
            adapter = new ContextMenuAdapter(ItemClicked);
            contextMenuRecyclerView.SetAdapter(adapter);
        }

        public void SetTypeItem(List<TreeNode> treeNodes, string itemId, string variantId)
        {
            this.type = ContextMenu.ContextMenuType.Item;
            this.treeNodes = treeNodes;
            this.itemId = itemId;
            this.variantId = variantId;
            this.adapter.SetItems(treeNodes);
            SetDrawerEnabled((int)GravityFlags.End, true);
            // Invalidating makes OnCreateOptionsMenu run again. It now finds the drawer unlocked
            // and adds the context menu button.
            this.InvalidateOptionsMenu();
        }

        private void ItemClicked(TreeNode treeNode)
        {
            if (type == ContextMenu.ContextMenuType.Item && treeNode.ActionItem is MelriVik.Omni.Domain.DataModel.Inventory.Menus.ActionItems.MaskList)
            {
                MelriVik.Omni.Domain.DataModel.Inventory.Menus.ActionItems.MaskList maskList = treeNode.ActionItem as MelriVik.Omni.Domain.DataModel.Inventory.Menus.ActionItems.MaskList;

                var intent = new Intent();
                intent.SetClass(this, typeof(MaskListActivity));
                // MaskGroup is optional: without it no MaskGroup extra is sent, while type,
                // caption, item and variant are always added.
                if (maskList.MaskGroup != null)
                {
                    intent.PutExtra("MaskGroup", maskList.MaskGroup.Id);
                }
                intent.PutExtra("MaskType", maskList.MaskType);
                intent.PutExtra("Caption", maskList.Caption);
                intent.PutExtra("ItemId", itemId);
                intent.PutExtra("VariantId", variantId);

                StartActivity(intent);
            }
        }

        protected override void SetContentView()
        {
            // Tablets get their own layout. Both layouts must provide the drawer_layout and
            // context_menu_recyclerview ids used in OnCreate.
            if (IsTablet)
            {
                SetContentView(Resource.Layout.activity_inventory_context_menu_tablet);
            }
            else
            {
                SetContentView(Resource.Layout.activity_inventory_context_menu);
            }
        }

        private void SetDrawerEnabled(int gravity, bool enabled)
        {
            // LockModeLockedClosed keeps the drawer shut against user swipes, and LockModeUnlocked
            // restores normal swiping.
            int lockMode = DrawerLayout.LockModeLockedClosed;
            if (enabled)
            {
                lockMode = DrawerLayout.LockModeUnlocked;
            }
            drawerLayout.SetDrawerLockMode(lockMode, gravity);
        }

        private void ToggleDrawer()
        {
            if (drawerLayout.IsDrawerOpen((int)GravityFlags.End))
            {
                drawerLayout.CloseDrawer((int)GravityFlags.End);
            }
            else
            {
                drawerLayout.OpenDrawer((int)GravityFlags.End);
            }
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            // The lock mode doubles as the sign that a context menu has been set, so the toggle
            // item is only inflated after SetTypeItem.
            if (drawerLayout.GetDrawerLockMode((int)GravityFlags.End) == DrawerLayout.LockModeUnlocked)
            {
                MenuInflater.Inflate(Resource.Menu.actionmenu_context_menu, menu);
            }
            return base.OnCreateOptionsMenu(menu);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            if (item.ItemId == Resource.Id.action_context_menu)
            {
                ToggleDrawer();
                return true;
            }
            return base.OnOptionsItemSelected(item);
        }
    }
}
