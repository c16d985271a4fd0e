/*
 * Shows a staff member's menu tree one folder at a time and turns each leaf into a screen launch,
 * a dialog or a hand-over to another app. The tree is fetched once through MenuModel, cached in
 * the shared AppData, and then shown in a RecyclerView whose adapter calls back into LoadTreeNode
 * on every row click. LoadTreeNode is the single routing point: a folder replaces the list, the
 * title and the up-button icon, while a leaf goes to LoadScreen, which checks the action item's
 * runtime type in a fixed order. Most document launches go through small helpers that fill an
 * Intent with the same extras (location code, value type, value, process type, document type,
 * input type, caption) and differ in target activity and a few flags. The host activity drives
 * back and home navigation through IsTreeRoot, GoBack and GoHome, which all read selectedNode and
 * so depend on a tree having been shown first.
 */
using System;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Net;
using Android.OS;
using AndroidX.RecyclerView.Widget;
using Android.Views;
using Android.Widget;
using MelriVik.Omni.Domain.DataModel.Base;
using MelriVik.Omni.Domain.DataModel.Base.Setup;
using MelriVik.Omni.Domain.DataModel.Inventory.Documents;
using MelriVik.Omni.Domain.DataModel.Inventory.Menus;
using MelriVik.Omni.Domain.DataModel.Inventory.Menus.ActionItems;
using MelriVik.Omni.GUIExtensions.Android.Dialog;
using Presentation.Activities.Base;
using Presentation.Activities.ItemDocument;
using Presentation.Activities.Lookup;
using Presentation.Activities.MaskList;
using Presentation.Activities.SelectDocument;
using Presentation.Adapters;
using Presentation.Dialogs;
using Presentation.Models;
using Presentation.Utils;
using Presentation.Utils.Utils;
using Presentation.Activities.Utility;
using Presentation.Activities.Document;
using Presentation.Activities.CustomerOrders;
using Presentation.Activities.UnsentWorksheets;
using Presentation.Activities.Central;

namespace Presentation.Activities.Menu
{
    /// <summary>
    /// Main menu screen. Shows one folder of the staff member's menu tree at a time and turns a
    /// leaf's action item into the screen, dialog or app switch it stands for. The tree is cached
    /// in AppData.MenuTree so it is fetched only once per session.
    /// </summary>
    public class MenuFragment : InventoryFragment
    {
        /// <summary>
        /// Declared but not passed to any StartActivity call in this class; every launch here is
        /// fire-and-forget.
        /// </summary>
        private const int SelectDocumentRequestCode = 0;
        /// <summary>
        /// Created in OnCreateView with the host activity and used here only to fetch the menu
        /// tree. LoadScreen builds its own MaskModel for mask lookups instead of going through this
        /// model.
        /// </summary>
        private MenuModel menuModel;
        /// <summary>
        /// The folder currently on screen. It is only ever set to a node whose ActionItem is null,
        /// so it always points at a folder and never at a leaf. It stays null until the first tree
        /// load finishes, so IsTreeRoot, GoBack and GoHome must not be called before then.
        /// </summary>
        private TreeNode selectedNode;
        /// <summary>
        /// Holds the rows of the current folder. LoadTreeNode replaces its items on each folder
        /// change and OnResume asks it to rebind. It is assigned in OnCreateView, which the
        /// fragment lifecycle runs before OnResume, so the call there finds it set.
        /// </summary>
        private MenuAdapter adapter;
        /// <summary>
        /// The list that shows the current folder's children. It is set up once in OnCreateView
        /// with its layout manager, decoration and adapter, and later changes reach it only through
        /// the adapter.
        /// </summary>
        private RecyclerView menuRecyclerView;

        /// <summary>
        /// Factory the host uses to create the menu. No argument bundle is attached, so everything
        /// the fragment needs comes from AppData and the tree fetch, not from saved arguments.
        /// </summary>
        public static MenuFragment NewInstance()
        {
            return new MenuFragment();
        }

        /// <summary>
        /// HasOptionsMenu must be set so OnCreateOptionsMenu runs and the point-of-sale entry can
        /// be added. The model and the adapter are created before the tree is loaded because
        /// LoadTreeNode hands items to the adapter at once.
        /// </summary>
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            HasOptionsMenu = true;
            // The model has to exist before the tree branch below, because LoadMenuTree awaits it
            // right away. It is rebuilt each time the view is created, while the tree itself stays
            // cached in AppData.
            menuModel = new MenuModel(Activity);
            // The view is built before the tree is loaded, so a slow fetch still shows an empty
            // list rather than no view at all.
            var view = Presentation.Utils.Utils.ViewUtils.Inflate(inflater, Resource.Layout.menu, null, true);
            // The inflated layout must contain a RecyclerView with this id. FindViewById returns
            // null otherwise, and the next line would then throw.
            menuRecyclerView = view.FindViewById<RecyclerView>(Resource.Id.menuRecyclerView);
            // A LinearLayoutManager built from only a context lays rows out vertically, one row
            // for each child node of the folder being shown.
            menuRecyclerView.SetLayoutManager(new LinearLayoutManager(Activity));
            // Fixed size is fine here because switching folders replaces the item list but does
            // not resize the RecyclerView itself.
            menuRecyclerView.HasFixedSize = true;
            // The project's default item decoration is added once here. Adding it again on each
            // folder change would stack decorations, so it stays in view setup.
            menuRecyclerView.AddItemDecoration(new DefaultItemDecoration(Activity));
            // Clicks go back through TreeNodeClicked, so a folder opens in place and a leaf
            // launches its action.
            adapter = new MenuAdapter(Activity, TreeNodeClicked);
            // The adapter is attached while it is still empty. Rows appear only when LoadTreeNode
            // calls SetItems, either right below for a cached tree or after the asynchronous fetch
            // finishes.
            menuRecyclerView.SetAdapter(adapter);
            // The first call fetches the tree. Later calls, for example after the view is
            // recreated, reuse the cached tree and start again at its root, not at the last folder
            // shown.
            if (AppData.MenuTree == null)
            {
                // LoadMenuTree is async void and is not awaited, so OnCreateView returns the view
                // at once while the fetch runs behind the progress dialog.
                LoadMenuTree();
            }
            else
            {
                // Going through LoadTreeNode resets selectedNode, the action bar title and the
                // up-button icon to the root, just as a fresh fetch would. Any folder the user had
                // opened before the view was recreated is not restored.
                LoadTreeNode(AppData.MenuTree.Root);
            }
            // The view returned here already has its layout manager and adapter. When the fetch is
            // still running, the framework can still lay out an empty list.
            return view;
        }

        /// <summary>
        /// The list is redrawn on every return from a launched screen, so rows can show any state
        /// that changed while another activity was in front.
        /// </summary>
        public override void OnResume()
        {
            base.OnResume();
            // NotifyDataSetChanged rebinds every row of the same item list. It does not reload the
            // tree or move to another folder, so the user comes back to the folder they left.
            adapter.NotifyDataSetChanged();
        }

        /// <summary>
        /// async void because it is fired from OnCreateView and nothing awaits it. An exception
        /// thrown by GetMenuTree is not caught here, and the progress dialog would then stay open.
        /// </summary>
        private async void LoadMenuTree()
        {
            // The fully qualified name selects the GUI extensions ProgressDialog. Android.App,
            // which is also imported, has a ProgressDialog of its own, and the short name would
            // clash with it.
            var progressDialog = new MelriVik.Omni.GUIExtensions.Android.Dialog.ProgressDialog(Activity);
            progressDialog.SetMessage(Resource.String.loading_menu);
            // Show is called before the await, so the dialog stays up for the whole fetch and the
            // user gets feedback while the list is still empty.
            progressDialog.Show();
            // Waits for the tree of the staff member who is logged in on this terminal. The code
            // after the await resumes on the UI thread, where dialogs and the adapter can be
            // touched.
            var menuTree = await menuModel.GetMenuTree(AppData.Terminal.Staff);
            // The dialog is dismissed before the null check, so it closes both when a tree came
            // back and when the fetch returned null.
            progressDialog.Dismiss();
            // A null tree is not cached and nothing is shown, so the list stays empty and
            // selectedNode stays null. The next OnCreateView will try the fetch again.
            if (menuTree != null)
            {
                // Keeping the tree in the shared AppData lets it outlive this fragment instance.
                // Every later OnCreateView in the session reads it from there instead of fetching
                // again.
                AppData.MenuTree = menuTree;
                // A root with no ActionItem is listed as a folder and becomes selectedNode. A root
                // that carried an ActionItem would be launched by LoadScreen instead, and
                // selectedNode would stay null.
                LoadTreeNode(menuTree.Root);
            }
        }

        /// <summary>
        /// Adapter callback. A click on a row handles folders and leaves the same way as navigation
        /// does.
        /// </summary>
        private void TreeNodeClicked(TreeNode treeNode)
        {
            // Folders and leaves share one path, so a single click either changes the current
            // folder or opens another screen, never both.
            LoadTreeNode(treeNode);
        }

        /// <summary>
        /// A node with no ActionItem is a folder: it becomes the current folder and its children
        /// are listed. A node with an ActionItem is a leaf: it only launches its screen, so the
        /// title, the list and selectedNode stay unchanged.
        /// </summary>
        private void LoadTreeNode(TreeNode node)
        {
            if (node.ActionItem == null)
            {
                // This is the only assignment to selectedNode, so GoBack, GoHome and IsTreeRoot
                // always work from the last folder that was listed, even after a leaf launched
                // another screen.
                selectedNode = node;
                // The action bar title follows the folder name, so it always names the level being
                // browsed.
                Activity.Title = node.Caption;
                // Sub-folders and leaves among the children all become rows, and each row's click
                // comes back through TreeNodeClicked into this same method.
                adapter.SetItems(node.Children);

                // The root gets the menu icon and any deeper level gets the back icon, so the up
                // button's look tells the user whether a step back is possible.
                if (node.Parent == null)
                    SetActivityUpButton(Resource.Drawable.menu);
                else
                    SetActivityUpButton(Resource.Drawable.backMenu);
                // The early return keeps a folder from also reaching LoadScreen below, which would
                // try to dispatch a null action item.
                return;
            }
            // The node caption is passed along because most launches use it as the next screen's
            // title. The mask branches and the document searches take their title from other
            // values.
            LoadScreen(node.ActionItem, node.Caption);
        }

        /// <summary>
        /// Tells the host activity whether back would leave the menu. This needs a loaded tree,
        /// because selectedNode is null until then.
        /// </summary>
        public bool IsTreeRoot()
        {
            // The answer depends only on the parent link: true at the top folder and false at
            // every deeper level, however many children the current folder has.
            if (selectedNode.Parent == null)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// This only has an effect when the host is an InventoryActivity. Any other host keeps its
        /// own action bar as it is.
        /// </summary>
        private void SetActivityUpButton(int resourcesId)
        {
            // SetDisplayHomeAsUpEnabled runs on every folder change, the root included, so the
            // root shows the menu icon in the up position instead of no icon. The swapped
            // indicator is what tells the root apart from deeper levels.
            if (Activity is InventoryActivity)
            {
                (Activity as InventoryActivity).SupportActionBar.SetDisplayHomeAsUpEnabled(true);
                (Activity as InventoryActivity).SupportActionBar.SetHomeAsUpIndicator(resourcesId);
            }
        }

        /// <summary>
        /// Maps each action item type to its target. The first matching check wins and returns, so
        /// the order matters. The `is` checks also match subclasses, while the GetType() == typeof
        /// checks match only the exact type. An item that matches nothing is silently ignored.
        /// </summary>
        private async void LoadScreen(ActionItem actionItem, string caption)
        {
            // Inside namespace Presentation.Activities.Menu, the short name MaskList binds to the
            // Presentation.Activities.MaskList namespace, so the action item type has to be
            // written out in full here and in the as cast below.
            if (actionItem is MelriVik.Omni.Domain.DataModel.Inventory.Menus.ActionItems.MaskList)
            {
                // The as cast cannot yield null here because the is check just passed. The same
                // holds for every cast-after-check pair in this method.
                var maskListActionItem = actionItem as MelriVik.Omni.Domain.DataModel.Inventory.Menus.ActionItems.MaskList;

                var intent = new Intent();
                // Activities.MaskList resolves against the enclosing Presentation namespace. It
                // names the mask list screen and not the action item type with the same short
                // name.
                intent.SetClass(Activity, typeof(Activities.MaskList.MaskListActivity));
                // The mask group is optional. When it is absent the "MaskGroup" extra is left out,
                // so the receiving screen has to cope with it missing.
                if (maskListActionItem.MaskGroup != null)
                    intent.PutExtra("MaskGroup", maskListActionItem.MaskGroup.Id);
                // MaskType is always sent, unlike MaskGroup, so the receiving screen can count on
                // this extra being present.
                intent.PutExtra("MaskType", maskListActionItem.MaskType);
                // Unlike most branches, this caption comes from the action item itself, not from
                // the tree node.
                intent.PutExtra("Caption", maskListActionItem.Caption);
                StartActivity(intent);
                return;
            }
            // This is the only branch that awaits. LoadScreen is async so that the mask can be
            // loaded before the target screen is chosen. Every other branch finishes without
            // yielding.
            if (actionItem is MaskProcess)
            {
                // The mask is looked up by the id stored on the action item. The next screen gets
                // the mask's own Id and Description, not the tree node's caption.
                var mask = await new MaskModel(Activity).MaskGetById((actionItem as MaskProcess).MaskId);
                var intent = new Intent();
                // UseArea picks between the two screens. True opens the counting-area screen, and
                // false opens the journal screen. Both get the same two extras.
                intent.SetClass(Activity, mask.UseArea ? typeof(Presentation.Activities.CountingArea.CountingAreaActivity) : typeof(Presentation.Activities.Journal.JournalActivity));
                intent.PutExtra("MaskId", mask.Id);
                intent.PutExtra("Caption", mask.Description);
                StartActivity(intent);
                return;
            }
            // Item lookup is the only lookup that also passes a location code. The customer and
            // vendor lookups below send just the entity id, the card view setting and the caption.
            if (actionItem is ItemLookup)
            {
                var itemLookupActionItem = actionItem as ItemLookup;
                var intent = new Intent();
                intent.SetClass(Activity, typeof(Presentation.Activities.Lookup.ItemLookupActivity));
                intent.PutExtra("EntityId", itemLookupActionItem.EntityId);
                intent.PutExtra("CardView", itemLookupActionItem.CardView);
                intent.PutExtra("LocationCode", itemLookupActionItem.LocationCode);
                intent.PutExtra("Caption", caption);
                StartActivity(intent);
                return;
            }
            // The as cast is safe after the is check. Only EntityId and CardView are read from the
            // item.
            if (actionItem is CustomerLookup)
            {
                var customerLookupActionItem = actionItem as CustomerLookup;
                var intent = new Intent();
                intent.SetClass(Activity, typeof(Presentation.Activities.Lookup.CustomerLookupActivity));
                intent.PutExtra("EntityId", customerLookupActionItem.EntityId);
                intent.PutExtra("CardView", customerLookupActionItem.CardView);
                intent.PutExtra("Caption", caption);
                StartActivity(intent);
                return;
            }
            // This has the same three extras as the customer lookup. Only the target activity
            // differs.
            if (actionItem is VendorLookup)
            {
                var vendorLookupActionItem = actionItem as VendorLookup;
                var intent = new Intent();
                intent.SetClass(Activity, typeof(Presentation.Activities.Lookup.VendorLookupActivity));
                intent.PutExtra("EntityId", vendorLookupActionItem.EntityId);
                intent.PutExtra("CardView", vendorLookupActionItem.CardView);
                intent.PutExtra("Caption", caption);
                StartActivity(intent);
                return;
            }
            // Both replication paths go back through the login screen. ClearTop together with
            // SingleTop reuses an existing login activity and drops every screen above it, this
            // menu included.
            if (actionItem is MasterDataUpdate)
            {
                // The item is captured by the button handler, so its UpdateType is read when the
                // user confirms, not when the dialog is built.
                var masterDataUpdateActionItem = actionItem as MasterDataUpdate;
                // The AndroidX AppCompat AlertDialog is named in full because Android.App, which
                // is also imported, has an AlertDialog of its own.
                var builder = new AndroidX.AppCompat.App.AlertDialog.Builder(Activity);
                builder.SetMessage(Resource.String.update_replication_question);
                // Nothing is launched until the positive button is pressed. LoadScreen itself
                // returns right after Show.
                builder.SetPositiveButton(Resource.String.replicate, (sender, args) =>
                {
                    // Incremental sets "UpdateReplication". Every other UpdateType value falls
                    // through to a full replication.
                    if (masterDataUpdateActionItem.UpdateType == DataUpdateType.Incremental)
                    {
                        var intent = new Intent();
                        // The extra is put before SetClass. The order of these calls does not
                        // matter, because each one only fills in the same Intent before it is
                        // started.
                        intent.PutExtra("UpdateReplication", true);
                        intent.SetClass(Activity, typeof(Presentation.Activities.Login.LoginActivity));
                        intent.AddFlags(ActivityFlags.ClearTop);
                        intent.AddFlags(ActivityFlags.SingleTop);
                        StartActivity(intent);
                    }
                    else
                    {
                        var intent = new Intent();
                        intent.PutExtra("FullReplication", true);
                        intent.SetClass(Activity, typeof(Presentation.Activities.Login.LoginActivity));
                        intent.AddFlags(ActivityFlags.ClearTop);
                        intent.AddFlags(ActivityFlags.SingleTop);
                        StartActivity(intent);
                    }
                });
                // Cancel has an empty handler, so the dialog just closes and nothing is
                // replicated.
                builder.SetNegativeButton(Resource.String.cancel, (sender, args) =>
                {
                });
                // Show returns at once, so LoadScreen finishes while the dialog is still waiting
                // for the user.
                builder.Show();
                return;
            }
            // An exact type match, so a subclass of CustomerVendorDataUpdate would not get here
            // and would fall through to the checks below.
            if (actionItem.GetType() == typeof(CustomerVendorDataUpdate))
            {
                // Only UpdateType is read from this item, inside the button handler, exactly as in
                // the master data branch.
                var masterDataUpdateActionItem = actionItem as CustomerVendorDataUpdate;
                var builder = new AndroidX.AppCompat.App.AlertDialog.Builder(Activity);
                // It uses the same question and button texts as the master data branch. Only the
                // extras put on the login intent differ.
                builder.SetMessage(Resource.String.update_replication_question);
                builder.SetPositiveButton(Resource.String.replicate, (sender, args) =>
                {
                    // This mirrors the master data branch but uses the customer/vendor flags.
                    // Incremental sets the update flag, and anything else sets the full flag.
                    if (masterDataUpdateActionItem.UpdateType == DataUpdateType.Incremental)
                    {
                        var intent = new Intent();
                        // The customer/vendor flags are separate keys from the master data ones,
                        // so the login screen can tell the two replication scopes apart.
                        intent.PutExtra("CustomerVendorUpdateReplication", true);
                        intent.SetClass(Activity, typeof(Presentation.Activities.Login.LoginActivity));
                        intent.AddFlags(ActivityFlags.ClearTop);
                        intent.AddFlags(ActivityFlags.SingleTop);
                        StartActivity(intent);
                    }
                    else
                    {
                        var intent = new Intent();
                        intent.PutExtra("CustomerVendorFullReplication", true);
                        intent.SetClass(Activity, typeof(Presentation.Activities.Login.LoginActivity));
                        intent.AddFlags(ActivityFlags.ClearTop);
                        intent.AddFlags(ActivityFlags.SingleTop);
                        StartActivity(intent);
                    }
                });
                // The empty handler only adds a cancel button. Pressing it closes the dialog and
                // nothing is replicated.
                builder.SetNegativeButton(Resource.String.cancel, (sender, args) =>
                {
                });
                builder.Show();
                return;
            }
            // ChangeStore, WhoAmI, UnsentDocuments and UnsentWorksheets use exact type checks, and
            // each sends only the caption to its screen.
            if (actionItem.GetType() == typeof(ChangeStore))
            {
                var intent = new Intent();
                intent.SetClass(Activity, typeof(Presentation.Activities.Utility.StoreSelectionActivity));
                intent.PutExtra("Caption", caption);
                StartActivity(intent);
                return;
            }
            // Exact type match, so a subclass of WhoAmI would not open this screen and would fall
            // through to the later checks.
            if (actionItem.GetType() == typeof(WhoAmI))
            {
                var intent = new Intent();
                intent.SetClass(Activity, typeof(Presentation.Activities.Utility.WhoAmIActivity));
                intent.PutExtra("Caption", caption);
                StartActivity(intent);
                return;
            }
            // UnsentDocuments and UnsentWorksheets open two separate screens, both in the
            // UnsentWorksheets activities namespace.
            if (actionItem.GetType() == typeof(UnsentDocuments))
            {
                var intent = new Intent();
                intent.SetClass(Activity, typeof(Presentation.Activities.UnsentWorksheets.UnsentDocumentsActivity));
                intent.PutExtra("Caption", caption);
                StartActivity(intent);
                return;
            }
            // The full name is needed because the short name UnsentWorksheets binds to the
            // Presentation.Activities.UnsentWorksheets namespace from inside this namespace.
            if (actionItem.GetType() == typeof(MelriVik.Omni.Domain.DataModel.Inventory.Menus.ActionItems.UnsentWorksheets))
            {
                var intent = new Intent();
                intent.SetClass(Activity, typeof(Presentation.Activities.UnsentWorksheets.UnsentWorksheetsActivity));
                intent.PutExtra("Caption", caption);
                StartActivity(intent);
                return;
            }
            // This is an is check again, so a subclass of DataRetrieval also lands here.
            if (actionItem is DataRetrieval)
            {
                var intent = new Intent();
                intent.SetClass(Activity, typeof(Presentation.Activities.Utility.DataRetrievalActivity));
                intent.PutExtra("Caption", caption);
                StartActivity(intent);
                return;
            }
            // Only shows a confirmation. The OK handler is empty, so choosing this item performs
            // no action beyond the dialog.
            if (actionItem is MaintainDb)
            {
                // Only a positive button is set, unlike the replication dialogs, which also offer
                // cancel.
                var builder = new AndroidX.AppCompat.App.AlertDialog.Builder(Activity);
                builder.SetMessage(Resource.String.maintain_db_confirmation);
                builder.SetPositiveButton(Resource.String.ok, (sender, args) =>
                {
                });
                builder.Show();
                return;
            }
            // The caption becomes the dialog title. The document id the user finds becomes both
            // the document to open and the title of the next screen.
            if (actionItem is DocumentSearch)
            {
                // DocumentSearchDialog calls this lambda with the id the user settles on. The
                // intent is built only then, long after LoadScreen has returned.
                var documentSearchDialog = new DocumentSearchDialog((documentId) =>
                {
                    var intent = new Intent();
                    intent.SetClass(Activity, typeof(Presentation.Activities.Document.DocumentActivity));
                    intent.PutExtra("DocumentId", documentId);
                    // The search opens the document in item-list mode, while the blind variant
                    // below differs only in this input type.
                    intent.PutExtra("InputType", (int)DocumentInputType.ItemList);
                    // IsSearch is set only by the two search branches. No other launch in this
                    // class sends it, so the document screen can tell that it was reached through
                    // a search.
                    intent.PutExtra("IsSearch", true);
                    intent.PutExtra("Caption", documentId);
                    StartActivity(intent);
                });
                documentSearchDialog.Show(Activity, caption);
                return;
            }
            if (actionItem is DocumentSearchBlind)
            {
                var documentSearchDialog = new DocumentSearchDialog((documentId) =>
                {
                    var intent = new Intent();
                    intent.SetClass(Activity, typeof(Presentation.Activities.Document.DocumentActivity));
                    intent.PutExtra("DocumentId", documentId);
                    intent.PutExtra("InputType", (int)DocumentInputType.Blind);
                    intent.PutExtra("IsSearch", true);
                    intent.PutExtra("Caption", documentId);
                    StartActivity(intent);
                });
                documentSearchDialog.Show(Activity, caption);
                return;
            }
            // Each Create variant picks the target from the pick type. Purchase return orders go
            // to the Vendor value type, sales orders to Customer, and transfer orders to Location.
            if (actionItem is PickPurchaseReturnOrderCreateAll)
            {
                // Only LocationCode is read from a create item. The value type comes from which
                // branch matched, not from the item.
                var pickPurchaseReturnOrderActionItem = actionItem as PickPurchaseReturnOrderCreateAll;
                // For example, a PickPurchaseReturnOrderCreateAll item opens the document selector
                // with ValueType Vendor, an empty Value, DocumentType Order, InputType Select, the
                // item's LocationCode and the node caption.
                PickCreateAll(pickPurchaseReturnOrderActionItem.LocationCode, DocumentValueType.Vendor, caption);
                return;
            }
            if (actionItem is PickPurchaseReturnOrderCreateActive)
            {
                var pickPurchaseReturnOrderActionItem = actionItem as PickPurchaseReturnOrderCreateActive;
                PickCreateActive(pickPurchaseReturnOrderActionItem.LocationCode, DocumentValueType.Vendor, caption);
                return;
            }
            // The Local variants go to a value-type screen (vendor, customer or location) chosen
            // inside PickCreateLocal, not to a document selector.
            if (actionItem is PickPurchaseReturnOrderCreateLocal)
            {
                var pickPurchaseReturnOrderActionItem = actionItem as PickPurchaseReturnOrderCreateLocal;
                PickCreateLocal(pickPurchaseReturnOrderActionItem.LocationCode, DocumentValueType.Vendor, caption);
                return;
            }
            if (actionItem is PickSalesOrderCreateAll)
            {
                var pickSalesOrderActionItem = actionItem as PickSalesOrderCreateAll;
                PickCreateAll(pickSalesOrderActionItem.LocationCode, DocumentValueType.Customer, caption);
                return;
            }
            if (actionItem is PickSalesOrderCreateActive)
            {
                var pickSalesOrderActionItem = actionItem as PickSalesOrderCreateActive;
                PickCreateActive(pickSalesOrderActionItem.LocationCode, DocumentValueType.Customer, caption);
                return;
            }
            if (actionItem is PickSalesOrderCreateLocal)
            {
                var pickSalesOrderActionItem = actionItem as PickSalesOrderCreateLocal;
                PickCreateLocal(pickSalesOrderActionItem.LocationCode, DocumentValueType.Customer, caption);
                return;
            }
            if (actionItem is PickTransferOrderCreateAll)
            {
                var pickTransferOrderActionItem = actionItem as PickTransferOrderCreateAll;
                PickCreateAll(pickTransferOrderActionItem.LocationCode, DocumentValueType.Location, caption);
                return;
            }
            if (actionItem is PickTransferOrderCreateActive)
            {
                var pickTransferOrderActionItem = actionItem as PickTransferOrderCreateActive;
                PickCreateActive(pickTransferOrderActionItem.LocationCode, DocumentValueType.Location, caption);
                return;
            }
            if (actionItem is PickTransferOrderCreateLocal)
            {
                var pickTransferOrderActionItem = actionItem as PickTransferOrderCreateLocal;
                PickCreateLocal(pickTransferOrderActionItem.LocationCode, DocumentValueType.Location, caption);
                return;
            }
            // The Blind/List pairs differ only in the input type passed on. List maps to ItemList.
            if (actionItem is PickPurchaseReturnOrderAllBlind)
            {
                // From here on, each branch reads only LocationCode and chooses the helper and the
                // input type from the item's class: Blind passes DocumentInputType.Blind and List
                // passes ItemList.
                var actionItemValue = actionItem as PickPurchaseReturnOrderAllBlind;
                PickPurchaseReturnOrderAll(actionItemValue.LocationCode, DocumentInputType.Blind, caption);
                return;
            }
            if (actionItem is PickPurchaseReturnOrderAllList)
            {
                var actionItemValue = actionItem as PickPurchaseReturnOrderAllList;
                PickPurchaseReturnOrderAll(actionItemValue.LocationCode, DocumentInputType.ItemList, caption);
                return;
            }
            if (actionItem is PickPurchaseReturnOrderActiveBlind)
            {
                var actionItemValue = actionItem as PickPurchaseReturnOrderActiveBlind;
                PickPurchaseReturnOrderActive(actionItemValue.LocationCode, DocumentInputType.Blind, caption);
                return;
            }
            if (actionItem is PickPurchaseReturnOrderActiveList)
            {
                var actionItemValue = actionItem as PickPurchaseReturnOrderActiveList;
                PickPurchaseReturnOrderActive(actionItemValue.LocationCode, DocumentInputType.ItemList, caption);
                return;
            }
            // The Item variants open the item document screen, which gets no DocumentType extra.
            if (actionItem is PickPurchaseReturnOrderItemBlind)
            {
                var actionItemValue = actionItem as PickPurchaseReturnOrderItemBlind;
                PickPurchaseReturnOrderItem(actionItemValue.LocationCode, DocumentInputType.Blind, caption);
                return;
            }
            if (actionItem is PickPurchaseReturnOrderItemList)
            {
                var actionItemValue = actionItem as PickPurchaseReturnOrderItemList;
                PickPurchaseReturnOrderItem(actionItemValue.LocationCode, DocumentInputType.ItemList, caption);
                return;
            }
            if (actionItem is PickPurchaseReturnOrderLocalBlind)
            {
                var actionItemValue = actionItem as PickPurchaseReturnOrderLocalBlind;
                PickPurchaseReturnOrderLocal(actionItemValue.LocationCode, DocumentInputType.Blind, caption);
                return;
            }
            if (actionItem is PickPurchaseReturnOrderLocalList)
            {
                var actionItemValue = actionItem as PickPurchaseReturnOrderLocalList;
                PickPurchaseReturnOrderLocal(actionItemValue.LocationCode, DocumentInputType.ItemList, caption);
                return;
            }
            // A Post item exists only as an item-list variant, so it always passes ItemList.
            if (actionItem is PickPurchaseReturnOrderAllListPost)
            {
                var actionItemValue = actionItem as PickPurchaseReturnOrderAllListPost;
                PickPurchaseReturnOrderAllPost(actionItemValue.LocationCode, DocumentInputType.ItemList, caption);
                return;
            }
            // The sales order branches repeat the purchase return pattern with helpers that fix
            // ValueType to Customer.
            if (actionItem is PickSalesOrderAllBlind)
            {
                var actionItemValue = actionItem as PickSalesOrderAllBlind;
                PickSalesOrderAll(actionItemValue.LocationCode, DocumentInputType.Blind, caption);
                return;
            }
            if (actionItem is PickSalesOrderAllList)
            {
                var actionItemValue = actionItem as PickSalesOrderAllList;
                PickSalesOrderAll(actionItemValue.LocationCode, DocumentInputType.ItemList, caption);
                return;
            }
            if (actionItem is PickSalesOrderActiveBlind)
            {
                var actionItemValue = actionItem as PickSalesOrderActiveBlind;
                PickSalesOrderActive(actionItemValue.LocationCode, DocumentInputType.Blind, caption);
                return;
            }
            // For example, a PickSalesOrderActiveList item opens the active-document selector with
            // ValueType Customer, an empty Value, process type PickUp, DocumentType All, InputType
            // ItemList, its own LocationCode and the node caption.
            if (actionItem is PickSalesOrderActiveList)
            {
                var actionItemValue = actionItem as PickSalesOrderActiveList;
                PickSalesOrderActive(actionItemValue.LocationCode, DocumentInputType.ItemList, caption);
                return;
            }
            if (actionItem is PickSalesOrderItemBlind)
            {
                var actionItemValue = actionItem as PickSalesOrderItemBlind;
                PickSalesOrderItem(actionItemValue.LocationCode, DocumentInputType.Blind, caption);
                return;
            }
            if (actionItem is PickSalesOrderItemList)
            {
                var actionItemValue = actionItem as PickSalesOrderItemList;
                PickSalesOrderItem(actionItemValue.LocationCode, DocumentInputType.ItemList, caption);
                return;
            }
            if (actionItem is PickSalesOrderLocalBlind)
            {
                var actionItemValue = actionItem as PickSalesOrderLocalBlind;
                PickSalesOrderLocal(actionItemValue.LocationCode, DocumentInputType.Blind, caption);
                return;
            }
            if (actionItem is PickSalesOrderLocalList)
            {
                var actionItemValue = actionItem as PickSalesOrderLocalList;
                PickSalesOrderLocal(actionItemValue.LocationCode, DocumentInputType.ItemList, caption);
                return;
            }
            if (actionItem is PickSalesOrderAllListPost)
            {
                var actionItemValue = actionItem as PickSalesOrderAllListPost;
                PickSalesOrderAllPost(actionItemValue.LocationCode, DocumentInputType.ItemList, caption);
                return;
            }
            // The transfer order branches follow the same pattern, with helpers that fix ValueType
            // to Location.
            if (actionItem is PickTransferOrderAllBlind)
            {
                var actionItemValue = actionItem as PickTransferOrderAllBlind;
                PickTransferOrderAll(actionItemValue.LocationCode, DocumentInputType.Blind, caption);
                return;
            }
            if (actionItem is PickTransferOrderAllList)
            {
                var actionItemValue = actionItem as PickTransferOrderAllList;
                PickTransferOrderAll(actionItemValue.LocationCode, DocumentInputType.ItemList, caption);
                return;
            }
            if (actionItem is PickTransferOrderActiveBlind)
            {
                var actionItemValue = actionItem as PickTransferOrderActiveBlind;
                PickTransferOrderActive(actionItemValue.LocationCode, DocumentInputType.Blind, caption);
                return;
            }
            if (actionItem is PickTransferOrderActiveList)
            {
                var actionItemValue = actionItem as PickTransferOrderActiveList;
                PickTransferOrderActive(actionItemValue.LocationCode, DocumentInputType.ItemList, caption);
                return;
            }
            if (actionItem is PickTransferOrderItemBlind)
            {
                var actionItemValue = actionItem as PickTransferOrderItemBlind;
                PickTransferOrderItem(actionItemValue.LocationCode, DocumentInputType.Blind, caption);
                return;
            }
            if (actionItem is PickTransferOrderItemList)
            {
                var actionItemValue = actionItem as PickTransferOrderItemList;
                PickTransferOrderItem(actionItemValue.LocationCode, DocumentInputType.ItemList, caption);
                return;
            }
            if (actionItem is PickTransferOrderLocalBlind)
            {
                var actionItemValue = actionItem as PickTransferOrderLocalBlind;
                PickTransferOrderLocal(actionItemValue.LocationCode, DocumentInputType.Blind, caption);
                return;
            }
            if (actionItem is PickTransferOrderLocalList)
            {
                var actionItemValue = actionItem as PickTransferOrderLocalList;
                PickTransferOrderLocal(actionItemValue.LocationCode, DocumentInputType.ItemList, caption);
                return;
            }
            if (actionItem is PickTransferOrderAllListPost)
            {
                var actionItemValue = actionItem as PickTransferOrderAllListPost;
                PickTransferOrderAllPost(actionItemValue.LocationCode, DocumentInputType.ItemList, caption);
                return;
            }
            // The fully qualified name is needed in the `is` check because a private method in
            // this class has the same name as the action item type.
            if (actionItem is MelriVik.Omni.Domain.DataModel.Inventory.Menus.ActionItems.ReceivePurchaseOrderCreateAll)
            {
                // After as, only a type can appear, so here the short name resolves to the action
                // item type and not to the method. Only the is check needed the full name.
                var actionItemValue = actionItem as ReceivePurchaseOrderCreateAll;
                // By contrast, this call names the private method of the same name, which takes no
                // input type because the create launches always use Select.
                ReceivePurchaseOrderCreateAll(actionItemValue.LocationCode, caption);
                return;
            }
            if (actionItem is MelriVik.Omni.Domain.DataModel.Inventory.Menus.ActionItems.ReceivePurchaseOrderCreateActive)
            {
                var actionItemValue = actionItem as ReceivePurchaseOrderCreateActive;
                ReceivePurchaseOrderCreateActive(actionItemValue.LocationCode, caption);
                return;
            }
            if (actionItem is MelriVik.Omni.Domain.DataModel.Inventory.Menus.ActionItems.ReceivePurchaseOrderCreateLocal)
            {
                var actionItemValue = actionItem as ReceivePurchaseOrderCreateLocal;
                ReceivePurchaseOrderCreateLocal(actionItemValue.LocationCode, caption);
                return;
            }
            // The receive Blind/List pairs mirror the pick ones, but their helpers send process
            // type Receive, and some of them also send IsReceivePO.
            if (actionItem is ReceivePurchaseOrderAllBlind)
            {
                var actionItemValue = actionItem as ReceivePurchaseOrderAllBlind;
                ReceivePurchaseOrderAll(actionItemValue.LocationCode, DocumentInputType.Blind, caption);
                return;
            }
            if (actionItem is ReceivePurchaseOrderAllList)
            {
                var actionItemValue = actionItem as ReceivePurchaseOrderAllList;
                ReceivePurchaseOrderAll(actionItemValue.LocationCode, DocumentInputType.ItemList, caption);
                return;
            }
            if (actionItem is ReceivePurchaseOrderActiveBlind)
            {
                var actionItemValue = actionItem as ReceivePurchaseOrderActiveBlind;
                ReceivePurchaseOrderActive(actionItemValue.LocationCode, DocumentInputType.Blind, caption);
                return;
            }
            if (actionItem is ReceivePurchaseOrderActiveList)
            {
                var actionItemValue = actionItem as ReceivePurchaseOrderActiveList;
                ReceivePurchaseOrderActive(actionItemValue.LocationCode, DocumentInputType.ItemList, caption);
                return;
            }
            if (actionItem is ReceivePurchaseOrderItemBlind)
            {
                var actionItemValue = actionItem as ReceivePurchaseOrderItemBlind;
                ReceivePurchaseOrderItem(actionItemValue.LocationCode, DocumentInputType.Blind, caption);
                return;
            }
            if (actionItem is ReceivePurchaseOrderItemList)
            {
                var actionItemValue = actionItem as ReceivePurchaseOrderItemList;
                ReceivePurchaseOrderItem(actionItemValue.LocationCode, DocumentInputType.ItemList, caption);
                return;
            }
            if (actionItem is ReceivePurchaseOrderLocalBlind)
            {
                var actionItemValue = actionItem as ReceivePurchaseOrderLocalBlind;
                ReceivePurchaseOrderLocal(actionItemValue.LocationCode, DocumentInputType.Blind, caption);
                return;
            }
            if (actionItem is ReceivePurchaseOrderLocalList)
            {
                var actionItemValue = actionItem as ReceivePurchaseOrderLocalList;
                ReceivePurchaseOrderLocal(actionItemValue.LocationCode, DocumentInputType.ItemList, caption);
                return;
            }
            if (actionItem is ReceivePurchaseOrderAllListPost)
            {
                var actionItemValue = actionItem as ReceivePurchaseOrderAllListPost;
                ReceivePurchaseOrderAllPost(actionItemValue.LocationCode, DocumentInputType.ItemList, caption);
                return;
            }
            // The sales return receive branches use Customer helpers. Whether IsReceivePO is sent,
            // and with which value, depends on the helper, as their own comments note.
            if (actionItem is ReceiveSalesReturnOrderAllBlind)
            {
                var actionItemValue = actionItem as ReceiveSalesReturnOrderAllBlind;
                ReceiveSalesReturnOrderAll(actionItemValue.LocationCode, DocumentInputType.Blind, caption);
                return;
            }
            if (actionItem is ReceiveSalesReturnOrderAllList)
            {
                var actionItemValue = actionItem as ReceiveSalesReturnOrderAllList;
                ReceiveSalesReturnOrderAll(actionItemValue.LocationCode, DocumentInputType.ItemList, caption);
                return;
            }
            if (actionItem is ReceiveSalesReturnOrderActiveBlind)
            {
                var actionItemValue = actionItem as ReceiveSalesReturnOrderActiveBlind;
                ReceiveSalesReturnOrderActive(actionItemValue.LocationCode, DocumentInputType.Blind, caption);
                return;
            }
            if (actionItem is ReceiveSalesReturnOrderActiveList)
            {
                var actionItemValue = actionItem as ReceiveSalesReturnOrderActiveList;
                ReceiveSalesReturnOrderActive(actionItemValue.LocationCode, DocumentInputType.ItemList, caption);
                return;
            }
            if (actionItem is ReceiveSalesReturnOrderItemBlind)
            {
                var actionItemValue = actionItem as ReceiveSalesReturnOrderItemBlind;
                ReceiveSalesReturnOrderItem(actionItemValue.LocationCode, DocumentInputType.Blind, caption);
                return;
            }
            if (actionItem is ReceiveSalesReturnOrderItemList)
            {
                var actionItemValue = actionItem as ReceiveSalesReturnOrderItemList;
                ReceiveSalesReturnOrderItem(actionItemValue.LocationCode, DocumentInputType.ItemList, caption);
                return;
            }
            if (actionItem is ReceiveSalesReturnOrderLocalBlind)
            {
                var actionItemValue = actionItem as ReceiveSalesReturnOrderLocalBlind;
                ReceiveSalesReturnOrderLocal(actionItemValue.LocationCode, DocumentInputType.Blind, caption);
                return;
            }
            if (actionItem is ReceiveSalesReturnOrderLocalList)
            {
                var actionItemValue = actionItem as ReceiveSalesReturnOrderLocalList;
                ReceiveSalesReturnOrderLocal(actionItemValue.LocationCode, DocumentInputType.ItemList, caption);
                return;
            }
            if (actionItem is ReceiveSalesReturnOrderAllListPost)
            {
                var actionItemValue = actionItem as ReceiveSalesReturnOrderAllListPost;
                ReceiveSalesReturnOrderAllPost(actionItemValue.LocationCode, DocumentInputType.ItemList, caption);
                return;
            }
            // The transfer receive branches use Location helpers, with the same split of
            // IsReceivePO values as the sales return ones.
            if (actionItem is ReceiveTransferOrderAllBlind)
            {
                var actionItemValue = actionItem as ReceiveTransferOrderAllBlind;
                ReceiveTransferOrderAll(actionItemValue.LocationCode, DocumentInputType.Blind, caption);
                return;
            }
            if (actionItem is ReceiveTransferOrderAllList)
            {
                var actionItemValue = actionItem as ReceiveTransferOrderAllList;
                ReceiveTransferOrderAll(actionItemValue.LocationCode, DocumentInputType.ItemList, caption);
                return;
            }
            if (actionItem is ReceiveTransferOrderActiveBlind)
            {
                var actionItemValue = actionItem as ReceiveTransferOrderActiveBlind;
                ReceiveTransferOrderActive(actionItemValue.LocationCode, DocumentInputType.Blind, caption);
                return;
            }
            if (actionItem is ReceiveTransferOrderActiveList)
            {
                var actionItemValue = actionItem as ReceiveTransferOrderActiveList;
                ReceiveTransferOrderActive(actionItemValue.LocationCode, DocumentInputType.ItemList, caption);
                return;
            }
            if (actionItem is ReceiveTransferOrderItemBlind)
            {
                var actionItemValue = actionItem as ReceiveTransferOrderItemBlind;
                ReceiveTransferOrderItem(actionItemValue.LocationCode, DocumentInputType.Blind, caption);
                return;
            }
            if (actionItem is ReceiveTransferOrderItemList)
            {
                var actionItemValue = actionItem as ReceiveTransferOrderItemList;
                ReceiveTransferOrderItem(actionItemValue.LocationCode, DocumentInputType.ItemList, caption);
                return;
            }
            if (actionItem is ReceiveTransferOrderLocalBlind)
            {
                var actionItemValue = actionItem as ReceiveTransferOrderLocalBlind;
                ReceiveTransferOrderLocal(actionItemValue.LocationCode, DocumentInputType.Blind, caption);
                return;
            }
            if (actionItem is ReceiveTransferOrderLocalList)
            {
                var actionItemValue = actionItem as ReceiveTransferOrderLocalList;
                ReceiveTransferOrderLocal(actionItemValue.LocationCode, DocumentInputType.ItemList, caption);
                return;
            }
            if (actionItem is ReceiveTransferOrderAllListPost)
            {
                var actionItemValue = actionItem as ReceiveTransferOrderAllListPost;
                ReceiveTransferOrderAllPost(actionItemValue.LocationCode, DocumentInputType.ItemList, caption);
                return;
            }
            // ASN documents have their own screen and do not go through the document selectors. It
            // gets the caption, a vendor and a location code.
            if (actionItem is ReceiveAsnDocumentList)
            {
                var actionItemValue = actionItem as ReceiveAsnDocumentList;

                var intent = new Intent();
                intent.SetClass(Activity, typeof(Presentation.Activities.AsnDocuments.AsnDocumentActivity));
                intent.PutExtra("Caption", caption);
                // The item's VendorNo is sent under the key "VendorId", so the receiving screen
                // has to read that key.
                intent.PutExtra("VendorId", actionItemValue.VendorNo);
                // LocationCode comes from the action item, as in the other document launches, not
                // from the tree node.
                intent.PutExtra("LocationCode", actionItemValue.LocationCode);
                StartActivity(intent);
                return;
            }
            if (actionItem is CustomerOrderList)
            {
                var actionItemValue = actionItem as CustomerOrderList;

                var intent = new Intent();
                intent.SetClass(Activity, typeof(Presentation.Activities.CustomerOrders.CustomerOrderActivity));

                intent.PutExtra("Caption", caption);
                // The action item's Filter is passed on unchanged, and this screen gets no
                // location code.
                intent.PutExtra("Filter", actionItemValue.Filter);
                StartActivity(intent);
                return;
            }
            if (actionItem is CentralWebView)
            {
                var actionItemValue = actionItem as CentralWebView;

                var intent = new Intent();
                intent.SetClass(Activity, typeof(Presentation.Activities.Central.CentralActivity));

                intent.PutExtra("Caption", caption);
                // The Url is taken from the action item as it is and handed to the central screen
                // together with the caption.
                intent.PutExtra("Url", actionItemValue.Url);
                StartActivity(intent);
                return;
            }
            // ScanPayGoCheck is the last check and sends only the caption. An item that reaches
            // past it ends the method without launching anything.
            if (actionItem is ScanPayGoCheck)
            {
                var intent = new Intent();
                intent.SetClass(Activity, typeof(Presentation.Activities.SpgCheck.SpgCheckActivity));
                intent.PutExtra("Caption", caption);
                StartActivity(intent);
                return;
            }
        }

        /// <summary>
        /// Starts picking from a chosen order. Value is empty, so no customer, vendor or location
        /// filter is set beforehand. DocumentType Order and InputType Select both stay fixed
        /// whatever the caller passes.
        /// </summary>
        private void PickCreateAll(string locationCode, DocumentValueType valueType, string caption)
        {
            var intent = new Intent();
            intent.SetClass(Activity, typeof(Presentation.Activities.SelectDocument.SelectDocumentActivity));
            intent.PutExtra("LocationCode", locationCode);
            intent.PutExtra("ValueType", (int)valueType);
            intent.PutExtra("Value", string.Empty);
            intent.PutExtra("DocumentProcessType", (int)DocumentProcessType.PickUp);
            intent.PutExtra("DocumentType", (int)DocumentType.Order);
            intent.PutExtra("InputType", (int)DocumentInputType.Select);
            intent.PutExtra("Caption", caption);
            StartActivity(intent);
        }

        /// <summary>
        /// This has the same extras as PickCreateAll but opens the active-document selector.
        /// DocumentType Order and InputType Select are fixed here as well.
        /// </summary>
        private void PickCreateActive(string locationCode, DocumentValueType valueType, string caption)
        {
            var intent = new Intent();
            intent.SetClass(Activity, typeof(Presentation.Activities.SelectActiveDocument.SelectActiveDocumentActivity));
            intent.PutExtra("LocationCode", locationCode);
            intent.PutExtra("ValueType", (int)valueType);
            intent.PutExtra("Value", string.Empty);
            intent.PutExtra("DocumentProcessType", (int)DocumentProcessType.PickUp);
            intent.PutExtra("DocumentType", (int)DocumentType.Order);
            intent.PutExtra("InputType", (int)DocumentInputType.Select);
            intent.PutExtra("Caption", caption);
            StartActivity(intent);
        }

        /// <summary>
        /// The target screen depends on valueType. Any value other than Customer, Vendor or
        /// Location leaves the intent with no class set, and StartActivity would then have no
        /// component to launch.
        /// </summary>
        private void PickCreateLocal(string locationCode, DocumentValueType valueType, string caption)
        {
            // The Pick branches in LoadScreen call this only with Customer, Vendor or Location, so
            // one of the three SetClass calls runs for those callers.
            var intent = new Intent();
            if (valueType == DocumentValueType.Customer)
            {
                intent.SetClass(Activity, typeof(Presentation.Activities.CustomerDocument.CustomerDocumentActivity));
            }
            else if (valueType == DocumentValueType.Vendor)
            {
                intent.SetClass(Activity, typeof(Presentation.Activities.VendorDocument.VendorDocumentActivity));
            }
            else if (valueType == DocumentValueType.Location)
            {
                intent.SetClass(Activity, typeof(Presentation.Activities.LocationDocument.LocationDocumentActivity));
            }
            intent.PutExtra("LocationCode", locationCode);
            intent.PutExtra("ValueType", (int)valueType);
            // "Value" is not sent here, unlike the select-document launches.
            intent.PutExtra("DocumentProcessType", (int)DocumentProcessType.PickUp);
            intent.PutExtra("DocumentType", (int)DocumentType.Order);
            // InputType is Select for every create launch, local or not, because these helpers
            // take no input type from the caller.
            intent.PutExtra("InputType", (int)DocumentInputType.Select);
            intent.PutExtra("Caption", caption);
            StartActivity(intent);
        }

        /// <summary>
        /// The Active helpers open the active-document selector, while the All helpers below open
        /// the full selector with the same extras.
        /// </summary>
        private void PickPurchaseReturnOrderActive(string locationCode, DocumentInputType inputType, string caption)
        {
            var intent = new Intent();
            intent.SetClass(Activity, typeof(Presentation.Activities.SelectActiveDocument.SelectActiveDocumentActivity));
            intent.PutExtra("LocationCode", locationCode);
            intent.PutExtra("ValueType", (int)DocumentValueType.Vendor);
            intent.PutExtra("Value", string.Empty);
            intent.PutExtra("DocumentProcessType", (int)DocumentProcessType.PickUp);
            // DocumentType.All here, compared with Order for the Create variants, so all document
            // types of this value type can be listed.
            intent.PutExtra("DocumentType", (int)DocumentType.All);
            intent.PutExtra("InputType", (int)inputType);
            intent.PutExtra("Caption", caption);
            StartActivity(intent);
        }

        /// <summary>
        /// The item-based launches send no DocumentType extra. The item screen gets only the value
        /// type, the process type and the input type.
        /// </summary>
        private void PickPurchaseReturnOrderItem(string locationCode, DocumentInputType inputType, string caption)
        {
            var intent = new Intent();
            intent.SetClass(Activity, typeof(Presentation.Activities.ItemDocument.ItemDocumentActivity));
            intent.PutExtra("LocationCode", locationCode);
            intent.PutExtra("ValueType", (int)DocumentValueType.Vendor);
            intent.PutExtra("Value", string.Empty);
            intent.PutExtra("DocumentProcessType", (int)DocumentProcessType.PickUp);
            intent.PutExtra("InputType", (int)inputType);
            intent.PutExtra("Caption", caption);
            StartActivity(intent);
        }

        /// <summary>
        /// Customer counterpart of PickPurchaseReturnOrderActive. The two differ only in ValueType.
        /// </summary>
        private void PickSalesOrderActive(string locationCode, DocumentInputType inputType, string caption)
        {
            var intent = new Intent();
            intent.SetClass(Activity, typeof(Presentation.Activities.SelectActiveDocument.SelectActiveDocumentActivity));
            intent.PutExtra("LocationCode", locationCode);
            intent.PutExtra("ValueType", (int)DocumentValueType.Customer);
            intent.PutExtra("Value", string.Empty);
            intent.PutExtra("DocumentProcessType", (int)DocumentProcessType.PickUp);
            intent.PutExtra("DocumentType", (int)DocumentType.All);
            intent.PutExtra("InputType", (int)inputType);
            intent.PutExtra("Caption", caption);
            StartActivity(intent);
        }

        /// <summary>
        /// Customer counterpart of PickPurchaseReturnOrderItem. Like it, this sends no DocumentType
        /// and takes the input type from the Blind or List branch.
        /// </summary>
        private void PickSalesOrderItem(string locationCode, DocumentInputType inputType, string caption)
        {
            var intent = new Intent();
            intent.SetClass(Activity, typeof(Presentation.Activities.ItemDocument.ItemDocumentActivity));
            intent.PutExtra("LocationCode", locationCode);
            intent.PutExtra("ValueType", (int)DocumentValueType.Customer);
            intent.PutExtra("Value", string.Empty);
            intent.PutExtra("DocumentProcessType", (int)DocumentProcessType.PickUp);
            intent.PutExtra("InputType", (int)inputType);
            intent.PutExtra("Caption", caption);
            StartActivity(intent);
        }

        /// <summary>
        /// Location counterpart of the Active pick helpers, with DocumentType All and the caller's
        /// input type.
        /// </summary>
        private void PickTransferOrderActive(string locationCode, DocumentInputType inputType, string caption)
        {
            var intent = new Intent();
            intent.SetClass(Activity, typeof(Presentation.Activities.SelectActiveDocument.SelectActiveDocumentActivity));
            intent.PutExtra("LocationCode", locationCode);
            intent.PutExtra("ValueType", (int)DocumentValueType.Location);
            intent.PutExtra("Value", string.Empty);
            intent.PutExtra("DocumentProcessType", (int)DocumentProcessType.PickUp);
            intent.PutExtra("DocumentType", (int)DocumentType.All);
            intent.PutExtra("InputType", (int)inputType);
            intent.PutExtra("Caption", caption);
            StartActivity(intent);
        }

        /// <summary>
        /// Location counterpart of the Item pick helpers. The item screen gets an empty Value and
        /// no DocumentType.
        /// </summary>
        private void PickTransferOrderItem(string locationCode, DocumentInputType inputType, string caption)
        {
            var intent = new Intent();
            intent.SetClass(Activity, typeof(Presentation.Activities.ItemDocument.ItemDocumentActivity));
            intent.PutExtra("LocationCode", locationCode);
            intent.PutExtra("ValueType", (int)DocumentValueType.Location);
            intent.PutExtra("Value", string.Empty);
            intent.PutExtra("DocumentProcessType", (int)DocumentProcessType.PickUp);
            intent.PutExtra("InputType", (int)inputType);
            intent.PutExtra("Caption", caption);
            StartActivity(intent);
        }

        /// <summary>
        /// This opens the full selector with DocumentType All and the caller's input type. The
        /// Blind and List menu items both land here and differ only in that one extra.
        /// </summary>
        private void PickPurchaseReturnOrderAll(string locationCode, DocumentInputType inputType, string caption)
        {
            var intent = new Intent();
            intent.SetClass(Activity, typeof(Presentation.Activities.SelectDocument.SelectDocumentActivity));
            intent.PutExtra("LocationCode", locationCode);
            intent.PutExtra("ValueType", (int)DocumentValueType.Vendor);
            intent.PutExtra("Value", string.Empty);
            intent.PutExtra("DocumentProcessType", (int)DocumentProcessType.PickUp);
            intent.PutExtra("DocumentType", (int)DocumentType.All);
            intent.PutExtra("InputType", (int)inputType);
            intent.PutExtra("Caption", caption);
            StartActivity(intent);
        }

        /// <summary>
        /// This is the same as PickPurchaseReturnOrderAll except that "DocumentPost" is true.
        /// </summary>
        private void PickPurchaseReturnOrderAllPost(string locationCode, DocumentInputType inputType, string caption)
        {
            var intent = new Intent();
            intent.SetClass(Activity, typeof(Presentation.Activities.SelectDocument.SelectDocumentActivity));
            intent.PutExtra("LocationCode", locationCode);
            intent.PutExtra("ValueType", (int)DocumentValueType.Vendor);
            intent.PutExtra("Value", string.Empty);
            intent.PutExtra("DocumentProcessType", (int)DocumentProcessType.PickUp);
            intent.PutExtra("DocumentType", (int)DocumentType.All);
            intent.PutExtra("InputType", (int)inputType);
            intent.PutExtra("DocumentPost", true);
            intent.PutExtra("Caption", caption);
            StartActivity(intent);
        }

        /// <summary>
        /// The Local launches go straight to the vendor document screen and, like PickCreateLocal,
        /// send no Value extra. DocumentType is All here, not Order, and the input type comes from
        /// the caller.
        /// </summary>
        private void PickPurchaseReturnOrderLocal(string locationCode, DocumentInputType inputType, string caption)
        {
            var intent = new Intent();
            intent.SetClass(Activity, typeof(Presentation.Activities.VendorDocument.VendorDocumentActivity));
            intent.PutExtra("LocationCode", locationCode);
            intent.PutExtra("ValueType", (int)DocumentValueType.Vendor);
            intent.PutExtra("DocumentProcessType", (int)DocumentProcessType.PickUp);
            intent.PutExtra("DocumentType", (int)DocumentType.All);
            intent.PutExtra("InputType", (int)inputType);
            intent.PutExtra("Caption", caption);
            StartActivity(intent);
        }

        /// <summary>
        /// Customer counterpart of PickPurchaseReturnOrderAll, with the same extras apart from
        /// ValueType.
        /// </summary>
        private void PickSalesOrderAll(string locationCode, DocumentInputType inputType, string caption)
        {
            var intent = new Intent();
            intent.SetClass(Activity, typeof(Presentation.Activities.SelectDocument.SelectDocumentActivity));
            intent.PutExtra("LocationCode", locationCode);
            intent.PutExtra("ValueType", (int)DocumentValueType.Customer);
            intent.PutExtra("Value", string.Empty);
            intent.PutExtra("DocumentProcessType", (int)DocumentProcessType.PickUp);
            intent.PutExtra("DocumentType", (int)DocumentType.All);
            intent.PutExtra("InputType", (int)inputType);
            intent.PutExtra("Caption", caption);
            StartActivity(intent);
        }

        /// <summary>
        /// This is PickSalesOrderAll plus DocumentPost true. LoadScreen passes ItemList only.
        /// </summary>
        private void PickSalesOrderAllPost(string locationCode, DocumentInputType inputType, string caption)
        {
            var intent = new Intent();
            intent.SetClass(Activity, typeof(Presentation.Activities.SelectDocument.SelectDocumentActivity));
            intent.PutExtra("LocationCode", locationCode);
            intent.PutExtra("ValueType", (int)DocumentValueType.Customer);
            intent.PutExtra("Value", string.Empty);
            intent.PutExtra("DocumentProcessType", (int)DocumentProcessType.PickUp);
            intent.PutExtra("DocumentType", (int)DocumentType.All);
            intent.PutExtra("InputType", (int)inputType);
            intent.PutExtra("DocumentPost", true);
            intent.PutExtra("Caption", caption);
            StartActivity(intent);
        }

        /// <summary>
        /// Opens the customer document screen directly, without a Value extra, for the sales order
        /// Local Blind and List items.
        /// </summary>
        private void PickSalesOrderLocal(string locationCode, DocumentInputType inputType, string caption)
        {
            var intent = new Intent();
            intent.SetClass(Activity, typeof(Presentation.Activities.CustomerDocument.CustomerDocumentActivity));
            intent.PutExtra("LocationCode", locationCode);
            intent.PutExtra("ValueType", (int)DocumentValueType.Customer);
            intent.PutExtra("DocumentProcessType", (int)DocumentProcessType.PickUp);
            intent.PutExtra("DocumentType", (int)DocumentType.All);
            intent.PutExtra("InputType", (int)inputType);
            intent.PutExtra("Caption", caption);
            StartActivity(intent);
        }

        /// <summary>
        /// Location counterpart of the All pick helpers, opening the full document selector.
        /// </summary>
        private void PickTransferOrderAll(string locationCode, DocumentInputType inputType, string caption)
        {
            var intent = new Intent();
            intent.SetClass(Activity, typeof(Presentation.Activities.SelectDocument.SelectDocumentActivity));
            intent.PutExtra("LocationCode", locationCode);
            intent.PutExtra("ValueType", (int)DocumentValueType.Location);
            intent.PutExtra("Value", string.Empty);
            intent.PutExtra("DocumentProcessType", (int)DocumentProcessType.PickUp);
            intent.PutExtra("DocumentType", (int)DocumentType.All);
            intent.PutExtra("InputType", (int)inputType);
            intent.PutExtra("Caption", caption);
            StartActivity(intent);
        }

        /// <summary>
        /// This is PickTransferOrderAll plus DocumentPost true. Its only caller passes ItemList.
        /// </summary>
        private void PickTransferOrderAllPost(string locationCode, DocumentInputType inputType, string caption)
        {
            var intent = new Intent();
            intent.SetClass(Activity, typeof(Presentation.Activities.SelectDocument.SelectDocumentActivity));
            intent.PutExtra("LocationCode", locationCode);
            intent.PutExtra("ValueType", (int)DocumentValueType.Location);
            intent.PutExtra("Value", string.Empty);
            intent.PutExtra("DocumentProcessType", (int)DocumentProcessType.PickUp);
            intent.PutExtra("DocumentType", (int)DocumentType.All);
            intent.PutExtra("InputType", (int)inputType);
            intent.PutExtra("DocumentPost", true);
            intent.PutExtra("Caption", caption);
            StartActivity(intent);
        }

        /// <summary>
        /// Opens the location document screen directly, without a Value extra, for the transfer
        /// order Local Blind and List items.
        /// </summary>
        private void PickTransferOrderLocal(string locationCode, DocumentInputType inputType, string caption)
        {
            var intent = new Intent();
            intent.SetClass(Activity, typeof(Presentation.Activities.LocationDocument.LocationDocumentActivity));
            intent.PutExtra("LocationCode", locationCode);
            intent.PutExtra("ValueType", (int)DocumentValueType.Location);
            intent.PutExtra("DocumentProcessType", (int)DocumentProcessType.PickUp);
            intent.PutExtra("DocumentType", (int)DocumentType.All);
            intent.PutExtra("InputType", (int)inputType);
            intent.PutExtra("Caption", caption);
            StartActivity(intent);
        }

        /// <summary>
        /// Receive counterpart of PickCreateAll. Process type Receive, ValueType Vendor,
        /// DocumentType Order and InputType Select are all fixed, so only the location code and
        /// caption vary.
        /// </summary>
        private void ReceivePurchaseOrderCreateAll(string locationCode, string caption)
        {
            var intent = new Intent();
            intent.SetClass(Activity, typeof(Presentation.Activities.SelectDocument.SelectDocumentActivity));
            intent.PutExtra("LocationCode", locationCode);
            intent.PutExtra("ValueType", (int)DocumentValueType.Vendor);
            intent.PutExtra("Value", string.Empty);
            intent.PutExtra("DocumentProcessType", (int)DocumentProcessType.Receive);
            intent.PutExtra("DocumentType", (int)DocumentType.Order);
            intent.PutExtra("InputType", (int)DocumentInputType.Select);
            // "IsReceivePO" is true on every purchase order receive launch and on the active and
            // item receive launches for other types. On the All and AllPost launches for sales
            // returns and transfers it is explicitly false.
            intent.PutExtra("IsReceivePO", true);
            intent.PutExtra("Caption", caption);
            StartActivity(intent);
        }

        /// <summary>
        /// This matches ReceivePurchaseOrderCreateAll but targets the active-document selector.
        /// </summary>
        private void ReceivePurchaseOrderCreateActive(string locationCode, string caption)
        {
            var intent = new Intent();
            intent.SetClass(Activity, typeof(Presentation.Activities.SelectActiveDocument.SelectActiveDocumentActivity));
            intent.PutExtra("LocationCode", locationCode);
            intent.PutExtra("ValueType", (int)DocumentValueType.Vendor);
            intent.PutExtra("Value", string.Empty);
            intent.PutExtra("DocumentProcessType", (int)DocumentProcessType.Receive);
            intent.PutExtra("DocumentType", (int)DocumentType.Order);
            intent.PutExtra("InputType", (int)DocumentInputType.Select);
            intent.PutExtra("IsReceivePO", true);
            intent.PutExtra("Caption", caption);
            StartActivity(intent);
        }

        /// <summary>
        /// Opens the vendor document screen directly. Like the other Local launches it sends no
        /// Value, but it does send IsReceivePO true.
        /// </summary>
        private void ReceivePurchaseOrderCreateLocal(string locationCode, string caption)
        {
            var intent = new Intent();
            intent.SetClass(Activity, typeof(Presentation.Activities.VendorDocument.VendorDocumentActivity));
            intent.PutExtra("LocationCode", locationCode);
            intent.PutExtra("ValueType", (int)DocumentValueType.Vendor);
            intent.PutExtra("DocumentProcessType", (int)DocumentProcessType.Receive);
            intent.PutExtra("DocumentType", (int)DocumentType.Order);
            intent.PutExtra("InputType", (int)DocumentInputType.Select);
            intent.PutExtra("IsReceivePO", true);
            intent.PutExtra("Caption", caption);
            StartActivity(intent);
        }

        /// <summary>
        /// Opens the active-document selector for purchase orders with DocumentType All and the
        /// caller's input type, and IsReceivePO true.
        /// </summary>
        private void ReceivePurchaseOrderActive(string locationCode, DocumentInputType inputType, string caption)
        {
            var intent = new Intent();
            intent.SetClass(Activity, typeof(Presentation.Activities.SelectActiveDocument.SelectActiveDocumentActivity));
            intent.PutExtra("LocationCode", locationCode);
            intent.PutExtra("ValueType", (int)DocumentValueType.Vendor);
            intent.PutExtra("Value", string.Empty);
            intent.PutExtra("DocumentProcessType", (int)DocumentProcessType.Receive);
            intent.PutExtra("DocumentType", (int)DocumentType.All);
            intent.PutExtra("InputType", (int)inputType);
            intent.PutExtra("IsReceivePO", true);
            intent.PutExtra("Caption", caption);
            StartActivity(intent);
        }

        /// <summary>
        /// The item screen gets ValueType Vendor, process type Receive and IsReceivePO true, but no
        /// DocumentType.
        /// </summary>
        private void ReceivePurchaseOrderItem(string locationCode, DocumentInputType inputType, string caption)
        {
            var intent = new Intent();
            intent.SetClass(Activity, typeof(Presentation.Activities.ItemDocument.ItemDocumentActivity));
            intent.PutExtra("LocationCode", locationCode);
            intent.PutExtra("ValueType", (int)DocumentValueType.Vendor);
            intent.PutExtra("Value", string.Empty);
            intent.PutExtra("DocumentProcessType", (int)DocumentProcessType.Receive);
            intent.PutExtra("InputType", (int)inputType);
            intent.PutExtra("IsReceivePO", true);
            intent.PutExtra("Caption", caption);
            StartActivity(intent);
        }

        /// <summary>
        /// This also sends "IsReceivePO" true even though the value type is Customer. The sales
        /// return All launches send false.
        /// </summary>
        private void ReceiveSalesReturnOrderActive(string locationCode, DocumentInputType inputType, string caption)
        {
            var intent = new Intent();
            intent.SetClass(Activity, typeof(Presentation.Activities.SelectActiveDocument.SelectActiveDocumentActivity));
            intent.PutExtra("LocationCode", locationCode);
            intent.PutExtra("ValueType", (int)DocumentValueType.Customer);
            intent.PutExtra("Value", string.Empty);
            intent.PutExtra("DocumentProcessType", (int)DocumentProcessType.Receive);
            intent.PutExtra("DocumentType", (int)DocumentType.All);
            intent.PutExtra("InputType", (int)inputType);
            intent.PutExtra("IsReceivePO", true);
            intent.PutExtra("Caption", caption);
            StartActivity(intent);
        }

        /// <summary>
        /// No "IsReceivePO" extra is sent here, so the receiver falls back to its own default.
        /// </summary>
        private void ReceiveSalesReturnOrderItem(string locationCode, DocumentInputType inputType, string caption)
        {
            var intent = new Intent();
            intent.SetClass(Activity, typeof(Presentation.Activities.ItemDocument.ItemDocumentActivity));
            intent.PutExtra("LocationCode", locationCode);
            intent.PutExtra("ValueType", (int)DocumentValueType.Customer);
            intent.PutExtra("Value", string.Empty);
            intent.PutExtra("DocumentProcessType", (int)DocumentProcessType.Receive);
            intent.PutExtra("InputType", (int)inputType);
            intent.PutExtra("Caption", caption);
            StartActivity(intent);
        }

        /// <summary>
        /// The active transfer receive sends IsReceivePO true, while ReceiveTransferOrderAll and
        /// its Post variant send false.
        /// </summary>
        private void ReceiveTransferOrderActive(string locationCode, DocumentInputType inputType, string caption)
        {
            var intent = new Intent();
            intent.SetClass(Activity, typeof(Presentation.Activities.SelectActiveDocument.SelectActiveDocumentActivity));
            intent.PutExtra("LocationCode", locationCode);
            intent.PutExtra("ValueType", (int)DocumentValueType.Location);
            intent.PutExtra("Value", string.Empty);
            intent.PutExtra("DocumentProcessType", (int)DocumentProcessType.Receive);
            intent.PutExtra("DocumentType", (int)DocumentType.All);
            intent.PutExtra("InputType", (int)inputType);
            intent.PutExtra("IsReceivePO", true);
            intent.PutExtra("Caption", caption);
            StartActivity(intent);
        }

        /// <summary>
        /// No IsReceivePO extra is sent here, the same as in ReceiveSalesReturnOrderItem. Only the
        /// purchase order item receive sets it.
        /// </summary>
        private void ReceiveTransferOrderItem(string locationCode, DocumentInputType inputType, string caption)
        {
            var intent = new Intent();
            intent.SetClass(Activity, typeof(Presentation.Activities.ItemDocument.ItemDocumentActivity));
            intent.PutExtra("LocationCode", locationCode);
            intent.PutExtra("ValueType", (int)DocumentValueType.Location);
            intent.PutExtra("Value", string.Empty);
            intent.PutExtra("DocumentProcessType", (int)DocumentProcessType.Receive);
            intent.PutExtra("InputType", (int)inputType);
            intent.PutExtra("Caption", caption);
            StartActivity(intent);
        }

        /// <summary>
        /// The All purchase receive sends IsReceivePO true. For example, a
        /// ReceivePurchaseOrderAllBlind item opens the selector with ValueType Vendor, process type
        /// Receive, DocumentType All and InputType Blind.
        /// </summary>
        private void ReceivePurchaseOrderAll(string locationCode, DocumentInputType inputType, string caption)
        {
            var intent = new Intent();
            intent.SetClass(Activity, typeof(Presentation.Activities.SelectDocument.SelectDocumentActivity));
            intent.PutExtra("LocationCode", locationCode);
            intent.PutExtra("ValueType", (int)DocumentValueType.Vendor);
            intent.PutExtra("Value", string.Empty);
            intent.PutExtra("DocumentProcessType", (int)DocumentProcessType.Receive);
            intent.PutExtra("DocumentType", (int)DocumentType.All);
            intent.PutExtra("InputType", (int)inputType);
            intent.PutExtra("IsReceivePO", true);
            intent.PutExtra("Caption", caption);
            StartActivity(intent);
        }

        /// <summary>
        /// This is ReceivePurchaseOrderAll plus DocumentPost true. Its only caller passes ItemList.
        /// </summary>
        private void ReceivePurchaseOrderAllPost(string locationCode, DocumentInputType inputType, string caption)
        {
            var intent = new Intent();
            intent.SetClass(Activity, typeof(Presentation.Activities.SelectDocument.SelectDocumentActivity));
            intent.PutExtra("LocationCode", locationCode);
            intent.PutExtra("ValueType", (int)DocumentValueType.Vendor);
            intent.PutExtra("Value", string.Empty);
            intent.PutExtra("DocumentProcessType", (int)DocumentProcessType.Receive);
            intent.PutExtra("DocumentType", (int)DocumentType.All);
            intent.PutExtra("InputType", (int)inputType);
            intent.PutExtra("IsReceivePO", true);
            intent.PutExtra("DocumentPost", true);
            intent.PutExtra("Caption", caption);
            StartActivity(intent);
        }

        /// <summary>
        /// This differs from ReceivePurchaseOrderCreateLocal only in DocumentType All and the
        /// caller's input type instead of Order and Select.
        /// </summary>
        private void ReceivePurchaseOrderLocal(string locationCode, DocumentInputType inputType, string caption)
        {
            var intent = new Intent();
            intent.SetClass(Activity, typeof(Presentation.Activities.VendorDocument.VendorDocumentActivity));
            intent.PutExtra("LocationCode", locationCode);
            intent.PutExtra("ValueType", (int)DocumentValueType.Vendor);
            intent.PutExtra("DocumentProcessType", (int)DocumentProcessType.Receive);
            intent.PutExtra("DocumentType", (int)DocumentType.All);
            intent.PutExtra("InputType", (int)inputType);
            intent.PutExtra("IsReceivePO", true);
            intent.PutExtra("Caption", caption);
            StartActivity(intent);
        }

        /// <summary>
        /// The All sales return receive sends IsReceivePO false, unlike the purchase order All
        /// receive, which sends true.
        /// </summary>
        private void ReceiveSalesReturnOrderAll(string locationCode, DocumentInputType inputType, string caption)
        {
            var intent = new Intent();
            intent.SetClass(Activity, typeof(Presentation.Activities.SelectDocument.SelectDocumentActivity));
            intent.PutExtra("LocationCode", locationCode);
            intent.PutExtra("ValueType", (int)DocumentValueType.Customer);
            intent.PutExtra("Value", string.Empty);
            intent.PutExtra("DocumentProcessType", (int)DocumentProcessType.Receive);
            intent.PutExtra("DocumentType", (int)DocumentType.All);
            intent.PutExtra("InputType", (int)inputType);
            intent.PutExtra("IsReceivePO", false);
            intent.PutExtra("Caption", caption);
            StartActivity(intent);
        }

        /// <summary>
        /// This is ReceiveSalesReturnOrderAll plus DocumentPost true, keeping IsReceivePO false.
        /// </summary>
        private void ReceiveSalesReturnOrderAllPost(string locationCode, DocumentInputType inputType, string caption)
        {
            var intent = new Intent();
            intent.SetClass(Activity, typeof(Presentation.Activities.SelectDocument.SelectDocumentActivity));
            intent.PutExtra("LocationCode", locationCode);
            intent.PutExtra("ValueType", (int)DocumentValueType.Customer);
            intent.PutExtra("Value", string.Empty);
            intent.PutExtra("DocumentProcessType", (int)DocumentProcessType.Receive);
            intent.PutExtra("DocumentType", (int)DocumentType.All);
            intent.PutExtra("InputType", (int)inputType);
            intent.PutExtra("IsReceivePO", false);
            intent.PutExtra("DocumentPost", true);
            intent.PutExtra("Caption", caption);
            StartActivity(intent);
        }

        /// <summary>
        /// The Local receive launches for sales returns and transfers do not send "IsReceivePO",
        /// while the purchase order Local launch sends true.
        /// </summary>
        private void ReceiveSalesReturnOrderLocal(string locationCode, DocumentInputType inputType, string caption)
        {
            var intent = new Intent();
            intent.SetClass(Activity, typeof(Presentation.Activities.CustomerDocument.CustomerDocumentActivity));
            intent.PutExtra("LocationCode", locationCode);
            intent.PutExtra("ValueType", (int)DocumentValueType.Customer);
            intent.PutExtra("DocumentProcessType", (int)DocumentProcessType.Receive);
            intent.PutExtra("DocumentType", (int)DocumentType.All);
            intent.PutExtra("InputType", (int)inputType);
            intent.PutExtra("Caption", caption);
            StartActivity(intent);
        }

        /// <summary>
        /// The All transfer receive sends IsReceivePO false, the same as the sales return All
        /// receive.
        /// </summary>
        private void ReceiveTransferOrderAll(string locationCode, DocumentInputType inputType, string caption)
        {
            var intent = new Intent();
            intent.SetClass(Activity, typeof(Presentation.Activities.SelectDocument.SelectDocumentActivity));
            intent.PutExtra("LocationCode", locationCode);
            intent.PutExtra("ValueType", (int)DocumentValueType.Location);
            intent.PutExtra("Value", string.Empty);
            intent.PutExtra("DocumentProcessType", (int)DocumentProcessType.Receive);
            intent.PutExtra("DocumentType", (int)DocumentType.All);
            intent.PutExtra("InputType", (int)inputType);
            intent.PutExtra("IsReceivePO", false);
            intent.PutExtra("Caption", caption);
            StartActivity(intent);
        }

        /// <summary>
        /// This is ReceiveTransferOrderAll plus DocumentPost true, keeping IsReceivePO false.
        /// </summary>
        private void ReceiveTransferOrderAllPost(string locationCode, DocumentInputType inputType, string caption)
        {
            var intent = new Intent();
            intent.SetClass(Activity, typeof(Presentation.Activities.SelectDocument.SelectDocumentActivity));
            intent.PutExtra("LocationCode", locationCode);
            intent.PutExtra("ValueType", (int)DocumentValueType.Location);
            intent.PutExtra("Value", string.Empty);
            intent.PutExtra("DocumentProcessType", (int)DocumentProcessType.Receive);
            intent.PutExtra("DocumentType", (int)DocumentType.All);
            intent.PutExtra("InputType", (int)inputType);
            intent.PutExtra("IsReceivePO", false);
            intent.PutExtra("DocumentPost", true);
            intent.PutExtra("Caption", caption);
            StartActivity(intent);
        }

        /// <summary>
        /// Opens the location document screen directly, with no Value and no IsReceivePO extra.
        /// </summary>
        private void ReceiveTransferOrderLocal(string locationCode, DocumentInputType inputType, string caption)
        {
            var intent = new Intent();
            intent.SetClass(Activity, typeof(Presentation.Activities.LocationDocument.LocationDocumentActivity));
            intent.PutExtra("LocationCode", locationCode);
            intent.PutExtra("ValueType", (int)DocumentValueType.Location);
            intent.PutExtra("DocumentProcessType", (int)DocumentProcessType.Receive);
            intent.PutExtra("DocumentType", (int)DocumentType.All);
            intent.PutExtra("InputType", (int)inputType);
            intent.PutExtra("Caption", caption);
            StartActivity(intent);
        }

        /// <summary>
        /// The point-of-sale entry is added only when that package is installed on the device.
        /// Without it, no switch option appears.
        /// </summary>
        public override void OnCreateOptionsMenu(IMenu menu, MenuInflater inflater)
        {
            base.OnCreateOptionsMenu(menu, inflater);
            // The check runs each time the options menu is built, so whether the entry appears
            // follows the packages installed at that moment.
            if (AppUtils.IsPackageInstalled("melrivik.omni.pos.android", Activity))
            {
                // Inflating into the menu the host passed in adds these items next to any that are
                // already there.
                inflater.Inflate(Resource.Menu.pos_menu, menu);
            }
        }

        /// <summary>
        /// Switches to the point-of-sale app by finishing this activity with a result that carries
        /// the staff credentials and asks the caller to log in.
        /// </summary>
        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            // Any other item id goes to the base implementation below, so unrelated menu items
            // keep their normal handling.
            if (item.ItemId == Resource.Id.action_pos)
            {
                // AppData.Clear() runs before the staff is read from AppData.Terminal, so the
                // terminal and its staff must survive Clear, or the next line fails.
                AppData.Clear();
                var result = new Intent();
                Staff storedStaff = AppData.Terminal.Staff;
                result.PutExtra("DoLogin", true);
                result.PutExtra("StaffId", storedStaff.Id);
                // The stored password is passed in the result intent so the caller can log in
                // again without asking the user.
                result.PutExtra("Password", storedStaff.Password);
                // SetResult has to come before Finish so that the result is delivered with the
                // finished activity to whoever started it.
                Activity.SetResult(Result.Ok, result);
                // Finishing the host also ends this fragment. Nothing in this branch touches the
                // view afterwards.
                Activity.Finish();
                return true;
            }
            return base.OnOptionsItemSelected(item);
        }

        /// <summary>
        /// Goes up one folder and returns true. At the root it returns false so the host can handle
        /// back itself, for example by closing the screen.
        /// </summary>
        public bool GoBack()
        {
            // A null parent marks the root folder, the same test IsTreeRoot uses.
            if (selectedNode.Parent != null)
            {
                // Loading the parent through LoadTreeNode restores its title, its children and the
                // up-button icon. The icon switches back to the menu icon when the parent is the
                // root.
                LoadTreeNode(selectedNode.Parent);
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Walks parent links up to the root. If the root is already showing, it just reloads the
        /// same folder.
        /// </summary>
        public void GoHome()
        {
            // Starting from the current folder, a folder three levels below the root follows three
            // parent links and stops at the node whose Parent is null.
            var treeNode = selectedNode;
            while (treeNode.Parent != null)
            {
                treeNode = treeNode.Parent;
            }
            // The node the loop ends on has no parent, so if it is listed as a folder,
            // LoadTreeNode gives it the menu icon and lists its children as at startup.
            LoadTreeNode(treeNode);
        }
    }
}
