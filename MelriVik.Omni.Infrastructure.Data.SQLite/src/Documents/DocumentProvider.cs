/*
 * Stores and loads inventory document headers in DOCUMENTHEADERTABLE. GetAll and GetById read rows
 * through DocumentPopulator, which turns text and integer columns back into the Document's typed
 * properties and enums. GetCount counts rows through the base class. Save inserts one header and
 * first sets document.NumberOfLines from the in-memory DocumentLines. Line rows are kept in a
 * separate table and are neither read nor written here.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using MelriVik.Omni.Domain.DataModel.Base.Setup;
using MelriVik.Omni.Domain.DataModel.Inventory.Documents;
using MelriVik.Omni.Infrastructure.Data.SQLite.DB;
using Microsoft.Data.Sqlite;

namespace MelriVik.Omni.Infrastructure.Data.SQLite.Inventory.Documents
{
    class DocumentProvider : DataProvider
    {
        private const string TableName = "DOCUMENTHEADERTABLE";

        /// <summary>
        /// Builds a Document from one header row. Most numeric columns pass through ToString and
        /// Convert, so a NULL or empty numeric column throws rather than defaulting to zero.
        /// </summary>
        private static Document DocumentPopulator(IDataReader dr)
        {
            var doc = new Document(dr["DOCUMENTID"].ToString())
            {
                TransactionId = dr["TRANSACTIONID"].ToString(),
                TransactionType = dr["TRANSACTIONTYPE"].ToString(),
                DocumentNumber = dr["DOCUMENTNUMBER"].ToString(),
                Terminal = new Terminal(dr["TERMINAL"].ToString()),
                InventoryLocation = new InventoryLocation(new Store(dr["INVENTORYLOCATION"].ToString()), new Store(dr["INVENTORYLOCATION"].ToString()), InventoryLocationType.TransInventValue),
                TotalQty = Convert.ToDecimal(dr["TOTALQTY"].ToString()),
                QtyLeft = Convert.ToDecimal(dr["QTYLEFT"].ToString()),
                DocumentMember = dr["DOCUMENTMEMBER"].ToString(),
                DocumentMemberName = dr["DOCUMENTMEMBERNAME"].ToString(),
                DocumentType = dr["DOCUMENTTYPE"].ToString(),
            };
            // NULL and empty text both give a null ExpectedDate. Any other value is parsed with
            // the invariant culture that Save uses when writing.
            if (String.IsNullOrEmpty(dr["EXPECTEDDATE"].ToString())) doc.ExpectedDate = null;
            else doc.ExpectedDate = Convert.ToDateTime(dr["EXPECTEDDATE"].ToString(), CultureInfo.InvariantCulture);

            doc.BlindTotalNumberOfRecounts = Convert.ToInt32(dr["BLINDTOTALNUMBEROFRECOUNTS"].ToString());
            doc.BlindRecountCounter = Convert.ToInt32(dr["BLINDRECOUNTCOUNTER"].ToString());
            doc.InputType = (DocumentInputType)Convert.ToInt32(dr["INPUTTYPE"].ToString());
            // Only the value 1 maps to true, and any other integer gives false.
            doc.IsReceivePO = Convert.ToInt32(dr["ISRECEIVEPO"].ToString()) == 1;
            // Save writes QUANTITYMETHOD as the enum's integer in text form, such as "2". This
            // converts that text back to an int before casting.
            doc.QuantityMethod = (DocumentQuantityMethod)Convert.ToInt32(dr["QUANTITYMETHOD"].ToString());
            doc.QuickScanQty = Convert.ToDecimal(dr["QUICKSCANQUANTITY"].ToString());
            // NUMBEROFLINES is converted straight from the column value rather than through
            // ToString. Save stores it as Real.
            doc.NumberOfLines = Convert.ToDecimal(dr["NUMBEROFLINES"]);
            doc.EntryType = (EntryType)Convert.ToInt32(dr["ENTRYTYPE"]);
            doc.DocumentLineFields = (DocumentLineField)Convert.ToInt32(dr["DOCUMENTLINEFIELDS"]);

            return doc;
        }

        /// <summary>
        /// Reads every header with no ordering or limit.
        /// </summary>
        public List<Document> GetAll(Connection connection)
        {
            const string query = @"select * from DOCUMENTHEADERTABLE";

            using (var cmd = connection.CreateCommand(query))
            {
                var result = GetList(connection, cmd, DocumentPopulator);

                return result;
            }
        }

        public long GetCount(Connection connection)
        {
            var count = Count(connection, TableName);

            return count;
        }


        /// <summary>
        /// Returns the first matching header, or null when no row has this id.
        /// </summary>
        public Document GetById(Connection connection, string documentId)
        {
            const string query = @"select * from DOCUMENTHEADERTABLE where DOCUMENTID=@DOCUMENTID";

            using (var cmd = connection.CreateCommand(query))
            {
                cmd.Parameters.Add(new SqliteParameter("@DOCUMENTID", SqliteType.Text) { Value = documentId });
                var documents = GetList(connection, cmd, DocumentPopulator);

                return documents.Count > 0 ? documents[0] : null;
            }
        }

        /// <summary>
        /// Inserts the header only. The document's lines are saved separately, for example with
        /// DocumentLineProvider.Save in the same transaction.
        /// </summary>
        public void Save(Connection connection, Document document, Transaction transaction = null)
        {
            var stmt = new Statement(TableName, Statement.StatementType.Insert) { Transaction = transaction };

            stmt.AddField("DOCUMENTID", document.Id, SqliteType.Text);
            stmt.AddField("TRANSACTIONID", document.TransactionId, SqliteType.Text);
            stmt.AddField("TRANSACTIONTYPE", document.TransactionType, SqliteType.Text);
            stmt.AddField("DOCUMENTNUMBER", document.DocumentNumber, SqliteType.Text);
            stmt.AddField("TERMINAL", document.Terminal.Id, SqliteType.Text);
            // Only the Location id is written, and the populator rebuilds both stores from it.
            stmt.AddField("INVENTORYLOCATION", document.InventoryLocation.Location.Id, SqliteType.Text);
            stmt.AddField("TOTALQTY", document.TotalQty, SqliteType.Real);
            stmt.AddField("QTYLEFT", document.QtyLeft, SqliteType.Real);
            stmt.AddField("DOCUMENTMEMBER", document.DocumentMember, SqliteType.Text);
            stmt.AddField("DOCUMENTMEMBERNAME", document.DocumentMemberName, SqliteType.Text);
            stmt.AddField("DOCUMENTTYPE", document.DocumentType, SqliteType.Text);
            // A missing date is stored as NULL. A present date is stored as invariant-culture
            // text, which the populator parses back.
            if (!document.ExpectedDate.HasValue) stmt.AddField("EXPECTEDDATE", DBNull.Value, SqliteType.Text);
            else stmt.AddField("EXPECTEDDATE", Convert.ToString(document.ExpectedDate.Value, CultureInfo.InvariantCulture), SqliteType.Text);
            stmt.AddField("BLINDTOTALNUMBEROFRECOUNTS", document.BlindTotalNumberOfRecounts, SqliteType.Integer);
            stmt.AddField("BLINDRECOUNTCOUNTER", document.BlindRecountCounter, SqliteType.Integer);
            stmt.AddField("INPUTTYPE", document.InputType, SqliteType.Integer);
            stmt.AddField("ISRECEIVEPO", document.IsReceivePO?1:0, SqliteType.Integer);
            // Unlike INPUTTYPE, this is stored as the integer's text rather than as an integer.
            // The populator reads either form through ToString.
            stmt.AddField("QUANTITYMETHOD", Convert.ToInt32(document.QuantityMethod).ToString(), SqliteType.Text);
            // Overwrites NumberOfLines on the caller's object with the number of DocumentLines
            // held in memory. For example, a document holding 3 lines stores 3 whatever value
            // NumberOfLines had before. DocumentLines must not be null.
            document.NumberOfLines = document.DocumentLines.Count;
            stmt.AddField("NUMBEROFLINES", document.NumberOfLines, SqliteType.Real);
            stmt.AddField("QUICKSCANQUANTITY", document.QuickScanQty, SqliteType.Real);
            stmt.AddField("ENTRYTYPE", document.EntryType, SqliteType.Integer);
            stmt.AddField("DOCUMENTLINEFIELDS", document.DocumentLineFields, SqliteType.Integer);

            Save(connection, stmt);
        }

        /// <summary>
        /// Deletes only the header. Lines are removed separately by
        /// DocumentLineProvider.DeleteByDocumentId, which also takes a transaction.
        /// </summary>
        public void DeleteById(Connection connection, string documentId, Transaction transaction)
        {
            var stmt = new Statement(TableName, Statement.StatementType.Delete) { Transaction = transaction };
            stmt.AddCondition("DOCUMENTID", documentId, SqliteType.Text);
            Save(connection, stmt);
        }

        /// <summary>
        /// Runs an unconditional delete outside any transaction.
        /// </summary>
        public void DeleteAll(Connection connection)
        {
            var stmt = new Statement(TableName, Statement.StatementType.Delete);
            ExecuteNonQuery(connection, stmt);
        }
    }
}
