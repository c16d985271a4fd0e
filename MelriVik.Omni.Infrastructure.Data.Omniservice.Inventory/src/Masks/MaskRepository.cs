/*
 * Posts an inventory transaction and then uploads the photos attached to its journal lines.
 * TransactionSend sends the mask with store, terminal and staff. Only if PostData returns true
 * does it walk every journal line's PictureInfos and push each image through its own
 * DocumentRepository's SendDocumentImage. The two worksheet methods are plain single posts that
 * return item and line lists.
 */
using MelriVik.Omni.Domain.DataModel.Inventory;
using MelriVik.Omni.Domain.DataModel.Inventory.Items;
using MelriVik.Omni.Domain.DataModel.Inventory.Masks;
using MelriVik.Omni.Domain.Services.Inventory.Masks;
using MelriVik.Omni.Infrastructure.Data.Omniservice.Base;
using MelriVik.Omni.Infrastructure.Data.Omniservice.Inventory.Documents;
using System.Collections.Generic;

namespace MelriVik.Omni.Infrastructure.Data.Omniservice.Inventory.Masks
{
    public class MaskRepository : BaseRepository, IInventoryTransactionServerRepository
    {
        public bool TransactionSend(Mask mask, string storeId, string terminalId, string staffId)
        {
            // Image uploads go through DocumentRepository.SendDocumentImage, so the document
            // repository's image endpoint is reused rather than duplicated here.
            DocumentRepository docRepo = new DocumentRepository();

            string apiName = "SendInventoryTransaction";
            var request = new { mask = mask, terminalId = terminalId, storeId = storeId, staffId = staffId };
            // A false result returns false straight away and uploads no pictures.
            bool response = PostData<bool>(request, apiName);
            
            //If transaction is succesful then try to add Image line
            if (response)
            {
                // A null PictureInfos is skipped, but mask.Journal and mask.Journal.JournalLines
                // are dereferenced without a check.
                foreach (var line in mask.Journal.JournalLines)
                {
                    if(line.PictureInfos != null)
                    {
                        foreach (var pic in line.PictureInfos)
                        {
                            // Pictures whose Base64 equals the empty string are skipped.
                            if (pic.Base64 != string.Empty)
                            {
                                try
                                {
                                    // int.Parse sits inside the try, so a non-numeric line.Id
                                    // surfaces as an InventoryException just like a failed upload.
                                    // The bool SendDocumentImage returns is not checked, so only
                                    // an exception stops the loop.
                                    docRepo.SendDocumentImage(mask.Id, mask.TransactionId, int.Parse(line.Id), mask.Type, "", pic.Base64, pic.TextComment);
                                }
                                catch (System.Exception ex)
                                {
                                    // The first failing picture ends the loop: later pictures are
                                    // not sent, and the caller gets an exception even though the
                                    // transaction itself was already accepted.
                                    throw new InventoryException(InventoryErrorCode.PhotoNotUploaded, ex);
                                }
                            }
                        }
                    }
                }
                // Reached only when every picture was sent without an exception.
                return true;
            }
            else
            {
                return false;
            }
        }

        public List<InventoryItem> WorksheetItemGetTemplate(string storeId, string terminalId, string maskId, int maskType)
        {
            string apiName = "WorksheetItemsGet";
            // maskType is sent as a plain int alongside the mask id.
            var request = new { storeId = storeId, terminalId = terminalId, maskId = maskId, maskType = maskType };
            List<InventoryItem> response = PostData<List<InventoryItem>>(request, apiName);
            return response;
        }

        public List<StoreInvLine> StoreInventoryGetLines(int workSheetNo, string areaCode, bool addCycleCountItems)
        {
            string apiName = "StoreInventoryLinesGet";
            // Unlike the other calls, this one carries no store or terminal; the worksheet number,
            // area code and cycle-count flag are the only scope.
            var request = new { workSheetNo = workSheetNo, areaCode = areaCode, addCycleCountItems = addCycleCountItems };
            List<StoreInvLine> response = PostData<List<StoreInvLine>>(request, apiName);
            return response;
        }
    }
}
