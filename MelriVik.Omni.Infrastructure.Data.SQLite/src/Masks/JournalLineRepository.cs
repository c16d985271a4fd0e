/*
 * Gives the domain access to journal-line storage through IJournalLineRepository by wrapping
 * JournalLineProvider, plus PictureInfoProvider and PictureInfoRepository for pictures. Each
 * public method opens its own Connection and works inside it. Any exception becomes an
 * InventoryException that carries an error code for that operation and keeps the original as the
 * inner exception. Write methods begin a transaction on the connection, call the provider and
 * commit before closing. The class also holds the SQL that creates, drops and upgrades
 * JOURNALLINESTABLE, and a bulk method that builds cycle-count lines from stock lines.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MelriVik.Omni.Domain.DataModel.Inventory;
using MelriVik.Omni.Domain.DataModel.Inventory.Items;
using MelriVik.Omni.Domain.DataModel.Inventory.Masks;
using MelriVik.Omni.Domain.Services.Inventory.Items;
using MelriVik.Omni.Domain.Services.Inventory.Masks;
using MelriVik.Omni.Infrastructure.Data.SQLite.DB;
using MelriVik.Omni.Infrastructure.Data.SQLite.Inventory.Items;

namespace MelriVik.Omni.Infrastructure.Data.SQLite.Inventory.Masks
{
    public class JournalLineRepository : IJournalLineRepository
    {
        /// <summary>
        /// Each row is one line of a mask's journal, keyed by (MASKID, LINENUM). Text columns use
        /// COLLATE NOCASE, so mask ids that differ only in case address the same lines. COUNTED and
        /// EXPECTEDQTY are NOT NULL with a default of 0, and ITEMID carries its own index.
        /// </summary>
        public const string CreateTable = @"CREATE TABLE  IF NOT EXISTS JOURNALLINESTABLE (
			                                            MASKID	nvarchar(20) NOT NULL COLLATE NOCASE,
			                                            LINENUM	int NOT NULL,
			                                            ITEMID	nvarchar(30) NULL COLLATE NOCASE,
			                                            QTY	numeric (28, 12) NULL ,
			                                            VARIANTID	nvarchar(30) NULL COLLATE NOCASE,
			                                            AREAID	nvarchar(20) NULL COLLATE NOCASE,
			                                            LOTNUMBER	Text NULL COLLATE NOCASE,
			                                            SERIALNUMBER	Text NULL COLLATE NOCASE,
			                                            EXPIRATIONDATE	Text NULL COLLATE NOCASE,
			                                            VOIDED	int NULL,
			                                            UNITOFMEASURECODE	nvarchar(20) NULL COLLATE NOCASE,
			                                            QTYPERUNITOFMEASURE	numeric (28, 12) NULL,
			                                            BARCODE	nvarchar(80) NULL COLLATE NOCASE,
			                                            COUNTED	int default 0 NOT NULL,
			                                            EXPECTEDQTY	numeric (28, 12) default 0 NOT NULL,
                                             CONSTRAINT PK_JOURNALLINESTABLE  PRIMARY KEY (MASKID, LINENUM) );

                                            CREATE INDEX if not exists JOURNALLINESTABLE_IX_ITEMID
                                            ON JOURNALLINESTABLE
                                            (ITEMID DESC);";

        public const string DeleteTable = @"DROP TABLE IF EXISTS JOURNALLINESTABLE;";

        /// <summary>
        /// Each ALTER statement adds one column. SQLite rejects ADD COLUMN for a column that
        /// already exists, so each statement may run only against a table that lacks that column.
        /// </summary>
        public const string UpdateTable1 = @"ALTER TABLE JOURNALLINESTABLE ADD COLUMN LOTNUMBER	Text NULL COLLATE NOCASE";

        public const string UpdateTable2 = @"ALTER TABLE JOURNALLINESTABLE ADD COLUMN SERIALNUMBER	Text NULL COLLATE NOCASE";

        public const string UpdateTable3 = @"ALTER TABLE JOURNALLINESTABLE ADD COLUMN EXPIRATIONDATE	Text NULL COLLATE NOCASE";

        /// <summary>
        /// SQLite accepts a NOT NULL column in ADD COLUMN only when it has a non-null default,
        /// which is why COUNTED and EXPECTEDQTY carry default 0. Rows that already exist get 0.
        /// </summary>
        public const string UpdateTable4 = @"ALTER TABLE JOURNALLINESTABLE ADD COLUMN COUNTED   int default 0 NOT NULL";

        public const string UpdateTable5 = @"ALTER TABLE JOURNALLINESTABLE ADD COLUMN EXPECTEDQTY	numeric (28, 12) default 0 NOT NULL";

        /// <summary>
        /// Loads the lines and the mask's pictures on one connection, then attaches each picture to
        /// the line whose Id equals its TransactionLineId. A picture with no matching line is
        /// dropped. Each picture scans the whole line list, so the work grows with lines times
        /// pictures.
        /// </summary>
        public List<JournalLine> JournalLinesGetByMaskId(string maskId)
        {            
            List<JournalLine> lines = new List<JournalLine>();
            List<PictureInfo> picLines = new List<PictureInfo>();
            JournalLine line;
            PictureInfoProvider pictureInfoProvider = new PictureInfoProvider();

            try
            {
                using (Connection conn = new Connection())
                {
                    JournalLineProvider provider = new JournalLineProvider();
                    lines = provider.GetByMaskId(conn, maskId);
                    picLines = pictureInfoProvider.PictureInfoGetByMaskId(conn, maskId);

                    foreach (var picture in picLines)
                    {
                        line = lines.FirstOrDefault(x => x.Id == picture.TransactionLineId);
                        if (line != null)
                        {
                            line.PictureInfos.Add(picture);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                throw new InventoryException(InventoryErrorCode.SQLiteGetJournalLineFailed, e);
            }

            return lines;
        }

        /// <summary>
        /// Any failure, including one while opening the connection, surfaces as
        /// SQLiteGetJournalLineCountFailed instead of a count of 0.
        /// </summary>
        public int JournalLinesGetCount(string maskId)
        {
            int count = 0;
            try
            {
                using (Connection conn = new Connection())
                {
                    JournalLineProvider provider = new JournalLineProvider();
                    count = Convert.ToInt32(provider.GetCount(conn, maskId));
                }
            }
            catch (Exception e)
            {
                throw new InventoryException(InventoryErrorCode.SQLiteGetJournalLineCountFailed, e);
            }

            return count;
        }

        /// <summary>
        /// A null or empty list returns at once without opening a connection. Otherwise every line
        /// is inserted between BeginTransaction and Commit on one connection. If an insert throws,
        /// Commit is never reached and the error is rethrown as SQLiteSaveJournalTemplateFailed.
        /// </summary>
        public void JournalTemplateSave(List<JournalLine> items, string maskId)
        {
            Transaction transaction = null;

            if (items == null || items.Count == 0) return;
            try
            {
                using (Connection conn = new Connection())
                {
                    transaction = conn.BeginTransaction();
                    JournalLineProvider provider = new JournalLineProvider();

                    provider.TemplateSave(conn, items, maskId, transaction);

                    transaction.Commit();
                    transaction.Dispose();
                    conn.Close();
                }
            }
            catch (Exception e)
            {
                throw new InventoryException(InventoryErrorCode.SQLiteSaveJournalTemplateFailed, e);
            }
        }

        /// <summary>
        /// Inserts a single line under its own transaction. Its failures carry the same
        /// SQLiteSaveJournalTemplateFailed code as a template save.
        /// </summary>
        public void JournalLineSave(JournalLine journalLine, string maskId)
        {
            Transaction transaction = null;
            try
            {
                using (Connection conn = new Connection())
                {
                    transaction = conn.BeginTransaction();
                    JournalLineProvider provider = new JournalLineProvider();
                    provider.JournalLineSave(conn, journalLine, maskId, transaction);

                    transaction.Commit();
                    transaction.Dispose();
                    conn.Close();
                }
            }
            catch (Exception e)
            {
                throw new InventoryException(InventoryErrorCode.SQLiteSaveJournalTemplateFailed, e);
            }
        }

        /// <summary>
        /// Updates one stored line, found by mask id and line Id, under its own transaction.
        /// </summary>
        public void JournalLineUpdate(JournalLine journalLine, string maskId)
        {
            Transaction transaction = null;
            try
            {
                using (Connection conn = new Connection())
                {
                    transaction = conn.BeginTransaction();
                    JournalLineProvider provider = new JournalLineProvider();
                    provider.JournalLineUpdate(conn, journalLine, maskId, transaction);

                    transaction.Commit();
                    transaction.Dispose();
                    conn.Close();
                }
            }
            catch (Exception e)
            {
                throw new InventoryException(InventoryErrorCode.SQLiteSaveJournalLineFailed, e);
            }
        }

        /// <summary>
        /// Deletes one line by mask id and line Id, and the remaining lines keep their numbers.
        /// </summary>
        public void JournalLineDelete(JournalLine journalLine, string maskId)
        {
            Transaction transaction = null;
            try
            {
                using (Connection conn = new Connection())
                {
                    transaction = conn.BeginTransaction();
                    JournalLineProvider provider = new JournalLineProvider();
                    provider.JournalLineDelete(conn, journalLine, maskId, transaction);

                    transaction.Commit();
                    transaction.Dispose();
                    conn.Close();
                }
            }
            catch (Exception e)
            {
                throw new InventoryException(InventoryErrorCode.SQLiteRemoveJournalLineFailed, e);
            }
        }

        /// <summary>
        /// Deletes every line of the mask in one statement, and pictures are not touched here.
        /// </summary>
        public void JournalLinesDeleteAll(string maskId)
        {
            Transaction transaction = null;

            try
            {
                using (Connection conn = new Connection())
                {
                    transaction = conn.BeginTransaction();
                    JournalLineProvider provider = new JournalLineProvider();
                    provider.JournalLineDeleteAll(conn, maskId, transaction);

                    transaction.Commit();
                    transaction.Dispose();
                    conn.Close();
                }
            }
            catch (Exception e)
            {
                throw new InventoryException(InventoryErrorCode.SQLiteDeleteJournalLineFailed, e);
            }
        }

        /// <summary>
        /// Hands the delete to PictureInfoRepository and reports a failure with the journal-line
        /// delete code.
        /// </summary>
        public void PictureInfoDelete(PictureInfo pictureInfo)
        {
            PictureInfoRepository pictureInfoRepository = new PictureInfoRepository();
            try
            {
                pictureInfoRepository.PictureInfoDeletePicture(pictureInfo);
            }
            catch (Exception e)
            {
                throw new InventoryException(InventoryErrorCode.SQLiteDeleteJournalLineFailed, e);
            }
        }
        
        /// <summary>
        /// Turns stock lines into cycle-count lines for the mask. For each StoreInvLine it loads
        /// the item and its units of measure, then creates a line numbered by MaskService with the
        /// same area, lot, serial and expiration as every other line. The new lines are appended to
        /// mask.Journal.JournalLines, which must already exist, and then the journal is written
        /// inside one transaction.
        /// </summary>
        public void AddCycleCountItems(IItemRepository itemRepository, Mask mask, List<StoreInvLine> lines, string areaId, string lotNumber = "", string serialNumber = "", DateTime? expirationDate = null)
        {
            Transaction transaction = null;
            try
            {
                using (Connection conn = new Connection())
                {
                    transaction = conn.BeginTransaction();
                    var journalLineProvider = new JournalLineProvider();
                    var itemProvider = new ItemProvider();
                    var uomProvider = new UnitOfMeasureProvider();

                    foreach (var line in lines)
                    {
                        InventoryItem item = itemProvider.GetById(conn, true, line.ItemNo);
                        item.ItemUOMs = uomProvider.UOMGetListByItemId(conn, line.ItemNo);

                        var journalLine = new JournalLine(MaskService.GetNextLineNumber(mask));
                        // Qty starts at 0 and ExpectedQty takes the stock quantity, so a stock
                        // line of 12 becomes a journal line expecting 12 with 0 counted.
                        journalLine.Qty = 0;
                        journalLine.ExpectedQty = line.Quantity;
                        journalLine.AreaId = areaId;
                        journalLine.LotNumber = lotNumber;
                        journalLine.SerialNumber = serialNumber;
                        journalLine.ExpirationDate = expirationDate;
                        journalLine.Item = item;
                        // item.ItemUOMs is filled a few lines above, before GetCurrentUom is asked
                        // for the mask's unit.
                        journalLine.UnitOfMeasure = item.GetCurrentUom(mask);
                        mask.Journal.JournalLines.Add(journalLine);
                    }

                    // Every line in the journal is inserted here, including lines the mask held
                    // before this call, not just the ones added above.
                    foreach (var line in mask.Journal.JournalLines)
                    { 
                        journalLineProvider.JournalLineSave(conn, line, mask.Id, transaction);
                    }

                    transaction.Commit();
                    transaction.Dispose();
                    conn.Close();
                }
            }
            catch (Exception e)
            {
                // The null check skips Rollback when no transaction was begun. Lines already
                // appended to mask.Journal stay in the in-memory mask when this exception is
                // thrown.
                if (transaction != null) transaction.Rollback();
                throw new InventoryException(InventoryErrorCode.SQLiteSaveJournalLineFailed, e);
            }
        }
    }
}
