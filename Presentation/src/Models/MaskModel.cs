/*
 * Manages worksheets, each a Mask whose Journal holds JournalLines: loading, listing, adding,
 * editing and deleting lines and pictures, clearing, and sending to the server. MaskService is
 * built over SQLite mask, journal and journal-line repositories, while a MaskRepository from the
 * Omniservice masks namespace (held as an IInventoryTransactionServerRepository) and an
 * ItemRepository are passed into the calls that need them. Add, edit, picture delete, clear and
 * send calls set AppData.WorksheetNumberNeedsUpdate after success, and UpdateWorksheetCount
 * recomputes AppData.WorksheetCount and clears the flag. Errors go to HandleUIExceptionAsync;
 * methods returning bool report failure as false.
 */
using Android.Content;
using MelriVik.Omni.Inventory.Infrastructure.Data.Sqlite.Items;
using MelriVik.Omni.Domain.DataModel.Inventory.Masks;
using MelriVik.Omni.Domain.DataModel.Inventory.Masks.SpecialCase;
using MelriVik.Omni.Domain.DataModel.Inventory.Items;
using MelriVik.Omni.Domain.Services.Inventory.Items;
using MelriVik.Omni.Domain.Services.Inventory.Masks;
using MelriVik.Omni.Infrastructure.Data.Omniservice.Inventory.Masks;
using MelriVik.Omni.Infrastructure.Data.SQLite.Inventory.Transactions;
using Presentation.Dialogs;
using Presentation.Utils;
using System.Threading.Tasks;
using AlertDialog = Android.App.AlertDialog;
using MelriVik.Omni.GUIExtensions.Android.Dialog;
using System;
using System.Collections.Generic;
using System.Linq;
using MelriVik.Omni.Domain.DataModel.Base.Retail;

namespace Presentation.Models
{
    public class MaskModel : BaseModel
    {
        private MaskService maskService;
        private IInventoryTransactionServerRepository inventoryTransactionServerRepository;
        private IItemRepository itemRepository;

        public MaskModel(Context context) : base(context)
        {
            // The unqualified MaskRepository resolves to the Omniservice masks namespace, the only
            // masks repository namespace imported here.
            this.inventoryTransactionServerRepository = new MaskRepository();
            this.itemRepository = new ItemRepository();

            this.maskService = new MaskService(new MelriVik.Omni.Infrastructure.Data.SQLite.Inventory.Masks.MaskRepository(),
                new MelriVik.Omni.Infrastructure.Data.SQLite.Inventory.Masks.JournalRepository(),
                new MelriVik.Omni.Infrastructure.Data.SQLite.Inventory.Masks.JournalLineRepository());
        }

        /// <summary>
        /// Synchronous, so a failure is handed to the async handler via Task.Run without being
        /// awaited; this method returns before the handler finishes.
        /// </summary>
        public void EditJournalLinePictures(string maskId, JournalLine journalLine)
        {
            try
            {
                this.maskService.EditJournalLinePictures(maskId, journalLine);
            }
            catch (Exception ex)
            {
                Task.Run(async () => await HandleUIExceptionAsync(ex));
            }
        }

        public async Task<Mask> MaskGetById(string maskId, string areaId = "", bool loadCycleCounting = false)
        {
            InventoryProgressDialog dialog = new InventoryProgressDialog(Context);
            dialog.SetMessage(Context.GetString(Resource.String.loading_worksheet));
            dialog.Show();
            // UnknownMask("") is the failure value; SendWorksheets checks for this type to stop.
            Mask mask = new UnknownMask("");
            try
            {
                mask = await this.maskService.MaskGetByIdAsync(this.inventoryTransactionServerRepository, this.itemRepository, maskId, areaId, loadCycleCounting);
            }
            catch (Exception ex)
            {
                await HandleUIExceptionAsync(ex);
            }
            // Reached after a caught failure too, so the loading dialog always closes.
            dialog.Dismiss();

            return mask;
        }

        /// <summary>
        /// Returns no value; a failure is reported only through HandleUIExceptionAsync.
        /// </summary>
        public async Task WorksheetItemGetTemplateAsync(Mask mask, string storeId, string terminalId, string maskId, int maskType, string areaId)
        {
            try
            {
                await this.maskService.WorksheetItemGetTemplateAsync(this.inventoryTransactionServerRepository, mask, storeId, terminalId, maskId, maskType, areaId);
            }
            catch (Exception ex)
            {
                await HandleUIExceptionAsync(ex);
            }
        }

        /// <summary>
        /// Returns null if the query throws.
        /// </summary>
        public async Task<List<Mask>> GetMasks(string storeId, string maskGroupId, MaskType maskType)
        {
            List<Mask> masks = null;
            try
            {
                masks = await maskService.MaskGetListByStoreIdAsync(storeId, maskGroupId, maskType);
            }
            catch (Exception ex)
            {
                await HandleUIExceptionAsync(ex);
            }

            return masks;
        }

        /// <summary>
        /// Lists all masks without filtering; null on failure.
        /// </summary>
        public async Task<List<Mask>> GetMasks()
        {
            List<Mask> masks = null;
            try
            {
                masks = await maskService.MaskGetListAsync();
            }
            catch (Exception ex)
            {
                await HandleUIExceptionAsync(ex);
            }

            return masks;
        }

        /// <summary>
        /// Errors are swallowed without a message and the flag is left unchanged, so a pending
        /// update stays pending.
        /// </summary>
        public async Task UpdateWorksheetCount()
        {
            try
            {
                List<Mask> masks = await this.maskService.MaskGetListAsync();
                // Counts only masks with at least one journal line; e.g. masks with 0, 2 and 5
                // lines give a count of 2.
                AppData.WorksheetCount = masks.Where(mask => mask.Journal.NumberOfJournalLines > 0).Count();
                AppData.WorksheetNumberNeedsUpdate = false;
            }
            catch (Exception) { }
        }

        public async Task AddItemToWorksheet(Mask mask, InventoryItem item, decimal qty, string areaId, string lotNumber = "", string serialNumber = "", DateTime? expirationDate = null, UnitOfMeasure uom = null)
        {
            try
            {
                await this.maskService.WorkSheetAddItemAsync(mask, item, qty, areaId, lotNumber, serialNumber, expirationDate, uom);
                // The flag is set only after the service call succeeds.
                AppData.WorksheetNumberNeedsUpdate = true;
            }
            catch (Exception ex)
            {
                await HandleUIExceptionAsync(ex);
            }
        }

        public async Task EditItemInWorksheet(string maskId, JournalLine journalLine, Mask mask, bool markCounted = true)
        {
            try
            {
                await this.maskService.WorksheetEditItemAsync(journalLine, maskId, mask, markCounted);
                AppData.WorksheetNumberNeedsUpdate = true;
            }
            catch (Exception ex)
            {
                await HandleUIExceptionAsync(ex);
            }
        }

        /// <summary>
        /// Returns true only when the service call completes; any exception gives false after the
        /// handler runs.
        /// </summary>
        public async Task<bool> DeleteItemInWorksheet(string maskId, JournalLine journalLine)
        {
            try
            {
                await this.maskService.WorksheetDeleteItemAsync(journalLine, maskId);
                return true;
            }
            catch (Exception ex)
            {
                await HandleUIExceptionAsync(ex);
            }
            return false;
        }

        /// <summary>
        /// Reports success as true and marks the worksheet count for refresh.
        /// </summary>
        public async Task<bool> DeletePictureInWorksheet(PictureInfo pictureInfo)
        {
            try
            {
                await this.maskService.WorksheetDeletePictureAsync(pictureInfo);
                AppData.WorksheetNumberNeedsUpdate = true;
                return true;
            }
            catch (Exception ex)
            {
                await HandleUIExceptionAsync(ex);
            }
            return false;
        }

        /// <summary>
        /// Deletes the whole worksheet through the service; false on failure.
        /// </summary>
        public async Task<bool> ClearWorksheet(Mask mask)
        {
            try
            {
                await this.maskService.WorksheetDeleteAsync(mask);
                AppData.WorksheetNumberNeedsUpdate = true;
                return true;
            }
            catch (Exception ex)
            {
                await HandleUIExceptionAsync(ex);
                return false;
            }
        }

        public async Task<bool> SendWorksheet(Mask mask, string storeId, string terminalId, string staffId)
        {
            // An empty journal is rejected before any network call: the message dialog is awaited,
            // then false is returned.
            if (mask.Journal.NumberOfJournalLines == 0)
            {
                AsyncDialog dialog = new AsyncDialog(Context);
                dialog.SetMessage(Resource.String.worksheet_cant_be_empty);
                dialog.SetPositiveButton(Resource.String.control_ok);
                await dialog.Show();
                return false;
            }

            bool success = false;
            InventoryProgressDialog progressDialog = new InventoryProgressDialog(Context);
            progressDialog.SetMessage(Context.GetString(Resource.String.sending_data));
            progressDialog.Show();

            try
            {
                // Fresh transaction and Omniservice mask repositories are created for each send.
                await this.maskService.WorksheetSendAsync(mask, storeId, terminalId, staffId, new TransactionRepository(), new MaskRepository());
                AppData.WorksheetNumberNeedsUpdate = true;
                success = true;
            }
            catch (Exception ex)
            {
                await HandleUIExceptionAsync(ex);
            }
            // Dismissed after the catch so the sending dialog closes on failure too.
            progressDialog.Dismiss();
            return success;
        }

        /// <summary>
        /// Sends masks one at a time by recursion: it sends masks[0], removes it from the caller's
        /// list and calls itself with currentMask + 1, which only numbers the dialog text. With
        /// three masks the dialog reads 1, 2 and 3 and the list ends empty. It stops on an empty
        /// list, on a failed reload or on the first send error, leaving the unsent masks in the
        /// list.
        /// </summary>
        public async Task SendWorksheets(List<Mask> masks, string storeId, string terminalId, string staffId, int currentMask = 1)
        {
            if(masks.Count == 0)
            {
                return;
            }

            InventoryProgressDialog dialog = new InventoryProgressDialog(Context);
            dialog.SetMessage(string.Format(Context.GetString(Resource.String.sending_data0), currentMask));
            dialog.Show();

            Mask mask = masks[0];

            //If user has got to the list without going into worksheet journallines or -header then journallines are missing, preventing the worksheet from sending.
            if (mask.Journal.JournalLines == null || mask.Journal.JournalLines.Count == 0)
            {
                // MaskGetById shows its own loading dialog while this sending dialog is still
                // open.
                mask = await MaskGetById(mask.Id);
            }

            // If the get failed, then return to prevent a crash
            if (mask is UnknownMask)
            {
                dialog.Dismiss();
                return;
            }

            try
            {
                await this.maskService.WorksheetSendAsync(mask, storeId, terminalId, staffId, new TransactionRepository(), new MaskRepository());
                AppData.WorksheetNumberNeedsUpdate = true;
                dialog.Dismiss();
                // Removed only after a successful send, so a failure keeps this mask at the head
                // of the list.
                masks.RemoveAt(0);
                await SendWorksheets(masks, storeId, terminalId, staffId, currentMask + 1);
            }
            catch (Exception ex)
            {
                dialog.Dismiss();
                await HandleUIExceptionAsync(ex);
            }           
        }
    }
}
