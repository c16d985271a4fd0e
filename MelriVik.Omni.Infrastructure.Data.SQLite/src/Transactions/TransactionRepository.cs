/*
 * Writes a mask's journal as one transaction record: a header row in INVENTORYTRANSHEADERTABLE and
 * one row per journal line in INVENTORYTRANSLINESTABLE. JournalSave first builds a time-based
 * transaction id, then opens one connection and transaction. It runs the header insert and then
 * the line inserts on that connection and commits, so either both parts are stored or neither is.
 * Each line gets a replication counter that continues from the highest value already in the lines
 * table, read on a separate connection. Each level wraps its errors in InventoryException with its
 * own code, so a line failure arrives wrapped twice.
 */
using System;
using System.Globalization;
using MelriVik.Omni.Domain.DataModel.Inventory;
using MelriVik.Omni.Domain.DataModel.Inventory.Masks;
using MelriVik.Omni.Domain.Services.Inventory.Masks;
using MelriVik.Omni.Infrastructure.Data.SQLite.DB;
using Microsoft.Data.Sqlite;

namespace MelriVik.Omni.Infrastructure.Data.SQLite.Inventory.Transactions
{
    public class TransactionRepository : ITransactionRepository
    {
        /// <summary>
        /// Header rows are keyed by transaction id, store and terminal, and lines add LINENUM to
        /// that key. The same transaction id may repeat across stores or terminals, but each line
        /// number appears once per header. The inserts here never set RECEIPTID, SHIFT, SHIFTDATE
        /// or the unit, vendor, serial, lot, expiration and entry-type line columns, so these stay
        /// NULL.
        /// </summary>
        public const string CreateTable = @"CREATE TABLE  IF NOT EXISTS INVENTORYTRANSHEADERTABLE (
			                                        TRANSACTIONID	nvarchar(20) NOT NULL COLLATE NOCASE,
			                                        TYPE	int NULL,
			                                        RECEIPTID	nvarchar(20) NULL COLLATE NOCASE,
			                                        STORE	nvarchar(20) NOT NULL COLLATE NOCASE,
			                                        TERMINAL	nvarchar(20) NOT NULL COLLATE NOCASE,
			                                        STAFF	nvarchar(20) NULL COLLATE NOCASE,
			                                        TRANSDATE	datetime NULL,
			                                        TRANSTIME	int NULL,
			                                        SHIFT	nvarchar(20) NULL COLLATE NOCASE,
			                                        SHIFTDATE	datetime NULL,
			                                        ENTRYSTATUS	int NULL,
			                                        MASKID	nvarchar(20) NOT NULL COLLATE NOCASE,
			                                        MASKDESCRIPTION	nvarchar(60) NULL COLLATE NOCASE,
			                                        MASKTYPE	nvarchar(10) NULL COLLATE NOCASE,
                                            CONSTRAINT PK_INVENTORYTRANSHEADERTABLE  PRIMARY KEY (TRANSACTIONID, STORE, TERMINAL) );


                                        CREATE TABLE  IF NOT EXISTS INVENTORYTRANSLINESTABLE (
			                                        TRANSACTIONID	nvarchar(20) NOT NULL COLLATE NOCASE,
			                                        LINENUM	int NOT NULL,
			                                        STORE	nvarchar(20) NOT NULL COLLATE NOCASE,
			                                        TERMINAL	nvarchar(20) NOT NULL COLLATE NOCASE,
			                                        STAFF	nvarchar(20) COLLATE NOCASE,
			                                        RECEIPTID	nvarchar(20) NULL COLLATE NOCASE,
			                                        TRANSDATE	datetime NULL,
			                                        TRANSTIME	int NULL,
			                                        ITEMID	nvarchar(30) NULL COLLATE NOCASE,
			                                        VARIANTID	nvarchar(30) NULL COLLATE NOCASE,
			                                        BARCODE	nvarchar(80) NULL COLLATE NOCASE,
			                                        DESCRIPTION	nvarchar(120) NULL COLLATE NOCASE,
			                                        QTY	numeric (28, 12) NULL,
			                                        UNITOFMEASURE	nvarchar(20) NULL COLLATE NOCASE,
			                                        UNITOFMEASUREQTY	numeric (28, 12) NULL,
			                                        VENDORID	nvarchar(20) NULL COLLATE NOCASE,
			                                        VENDORITEMID	nvarchar(20) NULL COLLATE NOCASE,
			                                        SERIALID	nvarchar(20) NULL COLLATE NOCASE,
			                                        LOTID	nvarchar(20) NULL COLLATE NOCASE,
			                                        EXPIRATIONDATE	datetime NULL,
			                                        ITEMENTRYTYPE	nvarchar(5) NULL COLLATE NOCASE,
			                                        VOIDED	int NULL,
			                                        REPLICATIONCOUNTER	int NOT NULL,
                                            CONSTRAINT PK_INVENTORYTRANSLINESTABLE  PRIMARY KEY (TRANSACTIONID, LINENUM, STORE, TERMINAL) );";
        /// <summary>
        /// Drops both journal tables, removing every stored transaction.
        /// </summary>
        public const string DeleteTable = @"DROP TABLE IF EXISTS INVENTORYTRANSHEADERTABLE;
                                            DROP TABLE IF EXISTS INVENTORYTRANSLINESTABLE;";

        // Transaction Header
        private static readonly string insertTransHeaderCommandText =
            "Insert into INVENTORYTRANSHEADERTABLE (TRANSACTIONID, TYPE, STORE, TERMINAL, STAFF, TRANSDATE, TRANSTIME, ENTRYSTATUS, MASKID, MASKDESCRIPTION, MASKTYPE) " +
            "values (@TRANSACTIONID, @TYPE, @STORE, @TERMINAL, @STAFF, @TRANSDATE, @TRANSTIME, @ENTRYSTATUS, @MASKID, @MASKDESCRIPTION, @MASKTYPE )";

        // Transaction Lines
        private static readonly string insertTransLineCommandText =
            "Insert into INVENTORYTRANSLINESTABLE (TRANSACTIONID, LINENUM, STORE, TERMINAL, STAFF, TRANSDATE, TRANSTIME, ITEMID, VARIANTID, BARCODE, DESCRIPTION, QTY, VOIDED," +
            "REPLICATIONCOUNTER) " +
            "values (@TRANSACTIONID, @LINENUM, @STORE, @TERMINAL, @STAFF, @TRANSDATE, @TRANSTIME, @ITEMID, @VARIANTID, @BARCODE, @DESCRIPTION, @QTY, @VOIDED," +
            "@REPLICATIONCOUNTER)";

        /// <summary>
        /// MAX over an empty table yields NULL, which arrives as DBNull and is handled in
        /// GetNextReplicationId.
        /// </summary>
        private static readonly string getNextReplcationIdCommandText =
            "SELECT max(REPLICATIONCOUNTER) from INVENTORYTRANSLINESTABLE";

        /// <summary>
        /// The mask's TransactionId is set only after the commit, so a failed save leaves it
        /// unchanged. The id is built before the connection opens, outside the transaction.
        /// </summary>
        public void JournalSave(Mask mask, string storeId, string terminalId, string staffId)
        {
            SqliteTransaction transaction = null;

            try
            {
                string transactionId = GetNextTransactionId();

                using (var conn = new SqliteConnection(SqliteHelper.DatabaseConnectionString()))
                {
                    conn.Open();
                    // Both inserts run under this transaction, so if the line inserts fail, the
                    // rollback in the catch also removes the header row.
                    transaction = conn.BeginTransaction();
                    
                    TransactionHeaderSave(mask, transactionId, storeId, terminalId, staffId, conn, transaction);
                    TransactionLinesSave(mask, transactionId, storeId, terminalId, staffId, conn, transaction);

                    transaction.Commit();
                    transaction.Dispose();
                    conn.Close();
                }
                mask.TransactionId = transactionId;
            }
            catch (Exception ex)
            {
                // Null when the failure came before the transaction began, for example while
                // opening the connection; with no connection the transaction has already ended.
                if (transaction?.Connection != null)
                    transaction.Rollback();
                throw new InventoryException(InventoryErrorCode.TransactionJournalSaveError, ex);
            }
        }

        /// <summary>
        /// Inserts the single header row, attaching the transaction only when one is given;
        /// JournalSave always passes one. TRANSDATE holds local time as text in the invariant
        /// culture's general form (month/day/year, 24-hour). TRANSTIME comes from
        /// SqlMobileHelper.GetTime on a second read of the clock, so the two can fall in different
        /// seconds.
        /// </summary>
        private void TransactionHeaderSave(Mask mask, string transactionId, string storeId, string terminalId,
            string staffId, SqliteConnection conn, SqliteTransaction transaction = null)
        {
            try
            {
                SqliteCommand comm = new SqliteCommand();
                comm.Connection = conn;
                if (transaction != null)
                    comm.Transaction = transaction;
                comm.CommandText = insertTransHeaderCommandText;
                comm.Parameters.Add("@TRANSACTIONID", SqliteType.Text).Value = transactionId;
                comm.Parameters.Add("@TYPE", SqliteType.Integer).Value = mask.Type;
                comm.Parameters.Add("@STORE", SqliteType.Text).Value = storeId;
                comm.Parameters.Add("@TERMINAL", SqliteType.Text).Value = terminalId;
                comm.Parameters.Add("@STAFF", SqliteType.Text).Value = staffId;
                comm.Parameters.Add("@TRANSDATE", SqliteType.Text).Value = System.DateTime.Now.ToString(CultureInfo.InvariantCulture);
                comm.Parameters.Add("@TRANSTIME", SqliteType.Integer).Value = SqlMobileHelper.GetTime(System.DateTime.Now);
                // Every new header gets entry status 0 and mask type text "0"; the mask's own type
                // goes into TYPE instead.
                comm.Parameters.Add("@ENTRYSTATUS", SqliteType.Integer).Value = 0;
                comm.Parameters.Add("@MASKID", SqliteType.Text).Value = mask.Id.ToString();
                comm.Parameters.Add("@MASKDESCRIPTION", SqliteType.Text).Value = mask.Description;
                comm.Parameters.Add("@MASKTYPE", SqliteType.Text).Value = "0";
                comm.ExecuteNonQuery();
                comm.Dispose();
            }
            catch (Exception ex)
            {
                // Wrapped here with the header code, then wrapped again by JournalSave with the
                // journal save code.
                throw new InventoryException(InventoryErrorCode.TransactionJournalHeaderSaveError, ex);
            }
        }

        /// <summary>
        /// Inserts one row per journal line using a single reused command, whose parameters are
        /// cleared and refilled for every line. An empty journal inserts no lines but still reads
        /// the replication counter, so the committed header has no lines.
        /// </summary>
        private void TransactionLinesSave(Mask mask, string transactionId, string storeId, string terminalId, string staffId, SqliteConnection conn, SqliteTransaction transaction = null)
        {
            try
            {
                SqliteCommand comm = new SqliteCommand();
                comm.Connection = conn;
                if (transaction != null)
                    comm.Transaction = transaction;

                comm.CommandText = insertTransLineCommandText;
                // For example, if the highest stored REPLICATIONCOUNTER is 41, three lines get 42,
                // 43 and 44; with an empty table they get 1, 2 and 3.
                int replicationCounter = GetNextReplicationId();

                foreach (var line in mask.Journal.JournalLines)
                {
                    comm.Parameters.Clear();
                    comm.Parameters.Add("@TRANSACTIONID", SqliteType.Text).Value = transactionId;
                    // The line id goes through its string form to an int. Text that is not a whole
                    // number throws FormatException, which becomes a lines save error and rolls
                    // back the header as well.
                    comm.Parameters.Add("@LINENUM", SqliteType.Integer).Value = Convert.ToInt32(line.Id.ToString());
                    comm.Parameters.Add("@STORE", SqliteType.Text).Value = storeId;
                    comm.Parameters.Add("@TERMINAL", SqliteType.Text).Value = terminalId;
                    comm.Parameters.Add("@STAFF", SqliteType.Text).Value = staffId;
                    comm.Parameters.Add("@TRANSDATE", SqliteType.Text).Value = System.DateTime.Now.ToString(CultureInfo.InvariantCulture);
                    comm.Parameters.Add("@TRANSTIME", SqliteType.Integer).Value = SqlMobileHelper.GetTime(System.DateTime.Now);
                    comm.Parameters.Add("@ITEMID", SqliteType.Text).Value = line.Item.Id.ToString();

                    // A missing variant, like a missing barcode below, is stored as an empty
                    // string rather than NULL.
                    if (line.Item.Variant == null)
                        comm.Parameters.Add("@VARIANTID", SqliteType.Text).Value = string.Empty;
                    else
                        comm.Parameters.Add("@VARIANTID", SqliteType.Text).Value = line.Item.Variant.Id;

                    if (line.Item.Barcode == null)
                        comm.Parameters.Add("@BARCODE", SqliteType.Text).Value = string.Empty;
                    else
                        comm.Parameters.Add("@BARCODE", SqliteType.Text).Value = line.Item.Barcode.Id.ToString();

                    comm.Parameters.Add("@DESCRIPTION", SqliteType.Text).Value = line.Item.Description;
                    // Bound as a real, although the column is declared numeric(28, 12).
                    comm.Parameters.Add("@QTY", SqliteType.Real).Value = line.Qty;
                    comm.Parameters.Add("@VOIDED", SqliteType.Integer).Value = Convert.ToInt32(line.Voided);
                    // Read once before the loop on a separate connection, which cannot see lines
                    // inserted earlier in this save, so the counter is raised here for each line.
                    comm.Parameters.Add("@REPLICATIONCOUNTER", SqliteType.Integer).Value = replicationCounter++;
                    comm.ExecuteNonQuery();
                }
                

                comm.Dispose();
            }
            catch (Exception ex)
            {
                throw new InventoryException(InventoryErrorCode.TransactionJournalLinesSaveError, ex);
            }
        }

        /// <summary>
        /// Returns one more than the largest REPLICATIONCOUNTER in the lines table, so 41 becomes
        /// 42, or 1 when the table is empty. It opens and closes its own connection for this single
        /// query.
        /// </summary>
        private int GetNextReplicationId()
        {
            long replicationCounter = 1;
            try
            {
                using (SqliteConnection conn = new SqliteConnection(SqliteHelper.DatabaseConnectionString()))
                {
                    conn.Open();
                    using (SqliteCommand command = new SqliteCommand(getNextReplcationIdCommandText, conn))
                    {
                        object o = command.ExecuteScalar();
                        // DBNull means MAX found no rows, so the starting value of 1 stands.
                        if (o != DBNull.Value)
                            replicationCounter = Convert.ToInt64(o) + 1;
                    }
                    conn.Close();
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

            // The long is narrowed to int; in an unchecked context a value above int.MaxValue
            // wraps rather than throws.
            return (int) replicationCounter;
        }

        /// <summary>
        /// Builds the id from local time to the second plus a milliseconds part taken from
        /// Environment.TickCount modulo 1000 rather than from the clock, formatted as
        /// yyyyMMddHHmmssfff. For example, a tick count of 123456789 gives 789, so the id ends with
        /// the seconds followed by 789. Two saves in the same second with the same remainder get
        /// the same id, and for the same store and terminal the header key then rejects the second.
        /// </summary>
        private string GetNextTransactionId()
        {
            try
            {
                int milliseconds = 0;
                try
                {
                    // TickCount turns negative after about 24.9 days of uptime. Math.Abs of
                    // int.MinValue throws OverflowException, which the catch below replaces with
                    // 100.
                    milliseconds = Math.Abs(Environment.TickCount) % 1000;
                }
                catch (Exception)
                {
                    milliseconds = 100;
                }
                var now = System.DateTime.Now;
                // Seconds are kept from now while its own milliseconds are replaced, giving a
                // 17-character id within the declared nvarchar(20) width of the id columns.
                var dt = new System.DateTime(now.Year, now.Month, now.Day, now.Hour, now.Minute, now.Second, milliseconds);

                return dt.ToString("yyyyMMddHHmmssfff");

            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
    }
}
