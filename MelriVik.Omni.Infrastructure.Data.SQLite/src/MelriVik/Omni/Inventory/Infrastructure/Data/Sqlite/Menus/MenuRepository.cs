/*
 * Builds an in-memory menu tree from the SQLite tables MENUHEADERTABLE and MENULINETABLE.
 * GetMenuTree holds a process-wide semaphore while GetNode walks the tree recursively. For each
 * menu, GetNode reads the header, then the lines, and turns each line into either an action-item
 * leaf or a nested submenu. CodeToActionItem maps a line's code string to a concrete ActionItem
 * object. Every header or line read opens and disposes its own Connection and wraps any failure in
 * an InventoryException. The CreateTable and DeleteTable scripts define and drop the two tables
 * this lookup reads.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using MelriVik.Omni.Domain.DataModel.Inventory;
using MelriVik.Omni.Domain.DataModel.Inventory.Masks;
using MelriVik.Omni.Domain.DataModel.Inventory.Menus;
using MelriVik.Omni.Domain.DataModel.Inventory.Menus.ActionItems;
using MelriVik.Omni.Domain.Services.Inventory.Menus;
using MelriVik.Omni.Infrastructure.Data.SQLite.DB;
using MelriVik.Omni.Infrastructure.Data.SQLite.Inventory.Menus;
using Microsoft.Data.Sqlite;

namespace MelriVik.Omni.Inventory.Infrastructure.Data.Sqlite.Menus
{
    /// <summary>
    /// Implements IMenuRepository. Instances hold no per-instance state, so every instance shares
    /// the static semaphore below and reads the same tables.
    /// </summary>
    public class MenuRepository : IMenuRepository
    {
        #region Implements IMenuRepository

        /// <summary>
        /// A header row is keyed by MENUID, and line rows are keyed by the pair (MENUID, LINEID),
        /// so one menu can own many lines. COLLATE NOCASE makes equality on these columns
        /// case-insensitive, so a MENUID lookup matches regardless of letter case. GetNode reads
        /// CODETYPE as "1" for an action line and "0" for a submenu line; CODE then holds either
        /// the action code or the child MENUID.
        /// </summary>
        public const string CreateTable = @"CREATE TABLE  IF NOT EXISTS MENUHEADERTABLE (
			                                            MENUID	nvarchar(20) NOT NULL COLLATE NOCASE,
			                                            TITLE	nvarchar(60) NULL COLLATE NOCASE,
			                                            BITMAP	nvarchar(250) NULL COLLATE NOCASE,
                                            CONSTRAINT PK_MENUHEADERTABLE  PRIMARY KEY (MENUID) );


                                            CREATE TABLE  IF NOT EXISTS MENULINETABLE (
			                                            MENUID	nvarchar(20) NOT NULL COLLATE NOCASE,
			                                            LINEID	nvarchar(20) NOT NULL COLLATE NOCASE,
			                                            TEXT	nvarchar(60) NULL COLLATE NOCASE,
			                                            CODETYPE	nvarchar(20) NULL COLLATE NOCASE,
			                                            CODE	nvarchar(20) NULL COLLATE NOCASE,
			                                            BITMAP	nvarchar(250) NULL COLLATE NOCASE,
			                                            STATUS	nvarchar(10) NULL COLLATE NOCASE,
			                                            ORIGINALCODETYPE	nvarchar(10) NULL COLLATE NOCASE,
			                                            MASKTYPE	nvarchar(10) NULL COLLATE NOCASE,
			                                            MASKGROUPID	nvarchar(20) NULL COLLATE NOCASE,
			                                            MASKID	nvarchar(20) NULL COLLATE NOCASE,
			                                            VENDORID	nvarchar(20) NULL COLLATE NOCASE,
			                                            CUSTOMERID	nvarchar(20) NULL COLLATE NOCASE,
			                                            LOCATIONCODE	nvarchar(20) NULL COLLATE NOCASE,
			                                            CARDVIEW	nvarchar(20) NULL COLLATE NOCASE,
			                                            ITEMID	nvarchar(30) NULL COLLATE NOCASE,
                                                        WEBVIEWURL nvarchar(250) NULL COLLATE NOCASE,
                                              CONSTRAINT PK_MENULINETABLE  PRIMARY KEY (MENUID, LINEID) );";

        /// <summary>
        /// Drops both tables. IF EXISTS lets the script run without error when one or both tables
        /// are absent.
        /// </summary>
        public const string DeleteTable = @"DROP TABLE IF EXISTS MENUHEADERTABLE;
                                            DROP TABLE IF EXISTS MENULINETABLE;";

		/// <summary>
		/// Static, so one semaphore is shared by every MenuRepository in the process.
		/// </summary>
		static SemaphoreSlim menuSemaphore;
        /// <summary>
        /// Creates the semaphore on first access and returns the same instance on every later
        /// access.
        /// </summary>
        public static SemaphoreSlim MenuSemaphone
        {
            get
            {
                if (menuSemaphore == null)
                {
					// An initial count of 1 lets only one caller hold the semaphore at a time,
					// which makes it a mutual-exclusion lock around tree building.
					menuSemaphore = new SemaphoreSlim(1);
                }
				return menuSemaphore;
            }
        }


        /// <summary>
        /// Returns a MenuTree whose Root is the node for menuId, built with a null parent. If no
        /// header exists for menuId, Root is still a node, just with no caption and no children.
        /// </summary>
        public MenuTree GetMenuTree(String menuId)
        {
			// Wait has no timeout, so a second caller blocks until the current tree build releases
			// the semaphore.
			MenuSemaphone.Wait();
			try
			{
				MenuTree menuTree = new MenuTree();
				menuTree.Root = GetNode(menuId, null);
				return menuTree;
			}
			finally
			{
				// Releasing in finally frees the semaphore even when GetNode throws an
				// InventoryException; otherwise every later GetMenuTree call would block forever.
				MenuSemaphone.Release();
			}
		}

        /// <summary>
        /// Recursively builds the node for one menu id under the given parent. Child order follows
        /// the order in which the provider returns the lines. Submenu lines recurse depth-first, so
        /// the whole subtree below a line is loaded before the next sibling line is read.
        /// </summary>
        private TreeNode GetNode(String menuId, TreeNode parent)
        {
            // The node is created before the header lookup so that a missing header still yields a
            // node. That empty node, with a null action item, is what gets attached to the parent.
            var node = new TreeNode(null, parent);

            var menuHeader = MenuHeaderGetById(menuId);
            // With no header, the lines query is skipped entirely, so such a node never has
            // children even if lines exist for that id.
            if (menuHeader == null)
                return node;

            var menuLines = MenuLinesByMenuId(menuId);

            // Caption and bitmap come from the header. For submenus, this means the text shown for
            // a child menu comes from its own header, not from the parent line's TEXT.
            node.Caption = menuHeader.Title;
            node.Bitmap = menuHeader.Bitmap;

            foreach (var line in menuLines)
            {
                TreeNode child = null;

                // Action lines become leaf nodes whose caption and bitmap come from the line
                // itself. Lines whose CodeType is neither "1" nor "0" add no child.
                if (line.CodeType == "1") //actionitem
                {
                    ActionItem actionItem = CodeToActionItem(line);
                    child = new TreeNode(actionItem, node);
                    child.Caption = line.Text;
                    child.Bitmap = line.Bitmap;
                    node.Children.Add(child);
                }
                else if (line.CodeType == "0") //menu
                {
                    // A submenu line with an empty or null Code is skipped instead of producing a
                    // lookup for an empty id.
                    if (!string.IsNullOrEmpty(line.Code))
                    {
                        // The recursive call receives node as the parent, so the child's parent
                        // link points back into this tree.
                        child = GetNode(line.Code, node);
                        node.Children.Add(child);
                    }
                }
            }

            return node;
        }

        /// <summary>
        /// Converts a menu line into an ActionItem. It tests the upper-cased Code against fixed
        /// literals one after another and returns the object built by the first match. Because of
        /// ToUpper, a stored code of "worklist" or "WorkList" matches "WORKLIST" in the same way.
        /// Most branches pass only the line fields their target constructor needs.
        /// </summary>
        private ActionItem CodeToActionItem(MenuLine line)
        {
            // For a work list, MaskType is parsed with Convert.ToInt32: "3" becomes 3, a null
            // value becomes 0, and non-numeric text throws a FormatException that escapes to the
            // caller.
            if (line.Code.ToUpper() == "WORKLIST")
            {
                MaskGroup maskGroup = null;
                // A mask group is only created when MaskGroupId has text; otherwise the MaskList
                // receives a null group.
                if (!string.IsNullOrEmpty(line.MaskGroupId))
                    maskGroup = new MaskGroup(line.MaskGroupId);
                return new MaskList(Convert.ToInt32(line.MaskType), maskGroup, line.Text);
            }
            if (line.Code.ToUpper() == "WORKSHEET")
            {
                // A worksheet is identified only by MaskId; the other line fields are ignored.
                return new MaskProcess(line.MaskId);
            }
            if (line.Code.ToUpper() == "ITEMCARD")
            {
                // The card lookups receive the line's own Code together with CardView and the
                // relevant id field. For ITEMCARD that is ItemNo plus LocationCode.
                return new ItemLookup(line.Code, line.CardView, line.ItemNo, line.LocationCode);
            }
            if (line.Code.ToUpper() == "CUSTOMERCARD")
            {
                return new CustomerLookup(line.Code, line.CardView, line.CustomerId);
            }
            if (line.Code.ToUpper() == "VENDORCARD")
            {
                return new VendorLookup(line.Code, line.CardView, line.VendorId);
            }
            // The following parameterless actions ignore every line field except Code.
            if (line.Code.ToUpper() == "CHANGESTORE")
            {
                return new ChangeStore();
            }            
            // Codes beginning with UPD select DataUpdateType.Incremental, while the matching FULL
            // codes select DataUpdateType.Full for the same update class.
            if (line.Code.ToUpper() == "UPDMASTER")
            {
                return new MasterDataUpdate(DataUpdateType.Incremental);
            }
            if (line.Code.ToUpper() == "FULLMASTER")
            {
                return new MasterDataUpdate(DataUpdateType.Full);
            }
            if (line.Code.ToUpper() == "UPDCUSTVENDOR")
            {
                return new CustomerVendorDataUpdate(DataUpdateType.Incremental);
            }
            if (line.Code.ToUpper() == "FULLCUSTVENDOR")
            {
                return new CustomerVendorDataUpdate(DataUpdateType.Full);
            }
            if (line.Code.ToUpper() == "WHOAMI")
            {
                return new WhoAmI();
            }
            if (line.Code.ToUpper() == "UNSENTDOCS")
            {
                return new UnsentDocuments();
            }
            if (line.Code.ToUpper() == "UNSENTWORKSHEETS")
            {
                return new UnsentWorksheets();
            }
            // Two different codes produce the same DataRetrieval action.
            if (line.Code.ToUpper() == "DATARETRIEVAL" || line.Code.ToUpper() == "VIEWDATARETRIEVED")
            {
                return new DataRetrieval();
            }
            if (line.Code.ToUpper() == "MAINTAINDB")
            {
                return new MaintainDb();
            }
            #region ammended to this to support non store fulfillment inventory transfer
            // The document searches are parameterised only by the line's LocationCode.
            if (line.Code.ToUpper() == "DOCUMENTSEARCH")
            {
                return new DocumentSearch(line.LocationCode);
            }
            if (line.Code.ToUpper() == "DOCUMENTSEARCHBLIND")
            {
                return new DocumentSearchBlind(line.LocationCode);
            }
            #endregion

            #region Data editor tasks

            // Each data-editor code names its target class by operation (PICK/RECEIVE), document
            // (TO/SO/PRO/PO/SRO), scope (ALL/ACTIVE/LOCAL/ITEM) and mode
            // (CREATE/BLIND/LIST/LISTPOST). Every one of them passes only LocationCode.
            if (line.Code.ToUpper() == "PICKTOALLCREATE")
            {
                return new PickTransferOrderCreateAll(line.LocationCode);
            }

            if (line.Code.ToUpper() == "PICKTOACTIVECREATE")
            {
                return new PickTransferOrderCreateActive(line.LocationCode);
            }

            if (line.Code.ToUpper() == "PICKTOLOCALCREATE")
            {
                return new PickTransferOrderCreateLocal(line.LocationCode);
            }

            if (line.Code.ToUpper() == "PICKSOALLCREATE")
            {
                return new PickSalesOrderCreateAll(line.LocationCode);
            }

            if (line.Code.ToUpper() == "PICKSOACTIVECREATE")
            {
                return new PickSalesOrderCreateActive(line.LocationCode);
            }

            if (line.Code.ToUpper() == "PICKSOLOCALCREATE")
            {
                return new PickSalesOrderCreateLocal(line.LocationCode);
            }

            if (line.Code.ToUpper() == "PICKPROALLCREATE")
            {
                return new PickPurchaseReturnOrderCreateAll(line.LocationCode);
            }

            if (line.Code.ToUpper() == "PICKPROACTIVECREATE")
            {
                return new PickPurchaseReturnOrderCreateActive(line.LocationCode);
            }

            if (line.Code.ToUpper() == "PICKPROLOCALCREATE")
            {
                return new PickPurchaseReturnOrderCreateLocal(line.LocationCode);
            }
            
            if (line.Code.ToUpper() == "PICKPROACTIVEBLIND")
            {
                return new PickPurchaseReturnOrderActiveBlind(line.LocationCode);
            }

            if (line.Code.ToUpper() == "PICKPROACTIVELIST")
            {
                return new PickPurchaseReturnOrderActiveList(line.LocationCode);
            }
            
            if (line.Code.ToUpper() == "PICKPROALLBLIND")
            {
                return new PickPurchaseReturnOrderAllBlind(line.LocationCode);
            }

            if (line.Code.ToUpper() == "PICKPROALLLIST")
            {
                return new PickPurchaseReturnOrderAllList(line.LocationCode);
            }

            if (line.Code.ToUpper() == "PICKPROALLLISTPOST")
            {
                return new PickPurchaseReturnOrderAllListPost(line.LocationCode);
            }

            if (line.Code.ToUpper() == "PICKPROITEMBLIND")
            {
                return new PickPurchaseReturnOrderItemBlind(line.LocationCode);
            }

            if (line.Code.ToUpper() == "PICKPROITEMLIST")
            {
                return new PickPurchaseReturnOrderItemList(line.LocationCode);
            }
            
            if (line.Code.ToUpper() == "PICKPROLOCALBLIND")
            {
                return new PickPurchaseReturnOrderLocalBlind(line.LocationCode);
            }

            if (line.Code.ToUpper() == "PICKPROLOCALLIST")
            {
                return new PickPurchaseReturnOrderLocalList(line.LocationCode);
            }
            
            if (line.Code.ToUpper() == "PICKSOACTIVEBLIND")
            {
                return new PickSalesOrderActiveBlind(line.LocationCode);
            }

            if (line.Code.ToUpper() == "PICKSOACTIVELIST")
            {
                return new PickSalesOrderActiveList(line.LocationCode);
            }
            
            if (line.Code.ToUpper() == "PICKSOALLBLIND")
            {
                return new PickSalesOrderAllBlind(line.LocationCode);
            }

            if (line.Code.ToUpper() == "PICKSOALLLIST")
            {
                return new PickSalesOrderAllList(line.LocationCode);
            }

            if (line.Code.ToUpper() == "PICKSOALLLISTPOST")
            {
                return new PickSalesOrderAllListPost(line.LocationCode);
            }

            if (line.Code.ToUpper() == "PICKSOITEMBLIND")
            {
                return new PickSalesOrderItemBlind(line.LocationCode);
            }

            if (line.Code.ToUpper() == "PICKSOITEMLIST")
            {
                return new PickSalesOrderItemList(line.LocationCode);
            }
            
            if (line.Code.ToUpper() == "PICKSOLOCALBLIND")
            {
                return new PickSalesOrderLocalBlind(line.LocationCode);
            }

            if (line.Code.ToUpper() == "PICKSOLOCALLIST")
            {
                return new PickSalesOrderLocalList(line.LocationCode);
            }
            
            if (line.Code.ToUpper() == "PICKTOACTIVEBLIND")
            {
                return new PickTransferOrderActiveBlind(line.LocationCode);
            }

            if (line.Code.ToUpper() == "PICKTOACTIVELIST")
            {
                return new PickTransferOrderActiveList(line.LocationCode);
            }
            
            if (line.Code.ToUpper() == "PICKTOALLBLIND")
            {
                return new PickTransferOrderAllBlind(line.LocationCode);
            }

            if (line.Code.ToUpper() == "PICKTOALLLIST")
            {
                return new PickTransferOrderAllList(line.LocationCode);
            }

            if (line.Code.ToUpper() == "PICKTOALLLISTPOST")
            {
                return new PickTransferOrderAllListPost(line.LocationCode);
            }

            if (line.Code.ToUpper() == "PICKTOITEMBLIND")
            {
                return new PickTransferOrderItemBlind(line.LocationCode);
            }

            if (line.Code.ToUpper() == "PICKTOITEMLIST")
            {
                return new PickTransferOrderItemList(line.LocationCode);
            }
            
            if (line.Code.ToUpper() == "PICKTOLOCALBLIND")
            {
                return new PickTransferOrderLocalBlind(line.LocationCode);
            }

            if (line.Code.ToUpper() == "PICKTOLOCALLIST")
            {
                return new PickTransferOrderLocalList(line.LocationCode);
            }

            if (line.Code.ToUpper() == "RECEIVEPOALLCREATE")
            {
                return new ReceivePurchaseOrderCreateAll(line.LocationCode);
            }

            // The comparison uses the literal exactly as written, so only a stored code spelled
            // RECEIVEPOACTIVCREATE reaches this branch.
            if (line.Code.ToUpper() == "RECEIVEPOACTIVCREATE")
            {
                return new ReceivePurchaseOrderCreateActive(line.LocationCode);
            }

            if (line.Code.ToUpper() == "RECEIVEPOLOCALCREATE")
            {
                return new ReceivePurchaseOrderCreateLocal(line.LocationCode);
            }

            if (line.Code.ToUpper() == "RECEIVEPOACTIVEBLIND")
            {
                return new ReceivePurchaseOrderActiveBlind(line.LocationCode);
            }

            if (line.Code.ToUpper() == "RECEIVEPOACTIVELIST")
            {
                return new ReceivePurchaseOrderActiveList(line.LocationCode);
            }
            
            if (line.Code.ToUpper() == "RECEIVEPOALLBLIND")
            {
                return new ReceivePurchaseOrderAllBlind(line.LocationCode);
            }

            if (line.Code.ToUpper() == "RECEIVEPOALLLIST")
            {
                return new ReceivePurchaseOrderAllList(line.LocationCode);
            }

            if (line.Code.ToUpper() == "RECEIVEPOALLLISTPOST")
            {
                return new ReceivePurchaseOrderAllListPost(line.LocationCode);
            }

            if (line.Code.ToUpper() == "RECEIVEPOITEMBLIND")
            {
                return new ReceivePurchaseOrderItemBlind(line.LocationCode);
            }

            if (line.Code.ToUpper() == "RECEIVEPOITEMLIST")
            {
                return new ReceivePurchaseOrderItemList(line.LocationCode);
            }
            
            if (line.Code.ToUpper() == "RECEIVEPOLOCALBLIND")
            {
                return new ReceivePurchaseOrderLocalBlind(line.LocationCode);
            }

            if (line.Code.ToUpper() == "RECEIVEPOLOCALLIST")
            {
                return new ReceivePurchaseOrderLocalList(line.LocationCode);
            }

            // As with the other literals, only a stored code spelled RECEIVESROACTIVEBLIN matches
            // here.
            if (line.Code.ToUpper() == "RECEIVESROACTIVEBLIN")
            {
                return new ReceiveSalesReturnOrderActiveBlind(line.LocationCode);
            }

            if (line.Code.ToUpper() == "RECEIVESROACTIVELIST")
            {
                return new ReceiveSalesReturnOrderActiveList(line.LocationCode);
            }
            
            if (line.Code.ToUpper() == "RECEIVESROALLBLIND")
            {
                return new ReceiveSalesReturnOrderAllBlind(line.LocationCode);
            }

            if (line.Code.ToUpper() == "RECEIVESROALLLIST")
            {
                return new ReceiveSalesReturnOrderAllList(line.LocationCode);
            }

            if (line.Code.ToUpper() == "RECEIVESROALLLISTPOST")
            {
                return new ReceiveSalesReturnOrderAllListPost(line.LocationCode);
            }

            if (line.Code.ToUpper() == "RECEIVESROITEMBLIND")
            {
                return new ReceiveSalesReturnOrderItemBlind(line.LocationCode);
            }

            if (line.Code.ToUpper() == "RECEIVESROITEMLIST")
            {
                return new ReceiveSalesReturnOrderItemList(line.LocationCode);
            }
            
            if (line.Code.ToUpper() == "RECEIVESROLOCALBLIND")
            {
                return new ReceiveSalesReturnOrderLocalBlind(line.LocationCode);
            }

            if (line.Code.ToUpper() == "RECEIVESROLOCALLIST")
            {
                return new ReceiveSalesReturnOrderLocalList(line.LocationCode);
            }
            
            if (line.Code.ToUpper() == "RECEIVETOACTIVEBLIND")
            {
                return new ReceiveTransferOrderActiveBlind(line.LocationCode);
            }

            if (line.Code.ToUpper() == "RECEIVETOACTIVELIST")
            {
                return new ReceiveTransferOrderActiveList(line.LocationCode);
            }
            
            if (line.Code.ToUpper() == "RECEIVETOALLBLIND")
            {
                return new ReceiveTransferOrderAllBlind(line.LocationCode);
            }

            if (line.Code.ToUpper() == "RECEIVETOALLLIST")
            {
                return new ReceiveTransferOrderAllList(line.LocationCode);
            }

            if (line.Code.ToUpper() == "RECEIVETOALLLISTPOST")
            {
                return new ReceiveTransferOrderAllListPost(line.LocationCode);
            }

            if (line.Code.ToUpper() == "RECEIVETOITEMBLIND")
            {
                return new ReceiveTransferOrderItemBlind(line.LocationCode);
            }

            if (line.Code.ToUpper() == "RECEIVETOITEMLIST")
            {
                return new ReceiveTransferOrderItemList(line.LocationCode);
            }
            
            if (line.Code.ToUpper() == "RECEIVETOLOCALBLIND")
            {
                return new ReceiveTransferOrderLocalBlind(line.LocationCode);
            }

            if (line.Code.ToUpper() == "RECEIVETOLOCALLIST")
            {
                return new ReceiveTransferOrderLocalList(line.LocationCode);
            }

            // The ASN list is the only data-editor action that also takes a vendor, passing both
            // LocationCode and VendorId.
            if (line.Code.ToUpper() == "ASN")
            {
                return new ReceiveAsnDocumentList(line.LocationCode, line.VendorId);
            }

            // The customer-order list reuses the line's CardView value as its Filter instead of a
            // dedicated column.
            if (line.Code.ToUpper() == "COPICK")
            {
                var cl = new CustomerOrderList();
                cl.Filter = line.CardView;
                return cl;
            }

            // The web view takes its address from the line's WebViewUrl, the last column in the
            // CreateTable line schema.
            if (line.Code.ToUpper() == "CENTRALWEBVIEW")
            {
                var ws = new CentralWebView();
                ws.Url = line.WebViewUrl;
                return ws;
            }

            if (line.Code.ToUpper() == "SPGCHECK")
            {
                return new ScanPayGoCheck();
            }
            #endregion

            // An unrecognised code still produces an object, so GetNode adds a child node for that
            // line rather than dropping it.
            return new Domain.DataModel.Inventory.Menus.SpecialCase.UnknownActionItem();
		}

        #region menuheader
 
		/// <summary>
		/// Reads one header through MenuHeaderProvider on a fresh Connection, which the using block
		/// disposes. GetNode treats a null result as "menu not found". Any exception from opening
		/// the connection or from the query is rethrown as an InventoryException with
		/// MenuHeaderGetByIdError, keeping the original as the inner exception.
		/// </summary>
		private MenuHeader MenuHeaderGetById(String nodeId)
        {
			MenuHeader menuHeader = null;
			try
			{
				using (Connection conn = new Connection())
				{
					MenuHeaderProvider prov = new MenuHeaderProvider();
					menuHeader = prov.GetById(conn, nodeId);
				}
			}
			catch (Exception ex)
			{
				throw new InventoryException(InventoryErrorCode.MenuHeaderGetByIdError, ex);
			}
			return menuHeader;
        }

        #endregion

        #region menu

        /// <summary>
        /// Reads all lines of one menu through MenuLineProvider on its own Connection. Together
        /// with the header read, visiting one menu opens two connections. The empty list assigned
        /// at the start is replaced by whatever the provider returns. Failures are rethrown as an
        /// InventoryException with MenuLinesGetByMenuIdError and the original exception as inner.
        /// </summary>
        private List<MenuLine> MenuLinesByMenuId(String menuId)
        {
            List<MenuLine> lines = new List<MenuLine>();
			try
			{
				using (Connection conn = new Connection())
				{
					MenuLineProvider prov = new MenuLineProvider();
					lines = prov.GetListById(conn, menuId);
				}
			}
			catch (Exception ex)
			{
				throw new InventoryException(InventoryErrorCode.MenuLinesGetByMenuIdError, ex);
			}
			return lines;
        }

        #endregion

        #endregion
    }
}
