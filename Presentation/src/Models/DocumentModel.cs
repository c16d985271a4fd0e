/*
 * Acts as the document layer for the inventory screens, choosing per call between a local SQLite
 * document repository and a remote Omniservice one. Both are handed to the same DocumentService.
 * The remote calls search, fetch and send documents, and the local calls save, load, delete and
 * count them. Save, delete and send set AppData.DocumentNumberNeedsUpdate, and UpdateDocumentCount
 * clears it after refreshing AppData.DocumentCount. Most methods report exceptions through
 * HandleUIExceptionAsync and return null, false or a placeholder. SendDocuments sends a list one
 * document at a time by recursion.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Android.Content;
using Android.Views;
using MelriVik.Omni.Domain.DataModel.Inventory.Documents;
using MelriVik.Omni.Domain.DataModel.Inventory.Documents.SpecialCase;
using MelriVik.Omni.Domain.DataModel.Inventory.Items;
using MelriVik.Omni.Domain.Services.Inventory.Documents;
using MelriVik.Omni.Domain.Services.Inventory.Items;
using MelriVik.Omni.GUIExtensions.Android.Dialog;
using MelriVik.Omni.Inventory.Infrastructure.Data.Sqlite.Items;
using Presentation.Dialogs;
using Presentation.Utils;

namespace Presentation.Models
{
    public class DocumentModel : BaseModel
    {
        /// <summary>
        /// The service holds no repository; each call passes the local or remote one explicitly.
        /// </summary>
        private readonly DocumentService documentService;
        private readonly IDocumentRepository localDocumentRepository;
        private readonly IDocumentServerRepository remoteDocumentRepository;
        private readonly IItemRepository itemRepository;
        public DocumentModel(Context context) : base(context)
        {
            documentService = new DocumentService();
            // This is the local SQLite store for saved documents.
            localDocumentRepository =  new MelriVik.Omni.Infrastructure.Data.SQLite.Inventory.Documents.DocumentRepository();
            // This is the remote Omniservice store used for searching, fetching and sending
            // documents.
            remoteDocumentRepository = new MelriVik.Omni.Infrastructure.Data.Omniservice.Inventory.Documents.DocumentRepository();
            itemRepository = new ItemRepository();
        }

        /// <summary>
        /// This runs a remote search under a progress dialog and returns null on failure. The
        /// service takes itemNo before inputType and isReceivePO, which differs from this method's
        /// parameter order.
        /// </summary>
        public async Task<List<Document>> GetDocuments(string storeId, 
                                                                    string terminalId,
                                                                    DocumentValueType valueType,
                                                                    string value,
                                                                    DocumentProcessType processType,
                                                                    string locationNo,
                                                                    DocumentType documentType,
                                                                    DocumentInputType inputType,
                                                                    bool isReceivePO,
                                                                    string itemNo)
        {
            List<Document> documents = null;
            var progressDialog = new InventoryProgressDialog(Context);
            progressDialog.SetMessage(Context.GetString(Resource.String.LoadingMess_DocumentSearch));
            progressDialog.Show();

            try
            {
                documents = await documentService.DocumentGetListAsync(remoteDocumentRepository, storeId, terminalId, 
                                                                        valueType, value, processType, locationNo, documentType, itemNo, inputType, isReceivePO);
            }
            catch (Exception ex)
            {
                await HandleUIExceptionAsync(ex);
            }
            
            progressDialog.Dismiss();
            return documents;
        }
        
        /// <summary>
        /// This runs a remote search for active document values and returns null on failure.
        /// storeId and terminalId go last in the service call.
        /// </summary>
        public async Task<List<ActiveDocumentValue>> GetActiveDocuments(string storeId, 
                                                                        string terminalId,
                                                                        DocumentValueType valueType,
                                                                        string value,
                                                                        DocumentProcessType processType,
                                                                        string locationNo,
                                                                        DocumentType documentType)
        {
            List<ActiveDocumentValue> activeDocumentValues = null;
            var progressDialog = new InventoryProgressDialog(Context);
            progressDialog.SetMessage(Context.GetString(Resource.String.LoadingMess_DocumentSearch));
            progressDialog.Show();

            try
            {
                activeDocumentValues = await documentService.ActiveDocumentValuesGetListAsync(remoteDocumentRepository, valueType, value, processType, locationNo, documentType, storeId, terminalId);
            }
            catch (Exception ex)
            {
                await HandleUIExceptionAsync(ex);
            }
            
            progressDialog.Dismiss();
            return activeDocumentValues;
        }
        
        /// <summary>
        /// This runs a remote search driven by an ItemDocument and returns null on failure.
        /// </summary>
        public async Task<List<Document>> GetItemDocuments(string storeId, 
                                                            string terminalId,
                                                            DocumentValueType valueType,
                                                            string value,
                                                            DocumentProcessType processType,
                                                            string locationNo,
                                                            ItemDocument itemDocument,
                                                            DocumentInputType inputType,
                                                            bool isReceivePO)
        {
            List<Document> documents = null;
            var progressDialog = new InventoryProgressDialog(Context);
            progressDialog.SetMessage(Context.GetString(Resource.String.LoadingMess_DocumentSearch));
            progressDialog.Show();

            try
            {
                documents = await documentService.ItemDocumentGetListAsync(remoteDocumentRepository, 
                    valueType, value, processType, locationNo, itemDocument, storeId, terminalId, inputType, isReceivePO);
            }
            catch (Exception ex)
            {
                await HandleUIExceptionAsync(ex);
            }
            
            progressDialog.Dismiss();
            return documents;
        }

        /// <summary>
        /// Saved documents are read without a progress dialog, and the result is null on failure.
        /// </summary>
        public async Task<List<Document>> GetLocalDocuments()
        {
            List<Document> documents = null;

            try
            {
                documents = await documentService.DocumentGetSavedListAsync(localDocumentRepository);
            }
            catch (Exception ex)
            {
                await HandleUIExceptionAsync(ex);
            }

            return documents;
        }
        
        /// <summary>
        /// This runs without a progress dialog and returns null on failure.
        /// </summary>
        public async Task<Document> DocumentSearch(string documentId, string terminalId, DocumentInputType inputType)
        {
            Document document = null;
            try
            {
                // The false flag is fixed here, so this lookup never takes the caller's receive-PO
                // setting.
                document = await documentService.DocumentGetByRequestTypeAsync(remoteDocumentRepository, documentId, terminalId, inputType, false);
            }
            catch (Exception ex)
            {
                await HandleUIExceptionAsync(ex);
            }

            return document;
        }

        /// <summary>
        /// The count flag is set only when the save did not throw.
        /// </summary>
        public async Task<bool> SaveDocument(Document document)
        {
            try
            {
                await documentService.DocumentSaveAsync(localDocumentRepository, document);
                AppData.DocumentNumberNeedsUpdate = true;
                return true;
            }
            catch (Exception ex)
            {
                await HandleUIExceptionAsync(ex);
            }
            return false;
        }

        /// <summary>
        /// Any exception is swallowed here without a message, which leaves both the old count and
        /// the flag unchanged.
        /// </summary>
        public async Task UpdateDocumentCount()
        {
            try
            {
                AppData.DocumentCount = await documentService.DocumentGetNumberOfAsync(localDocumentRepository);
                AppData.DocumentNumberNeedsUpdate = false;
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// The method starts from an UnknownDocument carrying the requested id, so a failed load
        /// returns that placeholder rather than null. SendDocuments tests for it.
        /// </summary>
        public async Task<Document> GetLocalDocument(string prCountingHeaderNumber)
        {
            Document document = new UnknownDocument(prCountingHeaderNumber);
            try
            {
                document = await documentService.DocumentGetAsync(localDocumentRepository, prCountingHeaderNumber);
            }
            catch (Exception ex)
            {
                await HandleUIExceptionAsync(ex);
            }
            
            return document;
        }
        
        /// <summary>
        /// With checkLocal, only prCountingHeaderNumber is used, as the local key. Otherwise the
        /// remote repository is asked for the document, and the item repository is passed too. The
        /// result is null on failure.
        /// </summary>
        public async Task<Document> GetDocument(string prCountingHeaderNumber, string documentNumber, string storeId, string terminalId, DocumentInputType inputType, string locationNo, bool isReceivePO, bool checkLocal = true)
        {
            Document document = null;
            
            var progressDialog = new InventoryProgressDialog(Context);
            progressDialog.SetMessage(Context.GetString(Resource.String.LoadingMess_DocumentGet));
            progressDialog.Show();
            
            try
            {
                if (checkLocal)
                {
                    document = await documentService.DocumentGetAsync(localDocumentRepository, prCountingHeaderNumber);
                }
                else
                {
                    // The request type is chosen by comparing the two numbers. For example, "X"
                    // and "X" give Document, while "X" and "Y" give PRCountingHeader; in both
                    // cases prCountingHeaderNumber is the id sent.
                    var requestType = DocumentRequestType.PRCountingHeader;
                    if (prCountingHeaderNumber == documentNumber)
                    {
                        requestType = DocumentRequestType.Document;
                    }
                    document = await documentService.DocumentGetAsync(remoteDocumentRepository, itemRepository, prCountingHeaderNumber, terminalId, requestType, storeId, inputType, locationNo, isReceivePO);
                }
            }
            catch (Exception ex)
            {
                await HandleUIExceptionAsync(ex);
            }
            
            progressDialog.Dismiss();
            return document;
        }

        /// <summary>
        /// The count flag is set only when the local delete did not throw.
        /// </summary>
        public async Task<bool> DeleteDocument(Document document)
        {
            try
            {
                await documentService.DocumentDeleteAsync(localDocumentRepository, document);
                AppData.DocumentNumberNeedsUpdate = true;
                return true;
            }
            catch (Exception ex)
            {
                await HandleUIExceptionAsync(ex);
            }
            
            return false;
        }

        /// <summary>
        /// A document without changes gets an informational dialog and false, and nothing is sent.
        /// Otherwise the terminal's store, id and staff from AppData go with the send.
        /// </summary>
        public async Task<bool> SendDocument(Document document, string locationNo = "")
        {
            if (!document.HasChanges())
            {
                var dialog = new InventoryDialog(Context);
                dialog.SetMessage(Resource.String.Validate_SendDocumentNothingChanged);
                dialog.SetPositiveButton(Resource.String.Dialog_DismissEntries);
                await dialog.Show();
                return false;
            }
            
            var success = false;

            var progressDialog = new InventoryProgressDialog(Context);
            progressDialog.SetMessage(Context.GetString(Resource.String.LoadingMess_DocumentSend));
            progressDialog.Show();
            
            try
            {
                success = await documentService.DocumentSendAndRemoveLocallyAsync(localDocumentRepository, document, AppData.Terminal.Store.Id, AppData.Terminal.Id, AppData.Terminal.Staff.Id, locationNo, remoteDocumentRepository);
                // The flag is set whenever the call returns, even if it reports false.
                AppData.DocumentNumberNeedsUpdate = true;
            }
            catch (Exception ex)
            {
                await HandleUIExceptionAsync(ex);
            }
            
            progressDialog.Dismiss();
            return success;
        }

        /// <summary>
        /// Sends the list head-first by recursion and empties the caller's list in place.
        /// currentMask is the 1-based position shown in the progress message. For three documents
        /// where the second fails validation, calls 1 and 3 send, call 2 skips, and a fourth call
        /// with an empty list shows Validate_DocumentDiff.
        /// </summary>
        public async Task SendDocuments(List<Document> documents, int currentMask = 1, bool skippedDocuments = false, string locationNo = "")
        {
            // This is the recursion's end. The mismatch message appears only if some document was
            // skipped along the way.
            if (documents.Count == 0)
            {
                if (skippedDocuments)
                    await ShowDialogAsync(Resource.String.Validate_DocumentDiff);
                return;
            }

            var dialog = new InventoryProgressDialog(Context);
            dialog.SetMessage(string.Format(Context.GetString(Resource.String.Validate_DocumentsChecked), currentMask));
            dialog.Show();

            var document = documents[0];

            // A document with no lines is reloaded from local storage by its id before it is
            // checked.
            if (document.DocumentLines == null || document.DocumentLines.Count == 0)
            {
                document = await GetLocalDocument(document.Id);
            }

            // A document that cannot be loaded stops the whole run without a message, and the
            // remaining documents stay in the list.
            if (document is UnknownDocument)
            {
                dialog.Dismiss();
                return;
            }
            
            if (document.ValidateDocumentLineEntries())
            {
                try
                {
                    await documentService.DocumentSendAndRemoveLocallyAsync(localDocumentRepository, document, AppData.Terminal.Store.Id, AppData.Terminal.Id, AppData.Terminal.Staff.Id, locationNo, remoteDocumentRepository);
                    AppData.DocumentNumberNeedsUpdate = true;
                }
                catch (Exception ex)
                {
                    // A send failure also stops the run, leaving the failed document and the ones
                    // after it in the list.
                    dialog.Dismiss();
                    await HandleUIExceptionAsync(ex);
                    return;
                }
            }
            else
            {
                // An invalid document is not sent but is still removed from the list. The flag
                // then carries to the final call.
                skippedDocuments = true;
            }

            dialog.Dismiss();
            documents.RemoveAt(0);
            await SendDocuments(documents, currentMask + 1, skippedDocuments, locationNo);
        }


        /// <summary>
        /// The image goes straight to the remote repository with an empty string for the parameter
        /// between docType and image. The result is false on failure.
        /// </summary>
        public async Task<bool> SendImage(string maskNo, string transactionNo, int transactionLineNo, int docType, string image, string imageDescription)
        {
            try
            {
                return await documentService.SendDocumentImageAsync(remoteDocumentRepository, maskNo, transactionNo, transactionLineNo, docType, string.Empty, image,
                    imageDescription);
            }
            catch (Exception ex)
            {
                await HandleUIExceptionAsync(ex);
            }
            return false;
        }

        /// <summary>
        /// The service call is synchronous and only wrapped for error display. The line is null on
        /// failure, and an omitted expirationDate is passed as null.
        /// </summary>
        public async Task<DocumentLine> DocumentAddItem(Document document, InventoryItem item, DocumentLineInputMethod inputMethod, decimal qty, string lotNumber = "", string serialNumber = "", DateTime? expirationDate = default)
        {
            DocumentLine line = null;

            try
            {
                line = documentService.DocumentAddItem(document, item, inputMethod, qty, lotNumber, serialNumber, expirationDate);
            }
            catch (Exception ex)
            {
                await HandleUIExceptionAsync(ex);
            }

            return line;
        }
    }
}
