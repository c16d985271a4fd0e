/*
 * Shows the result of an item, vendor or customer lookup as a list of lines. The activity adds an
 * up button that returns to the menu activity, and places the fragment with the launching intent's
 * extras as its arguments. Each time the fragment resumes, it registers as a broadcast observer
 * and reads LookupType and the entity keys from those arguments. It then fetches the lookup
 * asynchronously and gives the lines to the adapter, while a null result closes the screen. Item
 * lookups also offer the item context menu when nodes are available, and a finish broadcast closes
 * the screen while the fragment is registered.
 */
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using AndroidX.RecyclerView.Widget;
using AndroidX.Fragment.App;
using MelriVik.Omni.Domain.DataModel.Inventory.ContextMenu;
using MelriVik.Omni.Domain.DataModel.Inventory.Lookups;
using MelriVik.Omni.Domain.DataModel.Inventory.Menus;
using Presentation.Activities.Base;
using Presentation.Activities.Menu;
using Presentation.Adapters;
using Presentation.Models;
using Presentation.Utils;
using ViewUtils = Presentation.Utils.Utils.ViewUtils;

namespace Presentation.Activities.LookupDetailScreen
{
    [Activity(Label = "LookupDetail", ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize)]
    public class LookupDetailActivity : InventoryContextMenuActivity
    {
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            SupportActionBar.SetDisplayHomeAsUpEnabled(true);
            SupportActionBar.SetHomeAsUpIndicator(Resource.Drawable.a_up_menu);

            // The fragment is created only on first creation, because a recreated activity has its
            // fragment restored by the fragment manager.
            if (bundle == null)
            {
                LookupDetailFragment fragment = LookupDetailFragment.NewInstance();
                fragment.Arguments = Intent.Extras;
                var transaction = SupportFragmentManager.BeginTransaction();
                transaction.Replace(ContentId, fragment);
                transaction.Commit();
            }
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            if (item.ItemId == Android.Resource.Id.Home)
            {
                // With ClearTop and SingleTop together, an existing MenuActivity in the task is
                // brought back and the activities above it are removed, instead of a new instance
                // being started.
                Intent intent = new Intent();
                intent.SetClass(this, typeof(MenuActivity));
                intent.AddFlags(ActivityFlags.ClearTop);
                intent.AddFlags(ActivityFlags.SingleTop);
                StartActivity(intent);
                return true;
            }

            return base.OnOptionsItemSelected(item);
        }
    }

    public class LookupDetailFragment : InventoryFragment, IBroadcastObserver
    {
        /// <summary>
        /// Callers store these values as ints in the LookupType argument, and OnResume casts them
        /// back. A number with no match here loads nothing.
        /// </summary>
        public enum LookupType
        {
            Item = 0,
            Vendor = 1,
            Customer = 2
        }

        private LookupDetailAdapter adapter;
        private LookupModel lookupModel;
        private ItemModel itemModel;
        private RecyclerView itemLookupRecyclerView;

        public static LookupDetailFragment NewInstance()
        {
            return new LookupDetailFragment();
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            lookupModel = new LookupModel(Activity);
            itemModel = new ItemModel(Activity);
            View view = ViewUtils.Inflate(inflater, Resource.Layout.LookupDetailFragment, null, true);
            itemLookupRecyclerView = view.FindViewById<RecyclerView>(Resource.Id.itemLookupRecyclerView);
            itemLookupRecyclerView.SetLayoutManager(new LinearLayoutManager(Activity));
            itemLookupRecyclerView.HasFixedSize = true;
            itemLookupRecyclerView.AddItemDecoration(new DefaultItemDecoration(Activity));
            adapter = new LookupDetailAdapter();
            itemLookupRecyclerView.SetAdapter(adapter);
            return view;
        }

        /// <summary>
        /// The lookup is fetched on every resume, not only the first, so coming back to the screen
        /// fetches the data again.
        /// </summary>
        public override void OnResume()
        {
            base.OnResume();
            if (Activity is InventoryActivity)
            {
                (Activity as InventoryActivity).AddObserver(this);
            }

            // If there is no LookupType argument, nothing is loaded and the list stays empty.
            if (Arguments.ContainsKey("LookupType"))
            {
                LookupType type = (LookupType)Arguments.GetInt("LookupType");

                // The Caption argument replaces the title only when UseDebugSettings returns
                // false, and a missing caption gives an empty title.
                if (!AppData.UseDebugSettings(Activity))
                {
                    Activity.Title = Arguments.GetString("Caption", string.Empty);
                }

                if (type == LookupType.Customer)
                {
                    string customerId = Arguments.GetString("EntityId");
                    string cardView = Arguments.GetString("CardView");
                    LoadCustomer(customerId, cardView);
                }
                else if (type == LookupType.Item)
                {
                    // For items, every missing key defaults to an empty string, while customer and
                    // vendor keys are read without defaults.
                    string itemId = Arguments.GetString("EntityId", string.Empty);
                    string barcode = Arguments.GetString("Barcode", string.Empty);
                    string variantId = Arguments.GetString("VariantId", string.Empty);
                    string locationCode = Arguments.GetString("LocationCode", string.Empty);
                    string cardView = Arguments.GetString("CardView", string.Empty);
                    LoadItem(itemId, barcode, variantId, locationCode, cardView);
                }
                else if (type == LookupType.Vendor)
                {
                    string vendorId = Arguments.GetString("EntityId");
                    string cardView = Arguments.GetString("CardView");
                    LoadVendor(vendorId, cardView);
                }
            }
        }

        /// <summary>
        /// This pairs with AddObserver in OnResume, so the fragment receives broadcasts only
        /// between resume and pause.
        /// </summary>
        public override void OnPause()
        {
            if (Activity is InventoryActivity)
            {
                (Activity as InventoryActivity).RemoveObserver(this);
            }

            base.OnPause();
        }

        /// <summary>
        /// The caller does not wait for this load. A null lookup finishes the activity; otherwise
        /// its Lines replace the adapter's contents.
        /// </summary>
        public async void LoadCustomer(string customerId, string cardView)
        {
            CustomerLookup customerLookup = await lookupModel.CustomerLookupGet(customerId, cardView);

            if (customerLookup == null)
            {
                Activity.Finish();
                return;
            }

            adapter.SetItems(customerLookup.Lines);
        }

        public async void LoadItem(string itemId, string barcode, string variantId, string locationCode, string cardView)
        {
            // The raw barcode goes through ParseBarcode first, and ItemLookupGet receives the
            // parsed value.
            barcode = await itemModel.ParseBarcode(barcode);
            ItemLookup itemLookup = await lookupModel.ItemLookupGet(itemId, barcode, variantId, cardView, locationCode);

            if (itemLookup == null)
            {
                Activity.Finish();
                return;
            }

            adapter.SetItems(itemLookup.Lines);

            // The item context menu is set only when the host supports it and the menu tree has at
            // least one item node. The lookup's Id and VariantCode identify the item the menu acts
            // on.
            if (Activity is InventoryContextMenuActivity)
            {
                List<TreeNode> availableNodes = ContextMenu.GetAvailableNodes(ContextMenu.ContextMenuType.Item, AppData.MenuTree);
                
                if (availableNodes != null && availableNodes.Count > 0)
                {
                    (Activity as InventoryContextMenuActivity).SetTypeItem(availableNodes, itemLookup.Id, itemLookup.VariantCode);
                }
            }
        }

        /// <summary>
        /// This works the same way as LoadCustomer: a null result closes the screen, otherwise its
        /// lines fill the list.
        /// </summary>
        public async void LoadVendor(string vendorId, string cardView)
        {
            VendorLookup vendorLookup = await lookupModel.VendorLookupGet(vendorId, cardView);

            if (vendorLookup == null)
            {
                Activity.Finish();
                return;
            }

            adapter.SetItems(vendorLookup.Lines);
        }

        /// <summary>
        /// A "Com.Melrivik.Omni.Pos.FinishActivity" broadcast closes this screen; other actions are
        /// ignored.
        /// </summary>
        public void BroadcastReceived(Intent intent)
        {
            if (intent.Action == "Com.Melrivik.Omni.Pos.FinishActivity")
            {
                Activity.Finish();
            }
        }
    }
}
