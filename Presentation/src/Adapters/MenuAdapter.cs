/*
 * Binds menu tree nodes to rows showing a caption, an icon and, in debug settings, the action
 * item's type name. A row click reaches the caller's Action<TreeNode> through the view holder,
 * which passes its current adapter position to a lambda that looks up the node. Most action item
 * types pick a fixed icon; nodes with no action, and types not matched, map the node's Bitmap code
 * instead. Rows for unsent worksheets and documents get a count appended from AppData, refreshed
 * through the mask or document model first when AppData flags it as stale. SetItems swaps the
 * whole list and redraws every row.
 */
using System;
using System.Collections.Generic;

using Android.Content;
using Android.Runtime;
using Android.Views;
using Android.Widget;

using AndroidX.RecyclerView.Widget;

using Presentation.Models;
using Presentation.Utils;
using Presentation.Utils.Utils;

using MelriVik.Omni.Domain.DataModel.Inventory.Masks;
using MelriVik.Omni.Domain.DataModel.Inventory.Menus;
using MelriVik.Omni.Domain.DataModel.Inventory.Menus.ActionItems;

namespace Presentation.Adapters
{
    public class MenuAdapter : RecyclerView.Adapter
    {
        /// <summary>
        /// Can be null; clicks are then ignored.
        /// </summary>
        private Action<TreeNode> itemClickedListener;
        private List<TreeNode> nodes;
        /// <summary>
        /// This model and documentModel are used only to refresh the unsent worksheet and document
        /// counts.
        /// </summary>
        private MaskModel maskModel;
        private DocumentModel documentModel;

        public MenuAdapter(Context context, Action<TreeNode> itemClickedListener)
        {
            this.itemClickedListener = itemClickedListener;

            this.maskModel = new MaskModel(context);
            this.documentModel = new DocumentModel(context);
        }

        public void SetItems(List<TreeNode> nodes)
        {
            // The list is kept by reference and everything is rebound, with no per-item change
            // notifications.
            this.nodes = nodes;
            NotifyDataSetChanged();
        }

        public override int ItemCount
        {
            get
            {
                // With no list set the adapter reports zero rows, so binding and clicks never
                // index a null list.
                if (nodes == null)
                    return 0;
                return nodes.Count;
            }
        }

        /// <summary>
        /// Being async void, this returns to RecyclerView at the first await. A count suffix is
        /// appended only after its refresh completes.
        /// </summary>
        public override async void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            TreeNode item = nodes[position];
            var menuItemViewHolder = holder as MenuItemViewHolder;
            if (item != null && menuItemViewHolder != null)
            {
                menuItemViewHolder.ItemName.Text = item.Caption;

                // The subtitle is hidden explicitly in the other case because recycled holders may
                // still show it from an earlier row.
                if (item.ActionItem != null && AppData.UseDebugSettings(menuItemViewHolder.ItemSubtitle.Context))
                {
                    menuItemViewHolder.ItemSubtitle.Text = item.ActionItem.GetType().Name;
                    menuItemViewHolder.ItemSubtitle.Visibility = ViewStates.Visible;
                }
                else
                {
                    menuItemViewHolder.ItemSubtitle.Visibility = ViewStates.Gone;
                }

                // Nodes without an action item get their icon from the Bitmap code.
                if (item.ActionItem == null)
                {
                    menuItemViewHolder.ItemIcon.SetImageResource(NAVImageCodeToResource(item.Bitmap));
                }
                else if (item.ActionItem is MaskList)
                {
                    MaskList maskList = item.ActionItem as MaskList;
                    // The mask type is resolved for the current terminal. ItemList, ItemUpdt and
                    // CustomerUpdt get their own icons, and any other mask type shows stock_count.
                    if (Mask.GetMaskType(maskList.MaskType, AppData.Terminal) == MaskType.ItemList)
                        menuItemViewHolder.ItemIcon.SetImageResource(Resource.Mipmap.package);
                    else if (Mask.GetMaskType(maskList.MaskType, AppData.Terminal) == MaskType.ItemUpdt)
                        menuItemViewHolder.ItemIcon.SetImageResource(Resource.Mipmap.price_check);
                    else if (Mask.GetMaskType(maskList.MaskType, AppData.Terminal) == MaskType.CustomerUpdt)
                        menuItemViewHolder.ItemIcon.SetImageResource(Resource.Mipmap.customer_check);
                    else
                        menuItemViewHolder.ItemIcon.SetImageResource(Resource.Mipmap.stock_count);
                }
                else if (item.ActionItem is MaskProcess)
                {
                }
                else if (item.ActionItem is ItemLookup)
                {
                    menuItemViewHolder.ItemIcon.SetImageResource(Resource.Mipmap.view);
                }
                else if (item.ActionItem is CustomerLookup)
                {
                    menuItemViewHolder.ItemIcon.SetImageResource(Resource.Mipmap.view);
                }
                else if (item.ActionItem is VendorLookup)
                {
                    menuItemViewHolder.ItemIcon.SetImageResource(Resource.Mipmap.view);
                }
                else if (item.ActionItem is MasterDataUpdate)
                {
                    menuItemViewHolder.ItemIcon.SetImageResource(Resource.Mipmap.updt_fig);
                }
                else if (item.ActionItem is CustomerVendorDataUpdate)
                {
                    menuItemViewHolder.ItemIcon.SetImageResource(Resource.Mipmap.updt_fig);
                }
                else if (item.ActionItem is ChangeStore)
                {
                    menuItemViewHolder.ItemIcon.SetImageResource(Resource.Mipmap.store);
                }
                else if (item.ActionItem is WhoAmI)
                {
                    menuItemViewHolder.ItemIcon.SetImageResource(Resource.Mipmap.huginn_logo);
                }
                else if (item.ActionItem is DataRetrieval)
                {
                    menuItemViewHolder.ItemIcon.SetImageResource(Resource.Mipmap.globus);
                }
				else if (item.ActionItem is MaintainDb)
				{
					menuItemViewHolder.ItemIcon.SetImageResource(Resource.Mipmap.delete_db);
				}
                else if (item.ActionItem is UnsentWorksheets)
                {
                    menuItemViewHolder.ItemIcon.SetImageResource(Resource.Mipmap.send);
					// The count is refreshed only when AppData marks it as stale; otherwise the
					// cached AppData.WorksheetCount is shown.
					if (AppData.WorksheetNumberNeedsUpdate)
					{ 
						await maskModel.UpdateWorksheetCount(); 
					}
                    // ItemName was reset to the caption earlier in this bind, so the suffix does
                    // not pile up on rebinds. For a caption "Unsent" and a count of 3, the row
                    // reads "Unsent (3)".
                    menuItemViewHolder.ItemName.Text += $" ({AppData.WorksheetCount})";
                }
                else if (item.ActionItem is UnsentDocuments)
                {
                    menuItemViewHolder.ItemIcon.SetImageResource(Resource.Mipmap.send);
					if (AppData.DocumentNumberNeedsUpdate)
					{
						await documentModel.UpdateDocumentCount();
					}
                    // Same pattern as worksheets, using AppData.DocumentCount. For example, a
                    // count of 0 gives "Caption (0)".
                    menuItemViewHolder.ItemName.Text += $" ({AppData.DocumentCount})";
                }
                else
                {
                    // Action types not matched above fall back to the Bitmap code mapping.
                    menuItemViewHolder.ItemIcon.SetImageResource(NAVImageCodeToResource(item.Bitmap));
                }
            }
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            return new MenuItemViewHolder(ViewUtils.Inflate(LayoutInflater.From(parent.Context), Resource.Layout.MenuItem, parent, true), new Action<int>(position => 
            {
                // A negative position, RecyclerView's NO_POSITION, occurs when the holder is no
                // longer bound to a valid row, so the click is dropped.
                if (position < 0)
                    return;

                // The node is looked up at click time, so it reflects the list current when the
                // user taps.
                TreeNode item = nodes[position];

                if (itemClickedListener != null && item != null)
                    itemClickedListener(item);
            }));
        }

        /// <summary>
        /// Maps a Bitmap code to an icon, with several codes sharing one. For example, "BITM07"
        /// gives globus2 and "BITM23" gives stock_count. An unknown or null code falls to default,
        /// which is globus2.
        /// </summary>
        private int NAVImageCodeToResource(string imageCode)
        {
            switch (imageCode)
            {
                case "BITM01": return Resource.Mipmap.huginn_logo;
                case "BITM02": return Resource.Mipmap.delete_db;
                case "BITM03": return Resource.Mipmap.updt_fig;
                case "BITM04": return Resource.Mipmap.store;
                case "BITM05": return Resource.Mipmap.paper_chase;
                case "BITM06": return Resource.Mipmap.globus2;
                case "BITM07": return Resource.Mipmap.globus2;
                case "BITM08": return Resource.Mipmap.globus2;
                case "BITM09": return Resource.Mipmap.price_check;
                case "BITM10": return Resource.Mipmap.globus2;
                case "BITM11": return Resource.Mipmap.package;
                case "BITM12": return Resource.Mipmap.view;
                case "BITM13": return Resource.Mipmap.view;
                case "BITM14": return Resource.Mipmap.view;
                case "BITM15": return Resource.Mipmap.view;
                case "BITM16": return Resource.Mipmap.view;
                case "BITM17": return Resource.Mipmap.exit;
                case "BITM18": return Resource.Mipmap.updt_fig;
                case "BITM19": return Resource.Mipmap.paper_chase;
                case "BITM20": return Resource.Mipmap.paper_chase;
                case "BITM21": return Resource.Mipmap.paper_chase;
                case "BITM22": return Resource.Mipmap.paper_chase;
                case "BITM23": return Resource.Mipmap.stock_count;
                case "BITM24": return Resource.Mipmap.paper_chase;

                default: return Resource.Mipmap.globus2;
            }
        }
    }

    public class MenuItemViewHolder : RecyclerView.ViewHolder, View.IOnClickListener
    {
        private Action<int> itemClicked;
        public ImageView ItemIcon { get; private set; }
        public TextView ItemName { get; private set; }
        public TextView ItemSubtitle { get; private set; }

        public MenuItemViewHolder(View itemView, Action<int> itemClicked) : base(itemView)
        {
            ItemIcon = itemView.FindViewById<ImageView>(Resource.Id.imageView);
            ItemName = itemView.FindViewById<TextView>(Resource.Id.name);
            ItemSubtitle = itemView.FindViewById<TextView>(Resource.Id.subtitle);

            this.itemClicked = itemClicked;
            // The whole row is clickable, not just the icon or text.
            itemView.SetOnClickListener(this);
        }

        public void OnClick(View v)
        {
            // AdapterPosition is read at click time and can be -1, which the adapter's lambda
            // ignores.
            itemClicked(AdapterPosition);
        }
    }
}
