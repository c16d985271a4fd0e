/*
 * Manages ASN documents across a local store and a document server. Local save, load and delete go
 * through an IAsnDocumentRepository passed on each call, while server reads and scan sends go
 * through an IDocumentServerRepository. Lines loaded from either source are filled in from an
 * IItemRepository with their item, the chosen variant and the item's current unit of measure.
 * Scanned items are merged into matching lines or appended with rising line numbers, and a
 * document can be sent and deleted locally in one step. The service keeps no state, and each
 * public async method runs its synchronous counterpart on the thread pool.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using MelriVik.Omni.Domain.DataModel.Base.Retail;
using MelriVik.Omni.Domain.DataModel.Inventory.AsnDocuments;
using MelriVik.Omni.Domain.DataModel.Inventory.Items;
using MelriVik.Omni.Domain.Services.Inventory.Documents;
using MelriVik.Omni.Domain.Services.Inventory.Items;

namespace MelriVik.Omni.Domain.Services.Inventory.AsnDocuments
{
    /// <summary>
    /// Local store for ASN documents, keyed by document Id; DocumentGetById may return null, which
    /// the service passes on without item lookups.
    /// </summary>
    public interface IAsnDocumentRepository
    {
        void DocumentSave(AsnDocument document);
        AsnDocument DocumentGetById(string documentId);
        void DocumentDelete(string documentId);
    }

    /// <summary>
    /// Has no fields, so one instance can work with any repositories; every dependency arrives as a
    /// method argument.
    /// </summary>
    public class AsnDocumentService
    {
        public AsnDocumentService()
        {
        }

        #region AsnDocument

        private void DocumentSave(IAsnDocumentRepository repository, AsnDocument document)
        {
            repository.DocumentSave(document);
        }

        public async Task DocumentSaveAsync(IAsnDocumentRepository repository, AsnDocument document)
        {
            // Task.Run moves the blocking repository call off the caller's thread, and an
            // exception from the repository surfaces when the returned task is awaited.
            await Task.Run(() => DocumentSave(repository, document));
        }

        public void DocumentDelete(IAsnDocumentRepository repository, string documentId)
        {
            repository.DocumentDelete(documentId);
        }

        public async Task DocumentDeleteAsync(IAsnDocumentRepository repository, string documentId)
        {
            await Task.Run(() => DocumentDelete(repository, documentId));
        }

        #region Server

        private List<AsnDocument> AsnDocumentGet(IDocumentServerRepository documentRepository, string vendorNo, string locationCode)
        {
            return documentRepository.ASNDocumentGet(vendorNo, locationCode);
        }


        public async Task<List<AsnDocument>> AsnDocumentGetAsync(IDocumentServerRepository documentRepository, string vendorNo, string locationCode)
        {
            return await Task.Run(() => AsnDocumentGet(documentRepository, vendorNo, locationCode));
        }

        private List<AsnDocumentLine> AsnDocumentLineGet(IDocumentServerRepository documentRepository, IItemRepository itemRepository, string documentNo)
        {
            // Each line is enriched in place and the same list object is returned to the caller.
            List<AsnDocumentLine> rec = documentRepository.ASNDocumentLineGet(documentNo);
            foreach (AsnDocumentLine asnDocumentLine in rec)
            {
                asnDocumentLine.Item = itemRepository.ItemGetById(asnDocumentLine.ItemNo, true);
                // Variants are fetched only when the line names one; if no variant Id matches,
                // Item.Variant becomes null.
                if (!string.IsNullOrEmpty(asnDocumentLine.VariantCode))
                {
                    var variants = itemRepository.VariantsGetByItemId(asnDocumentLine.ItemNo);
                    asnDocumentLine.Item.Variant = variants.FirstOrDefault(x => x.Id == asnDocumentLine.VariantCode);
                }

                // Runs after the variant assignment, so GetCurrentUom sees the item as set up for
                // this line.
                asnDocumentLine.UnitOfMeasure = asnDocumentLine.Item.GetCurrentUom();
            }

            return rec;
        }

        public async Task<List<AsnDocumentLine>> AsnDocumentLineGetAsync(IDocumentServerRepository documentRepository, IItemRepository itemRepository, string documentNo)
        {
            return await Task.Run(() => AsnDocumentLineGet(documentRepository, itemRepository, documentNo));
        }

        private bool AsnScanSend(IDocumentServerRepository documentRepository, AsnDocument document)
        {
            return documentRepository.ASNScanSend(document);
        }

        public async Task<bool> AsnScanSendAsync(IDocumentServerRepository documentRepository, AsnDocument document)
        {
            return await Task.Run(() => AsnScanSend(documentRepository, document));
        }

        /// <summary>
        /// The local copy is deleted only when the send returns true, so after a false result the
        /// document stays stored locally. If the send throws, the delete does not happen.
        /// </summary>
        private bool DocumentSendAndRemoveLocally(IDocumentServerRepository serverRepository, IAsnDocumentRepository localRepository, AsnDocument document)
        {
            bool rec = serverRepository.ASNScanSend(document);
            if (rec)
                localRepository.DocumentDelete(document.Id);
            return rec;
        }

        public async Task<bool> DocumentSendAndRemoveLocallyAsync(IDocumentServerRepository serverRepository, IAsnDocumentRepository localRepository, AsnDocument document)
        {
            return await Task.Run(() => DocumentSendAndRemoveLocally(serverRepository, localRepository, document));
        }

        #endregion

        #region Local

        private AsnDocument DocumentGetById(IAsnDocumentRepository repository, IItemRepository itemRepository, string documentId)
        {
            var rec = repository.DocumentGetById(documentId);

            // A missing document comes back as null without any call to the item repository.
            if (rec != null)
            {
                // Same enrichment as the server lines: item, then optional variant, then current
                // unit of measure.
                foreach (AsnDocumentLine asnDocumentLine in rec.Lines)
                {
                    asnDocumentLine.Item = itemRepository.ItemGetById(asnDocumentLine.ItemNo, true);
                    if (!string.IsNullOrEmpty(asnDocumentLine.VariantCode))
                    {
                        var variants = itemRepository.VariantsGetByItemId(asnDocumentLine.ItemNo);
                        asnDocumentLine.Item.Variant = variants.FirstOrDefault(x => x.Id == asnDocumentLine.VariantCode);
                    }

                    asnDocumentLine.UnitOfMeasure = asnDocumentLine.Item.GetCurrentUom();
                }
            }
            return rec;
        }

        public async Task<AsnDocument> DocumentGetByIdAsync(IAsnDocumentRepository repository, IItemRepository itemRepository, string documentId)
        {
            return await Task.Run(() => DocumentGetById(repository, itemRepository, documentId));
        }

        /// <summary>
        /// Merges a scan into an existing line or appends a new one. A line matches when item and
        /// box agree, its unit of measure is null or equal, its variant is empty or equal, lots are
        /// equal or both empty, and expiry dates are equal or the line's year is 1 or 1970 while
        /// the requested year is 1. On a match the quantity is added, so a line holding 5 that is
        /// scanned again with 3 becomes 8, and Item is replaced with the passed item.
        /// </summary>
        public AsnDocumentLine AddItemToDocument(AsnDocument document, InventoryItem item, string boxNumber, decimal qty, string lotNumber = "", DateTime? expirationDate = null)
        {
            if (expirationDate == null)
            {
                // A missing expiry becomes DateTime.MinValue (year 1), which the matching rule
                // treats as no date and which is stored on new lines.
                expirationDate = DateTime.MinValue;
            }
            var uom = item.GetCurrentUom();
            var documentLine = document.Lines.FirstOrDefault(line =>
                line.Item.Id == item.Id &&
                line.BoxNo == boxNumber &&
                (line.UnitOfMeasure == null || line.UnitOfMeasure.Id == uom.Id) &&
                (line.Item.Variant == null || String.IsNullOrEmpty(line.Item.Variant.Id) || line.Item.Variant.Id == item.Variant.Id) &&
                ((String.IsNullOrEmpty(line.BatchLot) && String.IsNullOrEmpty(lotNumber)) || line.BatchLot == lotNumber) &&
                (line.ExpirationDate == expirationDate.Value ||
                 ((line.ExpirationDate.Year == 1 || line.ExpirationDate.Year == 1970) && (expirationDate == null || expirationDate.Value.Year == 1))));

            if (documentLine == null)
            {
                // No line matched, so a new line is created with the unit of measure computed
                // above.
                return AddItemToDocument(document, item, boxNumber, uom, qty, lotNumber, expirationDate);
            }

            documentLine.Item = item;
            documentLine.EnteredQty += qty;
            return documentLine;
        }

        /// <summary>
        /// Numbers the new line after the current highest, copies item, box, unit, quantity and lot
        /// onto it, sets the expiry only when one is given and the variant code only when the item
        /// has a variant, then appends it to document.Lines.
        /// </summary>
        private AsnDocumentLine AddItemToDocument(AsnDocument document, InventoryItem item, string boxNumber, UnitOfMeasure uom, decimal qty, string lotNumber = "", DateTime? expirationDate = null)
        {
            var rec = new AsnDocumentLine();

            rec.ASNDocumentLineNo = GetNextLineNumber(document);
            rec.ASNDocumentNo = document.Id;
            rec.Item = item;
            rec.ItemNo = item.Id;
            rec.BoxNo = boxNumber;
            rec.UnitOfMeasure = uom;
            rec.EnteredQty = qty;
            rec.BatchLot = lotNumber;
            if (expirationDate != null) rec.ExpirationDate = expirationDate.Value;
            if (item.Variant != null)
            {
                rec.VariantCode = item.Variant?.Id;
            }
            document.Lines.Add(rec);

            return rec;
        }

        private int GetNextLineNumber(AsnDocument document)
        {
            int lineNo = 00000;
            foreach (AsnDocumentLine line in document.Lines)
            {
                if (line.ASNDocumentLineNo > lineNo)
                    lineNo = line.ASNDocumentLineNo;
            }
            lineNo += 10000;

            return lineNo;
        }

        #endregion

        #endregion        
    }
}
