/*
 * Declares a contract for exchanging documents with a server. Documents can be fetched singly, as
 * lists or as active document values, filtered by value type, process type, location and store and
 * terminal ids. A Document or an image can be sent back, with a bool result. ASN documents and
 * their lines are read and sent through separate calls.
 */
using MelriVik.Omni.Domain.DataModel.Inventory.AsnDocuments;
using MelriVik.Omni.Domain.DataModel.Inventory.Documents;
using System.Collections.Generic;

namespace MelriVik.Omni.Domain.Services.Inventory.Documents
{
    public interface IDocumentServerRepository
    {
        Document DocumentGet(string prCountingHeaderNo, string terminalId, DocumentRequestType documentRequestType, string storeId, DocumentInputType docInputType, string locationId, bool isReceivePO);
        Document DocumentGetByRequestType(string documentId, string terminalId);
        List<Document> DocumentGetList(string storeId, string terminalId, DocumentValueType valueType, string value, DocumentProcessType processType, string locationNo, DocumentType documentType, string itemNo);
        /// <summary>
        /// The bool result lets the caller see whether the send went through; staffId travels
        /// alongside the store, terminal and location ids.
        /// </summary>
        bool DocumentSend(Document document, string storeId, string terminalId, string staffId, string locationId);
        List<ActiveDocumentValue> ActiveDocumentValuesGetList(DocumentValueType valueType, string value, DocumentProcessType processType, string locationNo, DocumentType documentType, string storeId, string terminalId);
        List<Document> ItemDocumentGetList(DocumentValueType valueType, string value, DocumentProcessType processType, string locationNo, ItemDocument itemDocument, string storeId, string terminalId);
        /// <summary>
        /// The image and its description are passed as strings; mask number, transaction number and
        /// an int line number identify where they belong.
        /// </summary>
        bool SendDocumentImage(string maskNo, string transactionNo, int transactionLineNo, int docType, string docNo, string image, string imageDescription);
        List<AsnDocument> ASNDocumentGet(string vendorNo, string locationCode);
        /// <summary>
        /// Lines are read per document number, separately from ASNDocumentGet, which selects
        /// headers by vendor and location code.
        /// </summary>
        List<AsnDocumentLine> ASNDocumentLineGet(string documentNo);
        bool ASNScanSend(AsnDocument document);
    }
}
