/*
 * Reads, inserts and deletes ASNDOCUMENT header rows, keyed by the document ID, through the shared
 * DataProvider helpers. Save writes one insert Statement, GetByDocumentById runs a parameterised
 * select and maps the row with the populator, and DeleteByDocumentId deletes by ID. Writes accept
 * a caller-owned Transaction so the repository can pair them with the line table in one unit.
 */
using System;
using System.Data;
using System.Globalization;
using System.Linq;
using MelriVik.Omni.Domain.DataModel.Inventory.AsnDocuments;
using MelriVik.Omni.Infrastructure.Data.SQLite.DB;
using Microsoft.Data.Sqlite;

namespace MelriVik.Omni.Infrastructure.Data.SQLite.Inventory.AsnDocuments
{
    class AsnDocumentProvider : DataProvider
    {
        const string TableName = "ASNDOCUMENT";

        /// <summary>
        /// Maps one header row; the name says line but it builds the AsnDocument itself from the ID
        /// column.
        /// </summary>
        static AsnDocument AsnDocumentLinePopulator(IDataReader dr)
        {
            AsnDocument asnDocumentLine = new AsnDocument((string)dr["ID"]);

            asnDocumentLine.TrustLevel = (AsnTrushLevel)Convert.ToInt32(dr["TRUSTLEVEL"].ToString());
            // Uses the millisecond pattern also written by Save, so both must change together.
            asnDocumentLine.EstimatedArrivalDate = DateTime.ParseExact((string)dr["ESTIMATEDARRIVAL"], "yyyy-MM-dd HH:mm:ss.fff", CultureInfo.InvariantCulture);
            asnDocumentLine.VendorName = (string)dr["VENDORNAME"];
            asnDocumentLine.VendorNo = (string)dr["VENDORNO"];
            asnDocumentLine.ManifestNo = (string)dr["MANIFESTNO"];
            asnDocumentLine.DispatchNo = (string)dr["DISPATCHNO"];

            return asnDocumentLine;
        }

        public void Save(Connection connection, AsnDocument document, Transaction transaction = null)
        {
            Statement statement = new Statement(TableName, Statement.StatementType.Insert);
            statement.Transaction = transaction;

            statement.AddField("ID", document.Id, SqliteType.Text);
            // Stored as an integer and read back by casting to AsnTrushLevel in the populator.
            statement.AddField("TRUSTLEVEL", document.TrustLevel, SqliteType.Integer);
            statement.AddField("ESTIMATEDARRIVAL", document.EstimatedArrivalDate.ToString("yyyy-MM-dd HH:mm:ss.fff",CultureInfo.InvariantCulture), SqliteType.Text);
            statement.AddField("VENDORNAME", document.VendorName, SqliteType.Text);
            statement.AddField("VENDORNO", document.VendorNo, SqliteType.Text);
            // QUANTITYMETHOD and QUICKSCANQUANTITY are written as 0 on every save because the
            // columns are NOT NULL, and the populator never reads them back.
            statement.AddField("QUANTITYMETHOD", 0, SqliteType.Integer);
            statement.AddField("QUICKSCANQUANTITY", 0, SqliteType.Real);
            statement.AddField("MANIFESTNO",document.ManifestNo,SqliteType.Text);
            statement.AddField("DISPATCHNO",document.DispatchNo,SqliteType.Text);

            base.Save(connection, statement);
        }

        public AsnDocument GetByDocumentById(Connection connection, string documentId)
        {
            using (SqliteCommand cmd = connection.CreateCommand("select * from ASNDOCUMENT where ID=@ID"))
            {
                cmd.Parameters.Add(new SqliteParameter("@ID", SqliteType.Text){Value=documentId});

                // ID is the primary key, so at most one row matches; FirstOrDefault gives null
                // when none does.
                return GetList(connection, cmd, AsnDocumentLinePopulator).FirstOrDefault();
            }
        }

        public void DeleteByDocumentId(Connection connection, string documentId, Transaction transaction)
        {
           
            Statement statement = new Statement(TableName, Statement.StatementType.Delete);
            statement.Transaction = transaction;

            statement.AddCondition("ID", documentId, SqliteType.Text, Statement.ConditionType.Equal);

            base.Save(connection, statement);
        }


    }
}
