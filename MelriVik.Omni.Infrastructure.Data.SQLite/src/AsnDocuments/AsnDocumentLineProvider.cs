/*
 * Maps rows of the ASNDOCUMENTLINE table to AsnDocumentLine objects and back, using the shared
 * DataProvider helpers for execution. Save builds one insert Statement per line, GetByDocumentId
 * reads every line of a document joined with its unit of measure, and DeleteByDocumentId removes
 * all lines of a document. Save and DeleteByDocumentId take an optional caller-owned Transaction
 * so a header and its lines can be written as one unit. Dates and the trust level are stored as
 * text and integer and converted back in the populator, so the write and read formats must stay in
 * step.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using MelriVik.Omni.Domain.DataModel.Inventory.AsnDocuments;
using MelriVik.Omni.Infrastructure.Data.SQLite.DB;
using MelriVik.Omni.Infrastructure.Data.SQLite.Inventory.Items;
using Microsoft.Data.Sqlite;

namespace MelriVik.Omni.Infrastructure.Data.SQLite.Inventory.AsnDocuments
{
    class AsnDocumentLineProvider : DataProvider
    {
        const string TableName = "ASNDOCUMENTLINE";

        /// <summary>
        /// Builds one line from the current reader row; casts with (string) throw on a database
        /// NULL, so it relies on the table's NOT NULL columns.
        /// </summary>
        static AsnDocumentLine AsnDocumentLinePopulator(IDataReader dr)
        {
            AsnDocumentLine asnDocumentLine = new AsnDocumentLine();

            asnDocumentLine.ASNDocumentNo = (string)dr["DOCUMENTID"];
            // Numbers go through ToString before conversion, so the column may come back as any
            // SQLite numeric type.
            asnDocumentLine.ASNDocumentLineNo = Convert.ToInt32(dr["LINENUMBER"].ToString());
            asnDocumentLine.BoxNo = (string)dr["BOXNUMBER"];
            asnDocumentLine.ItemNo = (string)dr["ITEMID"];
            asnDocumentLine.RemainingQty = Convert.ToDecimal(dr["REMAININGQUANTITY"].ToString());
            asnDocumentLine.EnteredQty = Convert.ToDecimal(dr["ENTEREDQUANTITY"].ToString());
            // TRUSTLEVEL holds the enum's integer value written by Save, so renumbering
            // AsnTrushLevel changes the meaning of rows already stored.
            asnDocumentLine.TrustLevel = (AsnTrushLevel)Convert.ToInt32(dr["TRUSTLEVEL"].ToString());
            asnDocumentLine.VariantCode = (string)dr["VARIANTID"];
            // Reads the joined unit-of-measure columns from the same row, so the reader must come
            // from the join query in GetByDocumentId.
            asnDocumentLine.UnitOfMeasure = UnitOfMeasureProvider.UnitOfMeasurePopulator(dr);
            asnDocumentLine.BatchLot = (string)dr["BATCHLOTNO"];
            // The pattern must match the one in Save; it has no fractional seconds, so any
            // sub-second part of ExpirationDate is lost on a save and reload.
            asnDocumentLine.ExpirationDate = DateTime.ParseExact((string)dr["EXPIRATIONDATE"], "yyyy-MM-dd HH:mm:ss",CultureInfo.InvariantCulture);

            return asnDocumentLine;
        }

        public void Save(Connection connection, AsnDocumentLine line, Transaction transaction = null)
        {
            // A plain insert, so saving a line whose DOCUMENTID and LINENUMBER already exist
            // breaks the table's primary key; callers delete the document's lines first.
            Statement statement = new Statement(TableName, Statement.StatementType.Insert);
            statement.Transaction = transaction;

            statement.AddField("DOCUMENTID", line.ASNDocumentNo, SqliteType.Text);
            statement.AddField("LINENUMBER", line.ASNDocumentLineNo, SqliteType.Integer);
            statement.AddField("BOXNUMBER", line.BoxNo, SqliteType.Text);
            statement.AddField("ITEMID", line.ItemNo, SqliteType.Text);
            statement.AddField("VARIANTID", line.VariantCode, SqliteType.Text);
            statement.AddField("REMAININGQUANTITY", line.RemainingQty, SqliteType.Real);
            statement.AddField("ENTEREDQUANTITY", line.EnteredQty, SqliteType.Real);
            statement.AddField("TRUSTLEVEL", (int)line.TrustLevel, SqliteType.Integer);
            // Only the unit's Id is stored; the rest of the unit is rebuilt on read through the
            // join on this code and ITEMID.
            statement.AddField("UNITOFMEASURE",line.UnitOfMeasure.Id, SqliteType.Text);
            statement.AddField("BATCHLOTNO",line.BatchLot, SqliteType.Text);
            statement.AddField("EXPIRATIONDATE",line.ExpirationDate.ToString("yyyy-MM-dd HH:mm:ss",CultureInfo.InvariantCulture), SqliteType.Text);

            base.Save(connection, statement);
        }

        public List<AsnDocumentLine> GetByDocumentId(Connection connection, string documentId)
        {
            // The left join keeps a line even when no matching unit row exists for its item.
            string query = "Select * from ASNDOCUMENTLINE A left join ITEMUNITOFMEASURETABLE U on A.UNITOFMEASURE = U.UNITOFMEASURECODE and A.ITEMID = U.ITEMID where DOCUMENTID=@DOCUMENTID";

            using (SqliteCommand cmd = connection.CreateCommand(query))
            {
                cmd.Parameters.Add(new SqliteParameter("@DOCUMENTID",SqliteType.Text){Value=documentId});
                var list = GetList<AsnDocumentLine>(connection, cmd, AsnDocumentLinePopulator);

                return list;
            }
        }

        /// <summary>
        /// Removes every line of the document in one statement; unlike Save, the transaction
        /// parameter has no default.
        /// </summary>
        public void DeleteByDocumentId(Connection connection, string documentId, Transaction transaction)
        {

            Statement statement = new Statement(TableName, Statement.StatementType.Delete);
            statement.Transaction = transaction;

            statement.AddCondition("DOCUMENTID", documentId, SqliteType.Text, Statement.ConditionType.Equal);

            base.Save(connection, statement);
        }
    }
}
