/*
 * Stores and loads whole ASN documents, a header plus its lines, by combining AsnDocumentProvider
 * and AsnDocumentLineProvider. Each public call opens its own Connection; saves and deletes run
 * the header and line steps under one transaction so they succeed or roll back together. Saving
 * replaces the document outright: both tables are cleared for the ID, then the header and every
 * line are inserted. Each step wraps its failure in an InventoryException with a step-specific
 * code, and the public method wraps that again with its own code, so the cause sits in the inner
 * exception. The SQL constants define and drop both tables.
 */
using System;
using System.Collections.Generic;
using MelriVik.Omni.Domain.DataModel.Inventory;
using MelriVik.Omni.Domain.DataModel.Inventory.AsnDocuments;
using MelriVik.Omni.Domain.Services.Inventory.AsnDocuments;
using MelriVik.Omni.Infrastructure.Data.SQLite.DB;
using Microsoft.Data.Sqlite;

namespace MelriVik.Omni.Infrastructure.Data.SQLite.Inventory.AsnDocuments
{
    public class AsnDocumentRepository : IAsnDocumentRepository
    {
        /// <summary>
        /// IF NOT EXISTS lets this run on every start without error; every column is NOT NULL,
        /// which is why the header provider writes fixed zeros for the two quantity columns.
        /// </summary>
        public const string CreateAsnDocumentTable = @"CREATE TABLE IF NOT EXISTS ASNDOCUMENT(
                                                ID	TEXT PRIMARY KEY NOT NULL,
	                                            TRUSTLEVEL	INTEGER NOT NULL,
	                                            ESTIMATEDARRIVAL	TEXT NOT NULL,
	                                            VENDORNAME	TEXT NOT NULL,
	                                            VENDORNO	TEXT NOT NULL,
	                                            QUANTITYMETHOD	INTEGER NOT NULL,
	                                            QUICKSCANQUANTITY	REAL NOT NULL,
	                                            MANIFESTNO	TEXT NOT NULL,
	                                            DISPATCHNO	TEXT NOT NULL);";

        /// <summary>
        /// The composite key allows one row per line number per document; there is no foreign key
        /// to ASNDOCUMENT, so the repository deletes lines itself.
        /// </summary>
        public const string CreateAsnDocumentLineTable = @"CREATE TABLE IF NOT EXISTS ASNDOCUMENTLINE(
                                                DOCUMENTID	TEXT NOT NULL,
	                                            LINENUMBER	INTEGER NOT NULL,
	                                            BOXNUMBER	TEXT NOT NULL,
	                                            ITEMID	TEXT NOT NULL,
	                                            VARIANTID	TEXT NOT NULL,
	                                            REMAININGQUANTITY	REAL NOT NULL,
	                                            ENTEREDQUANTITY	REAL NOT NULL,
	                                            TRUSTLEVEL	INTEGER NOT NULL,
	                                            UNITOFMEASURE	TEXT NOT NULL,
	                                            BATCHLOTNO	TEXT NOT NULL,
	                                            EXPIRATIONDATE	TEXT NOT NULL,
                                                PRIMARY KEY(DOCUMENTID,LINENUMBER));";

        /// <summary>
        /// Holds two statements in one string, dropping both tables.
        /// </summary>
        public const string DeleteTable = @"DROP TABLE IF EXISTS ASNDOCUMENT;
                                            DROP TABLE IF EXISTS ASNDOCUMENTLINE;";

        /// <summary>
        /// Returns null when no header exists; lines are loaded only for a found header.
        /// </summary>
        public AsnDocument DocumentGetById(string documentId)
        {
            AsnDocument document;
            try
            {
                using (Connection conn = new Connection())
                {
                    AsnDocumentProvider provider = new AsnDocumentProvider();
                    document = provider.GetByDocumentById(conn, documentId);
                    if (document != null)
                    {
                        // Opens a second connection while this one is still open.
                        DocumentAddLines(document);
                    }
                }
            }
            catch (Exception ex)
            {
                // Failures from DocumentAddLines are wrapped again here, so a line read error
                // surfaces with the AsnDocumentsError code and the lines code inside.
                throw new InventoryException(InventoryErrorCode.AsnDocumentsError,ex);
            }

            return document;
        }

        /// <summary>
        /// Appends to the existing Lines list, so calling it twice on one document would list each
        /// line twice.
        /// </summary>
        void DocumentAddLines(AsnDocument document)
        {
            try
            {
                using(Connection conn = new Connection())
                {
                    AsnDocumentLineProvider provider = new AsnDocumentLineProvider();

                    document.Lines.AddRange(provider.GetByDocumentId(conn,document.Id));
                }
            }
            catch (Exception ex)
            {
                throw new InventoryException(InventoryErrorCode.AsnDocumentsLinesError,ex);
            }
        }

        /// <summary>
        /// Works the same for new and existing documents because it deletes before inserting.
        /// </summary>
        public void DocumentSave(AsnDocument document)
        {
            Transaction transaction = null;

            try
            {
                using (Connection conn = new Connection())
                {
                    transaction = conn.BeginTransaction();

                    // The deletes must come first or the inserts would hit the primary keys on ID
                    // and on DOCUMENTID plus LINENUMBER; for an unknown ID they delete nothing.
                    DocumentDeleteHeader(document.Id,conn,transaction);
                    DocumentDeleteLines(document.Id,conn,transaction);

                    DocumentInsertHeader(document,conn,transaction);
                    // Two lines with the same line number fail the key, and the whole save rolls
                    // back, leaving the previous document intact.
                    foreach (var line in document.Lines)
                    {
                        DocumentInsertLine(line,conn,transaction);
                    }
                    
                    // Commits only after the header and all lines are in, so a failure on any line
                    // undoes the deletes too.
                    transaction.Commit();
                    transaction.Dispose();
                }
            }
            catch (Exception ex)
            {
                // The transaction is still null when opening the connection or beginning the
                // transaction failed, and then there is nothing to roll back.
                if (transaction != null)
                    transaction.Rollback();
                throw new InventoryException(InventoryErrorCode.AsnDocumentsSaveError, ex);
            }
        }

        /// <summary>
        /// Removes the header and its lines together; an ID with no rows still commits without
        /// error.
        /// </summary>
        public void DocumentDelete(string documentId)
        {
            Transaction transaction = null;

            try
            {
                using (Connection conn = new Connection())
                {
                    transaction = conn.BeginTransaction();

                    DocumentDeleteHeader(documentId, conn, transaction);
                    DocumentDeleteLines(documentId, conn, transaction);

                    transaction.Commit();
                    transaction.Dispose();
                    conn.Close();
                }
            }
            catch (Exception ex)
            {
                if (transaction != null)
                    transaction.Rollback();

                throw new InventoryException(InventoryErrorCode.AsnDocumentDeleteError, ex);
            }

        }

        /// <summary>
        /// The four helpers below use the caller's connection and transaction so their work joins
        /// the caller's unit, and each tags failures with its own error code.
        /// </summary>
        void DocumentDeleteHeader(string documentID, Connection conn, Transaction transaction = null)
        {
            try
            {
                var provider = new AsnDocumentProvider();
                provider.DeleteByDocumentId(conn, documentID,transaction);
            }
            catch(Exception ex)
            {
                throw new InventoryException(InventoryErrorCode.AsnDocumentDeleteHeaderError,ex);
            }
        }

        void DocumentDeleteLines(string documentID, Connection conn, Transaction transaction = null)
        {
            try
            {
                var provider = new AsnDocumentLineProvider();
                provider.DeleteByDocumentId(conn, documentID, transaction);
            }
            catch (Exception ex)
            {
               throw new InventoryException(InventoryErrorCode.AsnDocumentDeleteLinesError,ex);
            }
        }

        void DocumentInsertHeader(AsnDocument document, Connection conn, Transaction transaction = null)
        {
            try
            {
                var provider = new AsnDocumentProvider();
                provider.Save(conn, document, transaction);
            }
            catch (Exception ex)
            {
                throw new InventoryException(InventoryErrorCode.AsnDocumentInsertHeaderError, ex);
            }
        }

        void DocumentInsertLine(AsnDocumentLine line, Connection conn, Transaction transaction = null)
        {
            try
            {
                var provider = new AsnDocumentLineProvider();
                provider.Save(conn, line, transaction);
            }
            catch (Exception ex)
            {
                throw new InventoryException(InventoryErrorCode.AsnDocumentInsertLinesError,ex);
            }
        }

    }
}
