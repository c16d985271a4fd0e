/*
 * Connects ASN document screens to AsnDocumentService. Each public method passes one or more
 * repositories, created once in the constructor, into a single service call. Any exception is
 * turned into an alert and log entry by the inherited HandleUIExceptionAsync, so nothing is
 * rethrown and callers must check for false or null. Save, delete and local lookup use the
 * document repository. Listing, line loading and scan sending use the server repository, and
 * sending a document takes both. The list, line and send calls keep a progress dialog open while
 * the service works.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Android.Content;
using MelriVik.Omni.Domain.DataModel.Inventory.AsnDocuments;
using MelriVik.Omni.Domain.Services.Inventory.AsnDocuments;
using MelriVik.Omni.Infrastructure.Data.Omniservice.Inventory.Documents;
using MelriVik.Omni.Infrastructure.Data.SQLite.Inventory.AsnDocuments;
using MelriVik.Omni.Inventory.Infrastructure.Data.Sqlite.Items;
using Presentation.Dialogs;
using MelriVik.Omni.Domain.Services.Inventory.Items;
using MelriVik.Omni.Domain.Services.Inventory.Documents;

namespace Presentation.Models
{
    class AsnDocumentModel : BaseModel
    {

        /// <summary>
        /// Holds no state of its own and is shared by every call this model makes; the repositories
        /// are passed into it per call rather than fixed at construction.
        /// </summary>
        private readonly AsnDocumentService asnDocumentService;
        private readonly IAsnDocumentRepository asnDocumentRepository;
        private readonly IDocumentServerRepository serverRepository;
        private readonly IItemRepository itemRepository;

        /// <summary>
        /// The context goes to BaseModel, which uses it for dialogs and resource strings, and the
        /// four dependencies live as long as this model.
        /// </summary>
        public AsnDocumentModel(Context context) : base(context)
        {
            asnDocumentService = new AsnDocumentService();
            asnDocumentRepository = new AsnDocumentRepository();
            serverRepository = new DocumentRepository();
            itemRepository = new ItemRepository();
        }


        /// <summary>
        /// Returns true only when the service finished without throwing; after a failure the alert
        /// has already been awaited by the time false comes back.
        /// </summary>
        public async Task<bool> DocumentSave(AsnDocument asnDocument)
        {
            try
            {

                await asnDocumentService.DocumentSaveAsync(asnDocumentRepository, asnDocument);

            }
            catch (Exception ex)
            {
                await HandleUIExceptionAsync(ex);
                return false;
            }

            return true;
        }

        public async Task<bool> DeleteDocument(AsnDocument document)
        {
            try
            {
                // The Id read is inside the try, so a null document ends as a caught
                // NullReferenceException, the generic unknown-error alert and a false result.
                await asnDocumentService.DocumentDeleteAsync(asnDocumentRepository, document.Id);
            }
            catch (Exception ex)
            {
                await HandleUIExceptionAsync(ex);
                return false;
            }

            return true;
        }

        public async Task<bool> SendDocument(AsnDocument document)
        {
            // An unchanged document is rejected before any progress dialog or server call: the
            // user gets an OK notice and the method returns false.
            if (!document.HasChanges())
            {
                //this document has no changes, no need to send to server
                var noChangesDialog = new InventoryDialog(Context);
                noChangesDialog.SetMessage(Resource.String.asndocument_no_changes).SetPositiveButton(Resource.String.alert_ok);
                await noChangesDialog.Show();
                return false;
            }

            // Stays false when the service throws, so the caller cannot tell a failed send from a
            // send the service reported as unsuccessful.
            bool success = false;

            var progressDialog = new InventoryProgressDialog(Context);
            progressDialog.SetMessage(Context.GetString(Resource.String.asndocument_sending));
            progressDialog.Show();

            try
            {
                success = await asnDocumentService.DocumentSendAndRemoveLocallyAsync(serverRepository, asnDocumentRepository, document);
            }
            catch (Exception exc)
            {
                await HandleUIExceptionAsync(exc);
            }            

            // Runs after the error alert has been awaited, so on failure the progress dialog stays
            // on screen behind the alert until the user closes it.
            progressDialog.Dismiss();

            return success;
        }

        /// <summary>
        /// Returns null when the service throws; otherwise it returns whatever list the service
        /// produced for the vendor and location pair.
        /// </summary>
        public async Task<List<AsnDocument>> AsnDocumentGet(string vendorNo, string locationCode)
        {
            List<AsnDocument> documents = null;
            var progressDialog = new InventoryProgressDialog(Context);
            progressDialog.SetMessage(Context.GetString(Resource.String.asndocument_loading_list));
            progressDialog.Show();

            try
            {
                documents = await asnDocumentService.AsnDocumentGetAsync(serverRepository, vendorNo, locationCode);
            }
            catch (Exception exc)
            {
                await HandleUIExceptionAsync(exc);
            }

            progressDialog.Dismiss();

            return documents;
        }

        public async Task<List<AsnDocumentLine>> AsnDocumentLineGet(string documentId)
        {
            List<AsnDocumentLine> lines = null;
            var progressDialog = new InventoryProgressDialog(Context);
            progressDialog.SetMessage(Context.GetString(Resource.String.asndocument_loading_lines));
            progressDialog.Show();

            try
            {
                // Takes the item repository as well as the server repository; null comes back when
                // the call throws.
                lines = await asnDocumentService.AsnDocumentLineGetAsync(serverRepository, itemRepository, documentId);
            }
            catch (Exception exc)
            {
                await HandleUIExceptionAsync(exc);
            }

            progressDialog.Dismiss();

            return lines;
        }

        public async Task<bool> AsnScanSend(AsnDocument document)
        {
            try
            {
                // No progress dialog is shown here, unlike the other server calls. The service's
                // own boolean is returned as is, and any exception becomes an alert and false.
                return await asnDocumentService.AsnScanSendAsync(serverRepository, document);
            }
            catch (Exception exc)
            {
                await HandleUIExceptionAsync(exc);
                return false;
            }
        }

        public async Task<AsnDocument> GetLocalDocument(string documentId)
        {
            try
            {
                // Reads through the document and item repositories; null is returned only when the
                // lookup throws and the alert has been shown.
                return await asnDocumentService.DocumentGetByIdAsync(asnDocumentRepository, itemRepository, documentId);
            }
            catch (Exception ex)
            {
                await HandleUIExceptionAsync(ex);
                return null;
            }
        }
    }
}
