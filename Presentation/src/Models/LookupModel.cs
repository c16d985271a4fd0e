/*
 * Fetches customer, item and vendor lookup cards and item sales information through a
 * LookupService built over a LookupRepository from the Omniservice lookup namespace. Each card
 * lookup shows a progress dialog with its own loading message, appends the store and terminal ids
 * from AppData to the request, routes exceptions to HandleUIExceptionAsync, then dismisses the
 * dialog and returns null on failure. ItemSalesInfo differs: it shows no dialog and reports
 * nothing when it fails.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using MelriVik.Omni.Domain.DataModel.Inventory;
using MelriVik.Omni.Domain.DataModel.Inventory.Items;
using MelriVik.Omni.Domain.DataModel.Inventory.Lookups;
using MelriVik.Omni.Domain.DataModel.Inventory.Menus;
using MelriVik.Omni.Domain.Services.Inventory.Items;
using MelriVik.Omni.Domain.Services.Inventory.Lookups;
using MelriVik.Omni.Infrastructure.Data.Omniservice.Inventory.Lookup;
using Presentation.Dialogs;
using Presentation.Utils;
using AlertDialog = Android.App.AlertDialog;

namespace Presentation.Models
{
    public class LookupModel : BaseModel
    {
        private LookupService lookupService;

        public LookupModel(Context context) : base(context)
        {
            this.lookupService = new LookupService(new LookupRepository());
        }

        /// <summary>
        /// Returns null if the lookup throws; the dialog is still dismissed afterwards.
        /// </summary>
        public async Task<CustomerLookup> CustomerLookupGet(string customerId, string cardView)
        {
            CustomerLookup result = null;
            InventoryProgressDialog dialog = new InventoryProgressDialog(Context);
            dialog.SetMessage(Context.GetString(Resource.String.loading_customers));
            dialog.Show();

            try
            {
                result = await this.lookupService.CustomerLookupGetAsync(customerId, cardView, AppData.Terminal.Store.Id, AppData.Terminal.Id);
            }
            catch (Exception ex)
            {
                await HandleUIExceptionAsync(ex);
            }
            // Placed after the catch so the dialog closes whether or not the lookup succeeded.
            dialog.Dismiss();

            return result;
        }

        /// <summary>
        /// itemId, barcode and variantId are forwarded unchanged together with the card view and
        /// location code; which of them the service uses is decided there.
        /// </summary>
        public async Task<ItemLookup> ItemLookupGet(string itemId, string barcode, string variantId, string cardView, string locationCode)
        {
            ItemLookup result = null;
            InventoryProgressDialog dialog = new InventoryProgressDialog(Context);
            dialog.SetMessage(Context.GetString(Resource.String.loading_items));
            dialog.Show();

            try
            {
                result = await this.lookupService.ItemLookupGetAsync(itemId, barcode, variantId, cardView, locationCode, AppData.Terminal.Store.Id, AppData.Terminal.Id);
            }
            catch (Exception ex)
            {
                await HandleUIExceptionAsync(ex);
            }
            dialog.Dismiss();

            return result;
        }

        /// <summary>
        /// Same pattern as the customer lookup: dialog shown, store and terminal ids appended, null
        /// returned on failure.
        /// </summary>
        public async Task<VendorLookup> VendorLookupGet(string vendorId, string cardView)
        {
            VendorLookup result = null;
            InventoryProgressDialog dialog = new InventoryProgressDialog(Context);
            dialog.SetMessage(Context.GetString(Resource.String.loading_vendors));
            dialog.Show();

            try
            {
                result = await this.lookupService.VendorLookupGetAsync(vendorId, cardView, AppData.Terminal.Store.Id, AppData.Terminal.Id);
            }
            catch (Exception ex)
            {
                await HandleUIExceptionAsync(ex);
            }
            dialog.Dismiss();

            return result;
        }

        /// <summary>
        /// Runs without a progress dialog.
        /// </summary>
        public async Task<List<ItemInfo>> ItemSalesInfo(string itemNo, string locationCode)
        {

            List<ItemInfo> info = null;

            try
            {
                info = await this.lookupService.ItemSalesInfoAsync(itemNo, locationCode);
            }
            catch
            {

            }
            return info;
        }
    }
}
