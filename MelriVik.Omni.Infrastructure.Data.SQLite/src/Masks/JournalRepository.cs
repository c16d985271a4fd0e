/*
 * Gives the domain access to the mask-to-transaction pairing in JOURNALTABLE through
 * IJournalRepository. Each method opens its own Connection and delegates to JournalProvider. Any
 * failure, whether from a read, a save or a delete, is rethrown as an InventoryException with
 * SQLiteGetJournalLineFailed. The class also carries the SQL that creates and drops the table,
 * which holds at most one row per mask id.
 */
using System;
using MelriVik.Omni.Domain.DataModel.Inventory;
using MelriVik.Omni.Domain.DataModel.Inventory.Masks;
using MelriVik.Omni.Domain.Services.Inventory.Masks;
using MelriVik.Omni.Infrastructure.Data.SQLite.DB;

namespace MelriVik.Omni.Infrastructure.Data.SQLite.Inventory.Masks
{
    public class JournalRepository : IJournalRepository
    {
        /// <summary>
        /// MASKID is the primary key and compares case-insensitively, so mask ids that differ only
        /// in case share one row.
        /// </summary>
        public const string CreateTable = @"CREATE TABLE  IF NOT EXISTS JOURNALTABLE (
			                                        MASKID	TEXT NOT NULL COLLATE NOCASE,
			                                        TRANSACTIONID   TEXT NULL COLLATE NOCASE,			                                        
                                            CONSTRAINT PK_MASKTABLE  PRIMARY KEY (MASKID) );";

        public const string DeleteTable = @"DROP TABLE IF EXISTS JOURNALTABLE;";

        /// <summary>
        /// Returns the mask that was passed in, with TransactionId filled when a row exists, so
        /// callers can keep using their own reference.
        /// </summary>
        public Mask JournalByMaskId(Mask mask)
        {
            try
            {
                using (Connection conn = new Connection())
                {
                    JournalProvider provider = new JournalProvider();                    
                    mask = provider.GetByMaskId(conn, mask);                    
                }                
            }
            catch (Exception e)
            {
                throw new InventoryException(InventoryErrorCode.SQLiteGetJournalLineFailed, e);
            }

            return mask;
        }

        /// <summary>
        /// Writes nothing when the mask has no transaction id, though a connection is still opened.
        /// </summary>
        public void JournalSave(Mask mask)
        {
            try
            {
                using (Connection conn = new Connection())
                {
                    JournalProvider provider = new JournalProvider();
                    provider.Save(conn, mask);                    
                }                
            }
            catch (Exception e)
            {
                throw new InventoryException(InventoryErrorCode.SQLiteGetJournalLineFailed, e);
            }
        }

        public void JournalDeleteByMaskId(string maskId)
        {
            try
            {
                using (Connection conn = new Connection())
                {                    
                    JournalProvider provider = new JournalProvider();                    
                    provider.JournalDelete(conn, maskId);
                }
            }
            catch (Exception e)
            {
                throw new InventoryException(InventoryErrorCode.SQLiteGetJournalLineFailed, e);
            }
        }
    }
}
