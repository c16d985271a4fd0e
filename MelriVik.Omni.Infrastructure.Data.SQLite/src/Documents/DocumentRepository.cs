/*
 * Persists inventory documents as a header row plus line rows in SQLite. It also exposes the
 * schema SQL (create, drop and column-adding ALTERs) as constants for callers to run. Each public
 * method opens its own Connection, delegates to DocumentProvider or DocumentLineProvider, and
 * wraps any failure in an InventoryException with a step-specific error code. Saving replaces the
 * stored document: header and lines are deleted, then rewritten from memory inside one
 * transaction. Reading by id fetches the header, then loads its lines through a second connection.
 */
using System;
using System.Collections.Generic;
using MelriVik.Omni.Domain.DataModel.Inventory;
using MelriVik.Omni.Domain.DataModel.Inventory.Documents;
using MelriVik.Omni.Domain.DataModel.Inventory.Documents.SpecialCase;
using MelriVik.Omni.Domain.Services.Inventory.Documents;
using MelriVik.Omni.Infrastructure.Data.SQLite.DB;

namespace MelriVik.Omni.Infrastructure.Data.SQLite.Inventory.Documents
{
    public class DocumentRepository : IDocumentRepository
    {
        /// <summary>
        /// Two statements in one string, so the executor must accept multi-statement text; COLLATE
        /// NOCASE makes ids that differ only in letter case collide on the primary key, and lines
        /// are tied to headers only by DOCUMENTID, with no foreign key.
        /// </summary>
        public const string CreateTable = @"CREATE TABLE " + @" IF NOT EXISTS DOCUMENTHEADERTABLE (
			                                        DOCUMENTID	nvarchar(20) NOT NULL COLLATE NOCASE,
			                                        TRANSACTIONID	nvarchar(20) NULL COLLATE NOCASE,
			                                        TRANSACTIONTYPE	nvarchar(20) NULL COLLATE NOCASE,
			                                        DOCUMENTNUMBER	nvarchar(20) NULL COLLATE NOCASE,
			                                        TERMINAL	nvarchar(20) NULL COLLATE NOCASE,
			                                        INVENTORYLOCATION	nvarchar(20) NULL COLLATE NOCASE,
			                                        TOTALQTY	numeric (28, 12) NULL,
			                                        QTYLEFT	numeric (28, 12) NULL,
			                                        DOCUMENTMEMBER	nvarchar(20) NULL COLLATE NOCASE,
			                                        DOCUMENTMEMBERNAME	nvarchar(40) NULL COLLATE NOCASE,
			                                        DOCUMENTTYPE	nvarchar(20) NULL COLLATE NOCASE,
			                                        EXPECTEDDATE	nvarchar(20) NULL COLLATE NOCASE,
			                                        BLINDTOTALNUMBEROFRECOUNTS int NULL,
			                                        BLINDRECOUNTCOUNTER int NULL ,
			                                        INPUTTYPE	int NULL,
			                                        ISRECEIVEPO	int NULL,
			                                        QUANTITYMETHOD nvarchar(10) NULL,
			                                        QUICKSCANQUANTITY  numeric(28, 12) NULL,
			                                        NUMBEROFLINES numeric(28, 12) NULL,		
			                                        ENTRYTYPE	int NULL,	
			                                        DOCUMENTLINEFIELDS	int NULL,
                                          CONSTRAINT PK_DOCMUENTHEADERTABLE  PRIMARY KEY (DOCUMENTID) );

                                        CREATE TABLE " + @" IF NOT EXISTS DOCUMENTLINESTABLE (
			                                        DOCUMENTID	nvarchar(20) NOT NULL COLLATE NOCASE,
			                                        DOCUMENTLINEID	nvarchar(100) NOT NULL,
			                                        ITEM	nvarchar(30) NULL COLLATE NOCASE,
			                                        QTY	numeric (28, 12) NULL,
			                                        OUTSTANDINGQTY	numeric (28, 12) NULL ,
			                                        ENTEREDQTY	numeric (28, 12) NULL,
			                                        VOIDED	int NULL,
			                                        UNITOFMEASURE	nvarchar(20) NULL COLLATE NOCASE,
			                                        UNITOFMEASUREQTY	numeric (28, 12) NULL,
			                                        QUANTITYBASE	numeric (28, 12) NULL,
			                                        OUTSTANDINGQUANTITYBASE	numeric (28, 12) NULL,
			                                        VENDOR	nvarchar(20) NULL COLLATE NOCASE,
			                                        DISPLAYORDER	int NULL,
			                                        LINEINPUTMETHOD	int NULL,
			                                        SCANITEMONRECOUNT	int NULL,
			                                        BARCODE	nvarchar(80) NULL COLLATE NOCASE,
			                                        VARIANTID	nvarchar(20) NULL COLLATE NOCASE,
                                                    LINENUMBER  nvarchar(20) NULL COLLATE NOCASE,
                                                    PURCHASENUMBERLINENUMBER  nvarchar(20) NULL COLLATE NOCASE,
			                                        LOTNUMBER	Text NULL COLLATE NOCASE,
			                                        SERIALNUMBER	Text NULL COLLATE NOCASE,
			                                        EXPIRATIONDATE	Text NULL COLLATE NOCASE,
                                         CONSTRAINT PK_DOCUMENTLINESTABLE  PRIMARY KEY (DOCUMENTID, DOCUMENTLINEID) );";

        /// <summary>
        /// Drops both tables and every stored document with them.
        /// </summary>
        public const string DeleteTable = @"DROP TABLE IF EXISTS DOCUMENTHEADERTABLE;
                                            DROP TABLE IF EXISTS DOCUMENTLINESTABLE;";

        /// <summary>
        /// SQLite only lets ADD COLUMN add a NOT NULL column when it has a non-null default, hence
        /// default 0; adding a column that already exists is an error, and CreateTable already
        /// defines these columns.
        /// </summary>
        public const string UpdateTable1 = @"ALTER TABLE DOCUMENTHEADERTABLE ADD COLUMN ENTRYTYPE	int default 0 NOT NULL";
        public const string UpdateTable2 = @"ALTER TABLE DOCUMENTHEADERTABLE ADD COLUMN DOCUMENTLINEFIELDS	int default 0 NOT NULL";
        /// <summary>
        /// These added line columns are nullable, so they need no default.
        /// </summary>
        public const string UpdateTable3 = @"ALTER TABLE DOCUMENTLINESTABLE ADD COLUMN LOTNUMBER	Text NULL COLLATE NOCASE";
        public const string UpdateTable4 = @"ALTER TABLE DOCUMENTLINESTABLE ADD COLUMN SERIALNUMBER	Text NULL COLLATE NOCASE";
        public const string UpdateTable5 = @"ALTER TABLE DOCUMENTLINESTABLE ADD COLUMN EXPIRATIONDATE	Text NULL COLLATE NOCASE";

        /// <summary>
        /// Returns headers only; no document lines are loaded here.
        /// </summary>
        public List<Document> SavedDocumentsGetAll()
        {
            var savedDocs = new List<Document>();

            try
            {
                using (var conn = new Connection())
                {
                    var doc = new DocumentProvider();
                    savedDocs = doc.GetAll(conn);
                }
            }
            catch (Exception e)
            {
                throw new InventoryException(InventoryErrorCode.RepositoryErrorGetAllDocuments, e);
            }

            return savedDocs;
        }

        public Document DocumentGetById(string documentId)
        {
            // This placeholder is overwritten by whatever GetById returns, so a missing id yields
            // null rather than an UnknownDocument.
            Document document = new UnknownDocument(string.Empty);

            try
            {
                using (var conn = new Connection())
                {
                    var doc = new DocumentProvider();
                    document = doc.GetById(conn, documentId);
                    if (document != null)
                    {
                        // Lines load through a second connection while this one is still open; a
                        // failure there arrives wrapped twice, as RepositoryErrorGetDocumentLines
                        // inside RepositoryErrorGetDocumentById.
                        DocumentAddLines(document);
                    }
                }
            }
            catch (Exception e)
            {
                throw new InventoryException(InventoryErrorCode.RepositoryErrorGetDocumentById, e);
            }

            return document;
        }

        public int DocumentGetNumberOf()
        {
            var amount = 0;

            try
            {
                using (var conn = new Connection())
                {
                    var doc = new DocumentProvider();
                    // Convert.ToInt32 throws if the count exceeds the int range, and that error is
                    // reported as RepositoryErrorGetDocumentCount.
                    amount = Convert.ToInt32(doc.GetCount(conn));
                }
            }
            catch (Exception e)
            {
                throw new InventoryException(InventoryErrorCode.RepositoryErrorGetDocumentCount, e);
            }

            return amount;
        }

        private void DocumentAddLines(Document document)
        {
            try
            {
                using (var conn = new Connection())
                {
                    var docLines = new DocumentLineProvider();
                    // AddRange appends to the lines the document already holds, so running this
                    // twice on one document would duplicate its lines.
                    document.DocumentLines.AddRange(docLines.GetByDocumentId(conn, document.Id));
                }
            }
            catch (Exception e)
            {
                throw new InventoryException(InventoryErrorCode.RepositoryErrorGetDocumentLines, e);
            }
        }

        /// <summary>
        /// Replaces any stored copy of the document with its current in-memory state, header and
        /// lines together.
        /// </summary>
        public void DocumentSave(Document document)
        {
            Transaction transaction = null;

            try
            {
                using (var conn = new Connection())
                {
                    transaction = conn.BeginTransaction();

                    // Deleting first avoids primary-key conflicts when the rows are inserted
                    // again, and it removes stored lines that are no longer in the document.
                    DocumentDeleteHeader(document.Id, conn, transaction);
                    DocumentDeleteLines(document.Id, conn, transaction);

                    DocumentInsertHeader(document, conn, transaction);
                    foreach (DocumentLine line in document.DocumentLines)
                    {
                        // The parent document is passed with each line so the line provider can
                        // relate the row to its header.
                        DocumentInsertLine(document, line, conn, transaction);
                    }

                    // The commit runs only after every insert has succeeded; any failure jumps to
                    // the catch before this point.
                    transaction.Commit();
                    transaction.Dispose();
                }
            }
            catch (Exception e)
            {
                // transaction is still null if the connection or BeginTransaction failed, and then
                // there is nothing to roll back.
                if (transaction != null)
                    transaction.Rollback();

                // Helper failures are already InventoryExceptions, so they end up nested inside
                // RepositoryErrorSaveDocument, and the inner code shows which step failed.
                throw new InventoryException(InventoryErrorCode.RepositoryErrorSaveDocument, e);
            }
        }

        /// <summary>
        /// Removes the header and its lines in one transaction so that neither is left without the
        /// other.
        /// </summary>
        public void DocumentDelete(string docId)
        {
            Transaction transaction = null;

            try
            {
                using (var conn = new Connection())
                {
                    transaction = conn.BeginTransaction();

                    DocumentDeleteHeader(docId, conn, transaction);
                    DocumentDeleteLines(docId, conn, transaction);

                    transaction.Commit();
                    transaction.Dispose();
                    conn.Close();
                }
            }
            catch (Exception e)
            {
                if (transaction != null)
                    transaction.Rollback();

                throw new InventoryException(InventoryErrorCode.RepositoryDeleteDocument, e);
            }
        }

        /// <summary>
        /// The transaction parameter defaults to null, but every caller in this class passes the
        /// open one so the delete joins the surrounding unit of work.
        /// </summary>
        private void DocumentDeleteHeader(string documentID, Connection conn, Transaction transaction = null)
        {
            try
            {
                var doc = new DocumentProvider();
                doc.DeleteById(conn, documentID, transaction);
            }
            catch (Exception e)
            {
                throw new InventoryException(InventoryErrorCode.RepositoryErrorDeleteDocumentHeader, e);
            }
        }

        private void DocumentDeleteLines(string documentID, Connection conn, Transaction transaction = null)
        {
            try
            {
                var docLines = new DocumentLineProvider();
                docLines.DeleteByDocumentId(conn, documentID, transaction);
            }
            catch (Exception e)
            {
                throw new InventoryException(InventoryErrorCode.RepositoryErrorDeleteDocumentLines, e);
            }
        }

        private void DocumentInsertHeader(Document document, Connection conn, Transaction transaction = null)
        {
            try
            {
                var doc = new DocumentProvider();
                doc.Save(conn, document, transaction);
            }
            catch (Exception e)
            {
                throw new InventoryException(InventoryErrorCode.RepositoryErrorInsertDocumentHeader, e);
            }
        }

        /// <summary>
        /// A new DocumentLineProvider is created for each line; only the connection and transaction
        /// are shared across the loop.
        /// </summary>
        private void DocumentInsertLine(Document document, DocumentLine line, Connection conn, Transaction transaction = null)
        {
            try
            {
                var docLines = new DocumentLineProvider();
                docLines.Save(conn, document, line, transaction);
            }
            catch (Exception e)
            {
                throw new InventoryException(InventoryErrorCode.RepositoryErrorInsertDocumentLines, e);
            }
        }
    }
}
