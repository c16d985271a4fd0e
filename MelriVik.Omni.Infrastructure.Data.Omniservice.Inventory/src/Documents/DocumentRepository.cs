/*
 * Sends document, image and advance shipping notice requests to the service, one endpoint per
 * method. Each method builds an anonymous payload whose property names become the field names
 * PostData receives, and returns the typed result directly. Document lookups take store, terminal
 * and location scope plus the filter enums, DocumentSend uploads a whole Document, and
 * SendDocumentImage attaches one Base64 image to a transaction line. MaskRepository creates its
 * own instance of this class to push journal pictures through SendDocumentImage after a
 * transaction succeeds.
 */
using MelriVik.Omni.Domain.DataModel.Inventory.AsnDocuments;
using MelriVik.Omni.Domain.DataModel.Inventory.Documents;
using MelriVik.Omni.Domain.Services.Inventory.Documents;
using MelriVik.Omni.Infrastructure.Data.Omniservice.Base;
using System.Collections.Generic;

namespace MelriVik.Omni.Infrastructure.Data.Omniservice.Inventory.Documents
{
    public class DocumentRepository : BaseRepository, IDocumentServerRepository
    {
        public Document DocumentGet(string prCountingHeaderNo, string terminalId, DocumentRequestType documentRequestType, string storeId, DocumentInputType docInputType, string locationId, bool isReceivePO)
        {
            string apiName = "DocumentGet";
            // The caller's prCountingHeaderNo goes out under the field name primaryDocumentNo. The
            // payload has six fields, and isReceivePO is not one of them.
            var request = new { primaryDocumentNo = prCountingHeaderNo, terminalId = terminalId, documentRequestType = documentRequestType, storeId = storeId, docInputType = docInputType, locationId = locationId };
            Document response = PostData<Document>(request, apiName);
            return response;
        }

        public Document DocumentGetByRequestType(string documentId, string terminalId)
        {
            // The endpoint is DocumentExtGet, not a name matching this method.
            string apiName = "DocumentExtGet";
            // valueType is fixed to the literal By PrimaryDocNo, so documentId is always looked up
            // as a primary document number.
            var request = new { documentId = documentId, terminalId = terminalId, valueType = "By PrimaryDocNo" };
            Document response = PostData<Document>(request, apiName);
            return response;
        }

        public List<Document> DocumentGetList(string storeId, string terminalId, DocumentValueType valueType, string value, DocumentProcessType processType, string locationNo, DocumentType documentType, string itemNo)
        {
            string apiName = "DocumentGetList";
            // All eight filter arguments are forwarded exactly as given, including a null itemNo,
            // with no defaulting or validation here.
            var request = new { storeId = storeId, terminalId = terminalId, valueType = valueType, value = value, processType = processType, locationNo = locationNo, documentType = documentType, itemNo = itemNo};
            List<Document> response = PostData<List<Document>>(request, apiName);
            return response;
        }

        public bool DocumentSend(Document document, string storeId, string terminalId, string staffId, string locationId)
        {
            string apiName = "DocumentSend";
            // The full Document object goes into the payload together with who sent it and where:
            // staff, terminal, store and location.
            var request = new { document = document, terminalId = terminalId, storeId = storeId, staffId = staffId, locationId = locationId };
            bool response = PostData<bool>(request, apiName);
            return response;
        }

        public List<ActiveDocumentValue> ActiveDocumentValuesGetList(DocumentValueType valueType, string value, DocumentProcessType processType, string locationNo, DocumentType documentType, string storeId, string terminalId)
        {
            string apiName = "ActiveDocumentValuesGetList";
            // Same filter set as DocumentGetList, minus itemNo, but it returns ActiveDocumentValue
            // entries rather than whole documents.
            var request = new { valueType = valueType, value = value, processType = processType, locationNo = locationNo, documentType = documentType, terminalId = terminalId, storeId = storeId };
            List<ActiveDocumentValue> response = PostData<List<ActiveDocumentValue>>(request, apiName);
            return response;
        }

        public List<Document> ItemDocumentGetList(DocumentValueType valueType, string value, DocumentProcessType processType, string locationNo, ItemDocument itemDocument, string storeId, string terminalId)
        {
            string apiName = "ItemDocumentGetList";
            // The ItemDocument is flattened into four fields: itemNo1, itemNo2, variant1 and
            // variant2. A null itemDocument therefore throws NullReferenceException before
            // anything is posted.
            var request = new { valueType = valueType, value = value, processType = processType, locationNo = locationNo, itemNo1 = itemDocument.ItemNo1, itemNo2 = itemDocument.ItemNo2, variant1 = itemDocument.Variant1, variant2 = itemDocument.Variant2, terminalId = terminalId, storeId = storeId};
            List<Document> response = PostData<List<Document>>(request, apiName);
            return response;
        }

        // Document image
        public bool SendDocumentImage(string maskNo, string transactionNo, int transactionLineNo, int docType, string docNo, string image, string imageDescription)
        {
            // MaskRepository.TransactionSend calls this once per journal picture. It passes the
            // mask id as maskNo, the parsed journal line id as transactionLineNo, an empty docNo,
            // and the picture's Base64 text as image.
            string apiName = "SendDocumentImage";
            var request = new { maskNo = maskNo, transactionNo = transactionNo, transactionLineNo = transactionLineNo, docType = docType, docNo = docNo, image = image, imageDescription = imageDescription };
            bool response = PostData<bool>(request, apiName);
            return response;
        }

        // ASN
        public List<AsnDocument> ASNDocumentGet(string vendorNo, string locationCode)
        {
            string apiName = "ASNDocumentGet";
            // Scopes the shipping-notice lookup by vendor and location only; no store or terminal
            // is sent.
            var request = new { vendorNo = vendorNo, locationCode = locationCode };
            List<AsnDocument> response = PostData<List<AsnDocument>>(request, apiName);

            return response;
        }

        public List<AsnDocumentLine> ASNDocumentLineGet(string documentNo)
        {
            string apiName = "ASNDocumentLineGet";
            var request = new { documentNo = documentNo };
            List<AsnDocumentLine> response = PostData<List<AsnDocumentLine>>(request, apiName);
            return response;
        }

        public bool ASNScanSend(AsnDocument document)
        {
            // Only per-line AsnScannedLine projections are posted, not the AsnDocument header. An
            // empty Lines collection posts an empty documentLines list, and a null one throws in
            // the foreach.
            List<AsnScannedLine> asnScannedLines = new List<AsnScannedLine>();

            foreach (var line in document.Lines)
            {
                // Lines are converted in the order they appear in document.Lines, and each input
                // line yields exactly one scanned line.
                asnScannedLines.Add(new AsnScannedLine(line));
            }

            string apiName = "ASNScanSend";
            var request = new { documentLines = asnScannedLines };
            bool response = PostData<bool>(request, apiName);
            return response;
        }
    }
}
