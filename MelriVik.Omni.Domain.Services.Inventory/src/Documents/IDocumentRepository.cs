/*
 * Declares a contract for keeping Document objects: listing the saved ones, reading or deleting
 * one by its string id, saving one, and returning their number as an int.
 */
using MelriVik.Omni.Domain.DataModel.Inventory.Documents;
using System.Collections.Generic;

namespace MelriVik.Omni.Domain.Services.Inventory.Documents
{
    public interface IDocumentRepository
    {
        List<Document> SavedDocumentsGetAll();
        Document DocumentGetById(string documentId);
        void DocumentSave(Document document);
        void DocumentDelete(string docId);
        int DocumentGetNumberOf();
    }
}
