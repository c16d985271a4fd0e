/*
 * Connects callers to two kinds of document storage: a local repository for saved documents and a
 * server repository for fetching, listing and sending them, both passed in on each call rather
 * than held in fields. Every public async method wraps one private synchronous method in Task.Run.
 * Documents fetched from the server are stamped with the caller's input type and receive-PO flag,
 * and single fetches have their line items replaced by records from the item repository.
 * DocumentAddItem edits a document in memory, either merging a scanned quantity into a matching
 * line or appending a new line numbered in steps of 100.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using MelriVik.Omni.Domain.DataModel.Base.Retail;
using MelriVik.Omni.Domain.DataModel.Inventory;
using MelriVik.Omni.Domain.DataModel.Inventory.Documents;
using MelriVik.Omni.Domain.DataModel.Inventory.Documents.SpecialCase;
using MelriVik.Omni.Domain.DataModel.Inventory.Items;
using MelriVik.Omni.Domain.DataModel.Inventory.Items.SpecialCase;
using MelriVik.Omni.Domain.Services.Inventory.Items;

namespace MelriVik.Omni.Domain.Services.Inventory.Documents
{
    // <sumary>
    // Service class for documents.
    // </sumary>
    public class DocumentService
    {
        private List<Document> DocumentGetSavedList(IDocumentRepository documentRepository)
        {
            return documentRepository.SavedDocumentsGetAll();
        }

        /// <summary>
        /// A null or empty id yields an UnknownDocument with an empty id, so callers get an object
        /// back and the repository is never queried with a blank key.
        /// </summary>
        private Document DocumentGet(IDocumentRepository documentRepository, string documentId)
        {
            return string.IsNullOrEmpty(documentId)
                ? new UnknownDocument(string.Empty)
                : documentRepository.DocumentGetById(documentId);
        }

        /// <summary>
        /// Saving is delegated entirely to the local repository; this class does no validation or
        /// line numbering on save.
        /// </summary>
        private void DocumentSave(IDocumentRepository documentRepository, Document document)
        {
            documentRepository.DocumentSave(document);
        }

        /// <summary>
        /// Deletes by the document's Id only; the rest of the document object is not passed to the
        /// repository.
        /// </summary>
        private void DocumentDelete(IDocumentRepository documentRepository, Document document)
        {
            documentRepository.DocumentDelete(document.Id);
        }

        private bool DocumentSendAndRemoveLocally(IDocumentRepository documentRepository, Document document, string storeId, string termianlId, string staffId, string locationId, IDocumentServerRepository iDocumentRepositoryWs)
        {          
            bool sent = iDocumentRepositoryWs.DocumentSend(document, storeId, termianlId, staffId, locationId);
            // Runs only when the send returned true, so a rejected document is still kept on the
            // device; if DocumentSend throws, this line is skipped and the local copy stays.
            if (sent)
            {
                documentRepository.DocumentDelete(document.Id);
            }
            return sent;
        }

        public async Task<List<Document>> DocumentGetSavedListAsync(IDocumentRepository documentRepository)
        {
            return await Task.Run(() => DocumentGetSavedList(documentRepository));
        }

        public async Task<Document> DocumentGetAsync(IDocumentRepository documentRepository, string documentId)
        {
            return await Task.Run(() => DocumentGet(documentRepository, documentId));
        }

        public async Task DocumentSaveAsync(IDocumentRepository documentRepository, Document document)
        {
            await Task.Run(() => DocumentSave(documentRepository, document));
        }

        /// <summary>
        /// Sending and any local deletion run in order on one thread-pool task, and the task's
        /// value is the server's send result.
        /// </summary>
        public async Task<bool> DocumentSendAndRemoveLocallyAsync(IDocumentRepository documentRepository, Document document, string storeId, string termianlId, string staffId, string locationId, IDocumentServerRepository iDocumentRepositoryWs)
        {
            return await Task.Run(() => DocumentSendAndRemoveLocally(documentRepository, document, storeId, termianlId, staffId, locationId,iDocumentRepositoryWs));
        }

        private int DocumentGetNumberOf(IDocumentRepository documentRepository)
        {
            return documentRepository.DocumentGetNumberOf();
        }

        public async Task<int> DocumentGetNumberOfAsync(IDocumentRepository documentRepository)
        {
            return await Task.Run(() => DocumentGetNumberOf(documentRepository));
        }

        public async Task DocumentDeleteAsync(IDocumentRepository documentRepository, Document document)
        {
            await Task.Run(() => DocumentDelete(documentRepository, document));
        }

        /// <summary>
        /// Fetches a document from the server and rebuilds its lines with item data from the item
        /// repository.
        /// </summary>
        private Document DocumentGet(IDocumentServerRepository documentServerRepository, IItemRepository itemRepository,
            string prCountingHeaderNo, string terminalId, DocumentRequestType documentRequestType, string storeId,
            DocumentInputType docInputType, string locationId, bool isReceivePO = false)
        {
            var document = documentServerRepository.DocumentGet(prCountingHeaderNo, terminalId, documentRequestType,
                storeId, docInputType, locationId, isReceivePO);
            // InputType and IsReceivePO are set from the arguments after the fetch, overriding
            // whatever the server returned for them.
            document.InputType = docInputType;
            document.IsReceivePO = isReceivePO;
            foreach (var line in document.DocumentLines)
            {
                // Each line's item is swapped for the one from the item repository, looked up by
                // the server item's id.
                var item = itemRepository.ItemGetById(line.Item.Id, true);
                // The variant is resolved only when the server line carried one, using the server
                // variant id with the looked-up item's id; this runs before line.Item is replaced,
                // so line.Item.Variant still refers to the server's variant here.
                if (line.Item.Variant != null)
                {
                    item.Variant = itemRepository.VariantGetById(line.Item.Variant.Id, item.Id);
                }
                line.Item = item;
            }

            return document;
        }

        private Document DocumentGetByRequestType(IDocumentServerRepository documentRepository, string documentId,
            string terminalId, DocumentInputType inputType = DocumentInputType.ItemNo, bool isReceivePO = false)
        {
            // Unlike the server overload of DocumentGet, line items are left as the server
            // returned them; only InputType and IsReceivePO are stamped, defaulting to ItemNo and
            // false.
            var document = documentRepository.DocumentGetByRequestType(documentId, terminalId);
            document.InputType = inputType;
            document.IsReceivePO = isReceivePO;
            return document;
        }

        private List<Document> DocumentGetList(IDocumentServerRepository documentRepository, string storeId,
            string terminalId, DocumentValueType valueType, string value, DocumentProcessType processType,
            string locationNo, DocumentType documentType, string itemNo, DocumentInputType inputType = DocumentInputType.ItemNo,
            bool isReceivePO = false)
        {
            var documents = documentRepository.DocumentGetList(storeId, terminalId, valueType, value, processType, locationNo,
                documentType, itemNo);
            // Every returned document receives the same input type and receive-PO flag; an empty
            // list is returned unchanged.
            foreach (var document in documents)
            {
                document.InputType = inputType;
                document.IsReceivePO = isReceivePO;
            }

            return documents;
        }

        private bool DocumentSend(IDocumentServerRepository documentRepository, Document document, string storeId,
            string terminalId, string staffId, string locationId)
        {
            return documentRepository.DocumentSend(document, storeId, terminalId, staffId, locationId);
        }

        private List<ActiveDocumentValue> ActiveDocumentValuesGetList(IDocumentServerRepository documentRepository,
            DocumentValueType valueType, string value, DocumentProcessType processType,
            string locationNo, DocumentType documentType, string storeId, string terminalId)
        {
            return documentRepository.ActiveDocumentValuesGetList(valueType, value, processType, locationNo, documentType, storeId, terminalId);
        }

        private List<Document> ItemDocumentGetList(IDocumentServerRepository documentRepository,
            DocumentValueType valueType, string value, DocumentProcessType processType,
            string locationNo, ItemDocument itemDocument, string storeId, string terminalId, DocumentInputType inputType = DocumentInputType.ItemNo, 
            bool isReceivePO = false)
        {
            // Same stamping as DocumentGetList, but the query is keyed by an ItemDocument instead
            // of a document type and item number.
            var documents = documentRepository.ItemDocumentGetList(valueType, value, processType, locationNo, itemDocument,
                storeId, terminalId);
            foreach (var document in documents)
            {
                document.InputType = inputType;
                document.IsReceivePO = isReceivePO;
            }

            return documents;
        }

        /// <summary>
        /// Passes the image string and its description through to the server and returns its
        /// success flag.
        /// </summary>
        private bool SendDocumentImage(IDocumentServerRepository documentRepository, string maskNo, string transactionNo, int transactionLineNo, int docType, 
            string docNo, string image, string imageDescription)
        {
            return documentRepository.SendDocumentImage(maskNo, transactionNo, transactionLineNo, docType, docNo,
                image, imageDescription);
        }

        /// <summary>
        /// The whole fetch, including one item lookup per line and a variant lookup where present,
        /// runs as a single thread-pool task.
        /// </summary>
        public async Task<Document> DocumentGetAsync(IDocumentServerRepository documentRepository,
            IItemRepository itemRepository, string prCountingHeaderNo, string terminalId,
            DocumentRequestType documentRequestType, string storeId, DocumentInputType docInputType, string locationId,
            bool isReceivePO = false)
        {
            return await Task.Run(() =>
                DocumentGet(documentRepository, itemRepository, prCountingHeaderNo, terminalId, documentRequestType,
                    storeId, docInputType, locationId, isReceivePO));
        }

        public async Task<Document> DocumentGetByRequestTypeAsync(IDocumentServerRepository documentRepository,
            string documentId, string terminalId, DocumentInputType inputType = DocumentInputType.ItemNo, bool isReceivePO = false)
        {
            return await Task.Run(() =>
                DocumentGetByRequestType(documentRepository, documentId, terminalId, inputType, isReceivePO));
        }

        public async Task<List<Document>> DocumentGetListAsync(IDocumentServerRepository documentRepository, string storeId, string terminalId,
            DocumentValueType valueType, string value, DocumentProcessType processType, string locationNo,
            DocumentType documentType, string itemNo, DocumentInputType inputType = DocumentInputType.ItemNo, bool isReceivePO = false)
        {
            return await Task.Run(() =>
                DocumentGetList(documentRepository, storeId, terminalId, valueType, value, processType, locationNo,
                    documentType, itemNo, inputType, isReceivePO));
        }

        public async Task DocumentSendAsync(IDocumentServerRepository documentRepository, Document document, string storeId, 
            string terminalId, string staffId, string locationId)
        {
            await Task.Run(() => DocumentSend(documentRepository, document, storeId, terminalId, staffId, locationId));
        }

        /// <summary>
        /// Returns the server's list as is; unlike the document list methods, nothing is stamped
        /// with an input type or receive-PO flag.
        /// </summary>
        public async Task<List<ActiveDocumentValue>> ActiveDocumentValuesGetListAsync(IDocumentServerRepository documentRepository,
            DocumentValueType valueType, string value, DocumentProcessType processType, string locationNo,
            DocumentType documentType, string storeId, string terminalId)
        {
            return await Task.Run(() =>
                ActiveDocumentValuesGetList(documentRepository, valueType, value, processType, locationNo, documentType, storeId, terminalId));
        }

        public async Task<List<Document>> ItemDocumentGetListAsync(IDocumentServerRepository documentRepository,
            DocumentValueType valueType, string value, DocumentProcessType processType, string locationNo,
            ItemDocument itemDocument, string storeId, string terminalId, DocumentInputType inputType = DocumentInputType.ItemNo, 
            bool isReceivePO = false)
        {
            return await Task.Run(() =>
                ItemDocumentGetList(documentRepository, valueType, value, processType, locationNo, itemDocument,
                    storeId, terminalId, inputType, isReceivePO));
        }

        public async Task<bool> SendDocumentImageAsync(IDocumentServerRepository documentRepository, string maskNo, string transactionNo, int transactionLineNo, int docType, 
            string docNo, string image, string imageDescription)
        {
            return await Task.Run(() =>
                SendDocumentImage(documentRepository, maskNo, transactionNo, transactionLineNo, docType, docNo, image, imageDescription));
        }

        /// <summary>
        /// Adds an item via barcode into the document. It takes also the entry type into account for adding the item.
        /// </summary>
        /// <param name="document"></param>
        /// <param name="item"></param>
        /// <param name="inputMethod"></param>
        /// <param name="qty"></param>
        /// <param name="lotNumber"></param>
        /// <param name="serialNumber"></param>
        /// <param name="expirationDate"></param>
        /// <returns>Returns the line where the item was added.</returns>
        public DocumentLine DocumentAddItem(Document document, InventoryItem item, DocumentLineInputMethod inputMethod, decimal qty, string lotNumber = "", string serialNumber = "", DateTime? expirationDate = null)
        {
            // The unit of measure is taken from the item for this document and is used both to
            // match existing lines and for any new line.
            var uom = item.GetCurrentUom(document);
            // A line matches when it has the same item id and, where the line sets them, the same
            // unit of measure and variant; lot and serial match when both sides are empty or when
            // they are equal, and the expiration date must be equal, so two null dates match.
            // Example: a line with lot L1 matches a scan with lot L1 but not one with L2, and a
            // line with no date never matches a dated scan.
            DocumentLine line = null;
            // first we have to check if an corresponding line exists and we take it
            line = document.DocumentLines.FirstOrDefault(doc => doc.Item.Id == item.Id &&
                (doc.UnitOfMeasure == null || doc.UnitOfMeasure.Id == uom.Id) &&
                (doc.Item.Variant == null || string.IsNullOrEmpty(doc.Item.Variant.Id) || doc.Item.Variant.Id == item.Variant.Id) &&
                (string.IsNullOrEmpty(doc.LotNumber) && string.IsNullOrEmpty(lotNumber) || doc.LotNumber == lotNumber) &&
                (string.IsNullOrEmpty(doc.SerialNumber) && string.IsNullOrEmpty(serialNumber) || doc.SerialNumber == serialNumber) &&
                doc.ExpirationDate == expirationDate
            );

            // if we are in enterqnew mode we onbly put data on item lines
            if (document.EntryType == EntryType.EnterQtyNotInOrder)
            {
                // In this mode a new line is always appended; the match result only tells
                // DocumentAddLine whether the item is already in the document, which decides
                // whether the AllowAddingLines check runs.
                return DocumentAddLine(document, item, inputMethod, uom, qty, line != null, lotNumber, serialNumber, expirationDate);
            }
            // if no line was found we add it
            else if (line == null)
            {
                // With no match, the new line goes through DocumentAddLine's AllowAddingLines
                // check, which may throw.
                return DocumentAddLine(document, item, inputMethod, uom, qty, false, lotNumber, serialNumber, expirationDate);
            }
            else
            {
                // The matched line takes the newly scanned item object, replacing the earlier one.
                line.Item = item;
                // Example: a line holding 3 with a scan of 2 becomes 5 in AddItemToQuantity mode;
                // in any other mode it becomes 2.
                if (document.EntryType == EntryType.AddItemToQuantity)
                {
                    line.EnteredQty += qty;
                }
                else
                {
                    line.EnteredQty = qty;
                }
                return line;
            }
        }

        /// <summary>
        /// Adding a new document line.
        /// </summary>
        /// <param name="document"></param>
        /// <param name="item"></param>
        /// <param name="inputMethod"></param>
        /// <param name="uom"></param>
        /// <param name="qty"></param>
        /// <param name="itemExistsInDocument">If this is an update of a given document then the item exists, otherwise it must be a new one</param>
        /// <param name="lotNumber"></param>
        /// <param name="serialNumber"></param>
        /// <param name="expirationDate"></param>
        /// <returns></returns>
        private DocumentLine DocumentAddLine(Document document, InventoryItem item, DocumentLineInputMethod inputMethod, UnitOfMeasure uom, decimal qty, bool itemExistsInDocument, string lotNumber = "", string serialNumber = "", DateTime? expirationDate = null)
        {
            // if item doesn't exist and we can't add items to a document we search for the item little different
            if (!itemExistsInDocument && !document.AllowAddingLines)
            {
                // This looser match ignores lot, serial and expiration date, so when adding lines
                // is not allowed, a scan with a new lot for an item already on the document still
                // passes and gets its own line; only an item, unit or variant absent from the
                // document is refused.
                var existingLine = document.DocumentLines.FirstOrDefault(line => line.Item.Id == item.Id &&
                    (line.UnitOfMeasure == null || line.UnitOfMeasure.Id == uom.Id) &&
                    (line.Item.Variant == null || string.IsNullOrEmpty(line.Item.Variant.Id) || line.Item.Variant.Id == item.Variant.Id)
                );

                if (existingLine == null)
                {
                    // Thrown before anything is added, so the document is left unchanged.
                    throw new InventoryException(InventoryErrorCode.ItemNotFoundInDocument, null);
                }
            }

            // The id comes from GetNextLineNumber before the line is appended, so it is computed
            // from the existing lines only.
            var docLine = new DocumentLine(GetNextLineNumber(document));
            docLine.Item = item;
            docLine.UnitOfMeasure = uom;
            docLine.InputMethod = inputMethod;
            docLine.EnteredQty = qty;
            docLine.SerialNumber = serialNumber;
            docLine.LotNumber = lotNumber;
            docLine.ExpirationDate = expirationDate;
            // New lines carry an UnknownVendor with an empty id rather than null.
            docLine.Vendor = new UnknownVendor(string.Empty);
            // The line is appended to the document's own list, so the caller's document is changed
            // in place as well as the line being returned.
            document.DocumentLines.Add(docLine);
            return docLine;
        }

        // determines the next line number to use
        private string GetNextLineNumber(Document document)
        {
            // The result is the largest numeric line id plus 100. Example: ids 100, 250 and a GUID
            // give 350; no lines, or only GUID or non-numeric ids, give 100.
            int lineNo = 0;
            foreach (var line in document.DocumentLines)
            {
                var guid = System.Guid.Empty;
                // GUID ids are skipped here; any other id that fails integer parsing is dropped by
                // the check below.
                if (System.Guid.TryParse(line.Id, out guid))
                {
                    continue;
                }

                int id = 0;
                // Only ids above the running maximum are kept, so line order does not matter and
                // zero or negative ids never raise the result.
                if (int.TryParse(line.Id, out id) && id > lineNo)
                    lineNo = id;
            }

            lineNo += 100;

            return lineNo.ToString();
        }
    }
}
