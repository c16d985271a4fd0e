/*
 * Maps inventory document lines between DOCUMENTLINESTABLE rows and DocumentLine objects.
 * GetByDocumentId runs a select joined to the item unit-of-measure table and passes each row to
 * DocumentLinePopulator. The populator rebuilds the line and loads its item, vendor and variant
 * through ItemRepository. Save inserts one line keyed to its parent document, and the delete
 * methods clear the lines of one document or the whole table. Save writes NULL for an empty
 * barcode, variant or line number and empty text for lot, serial and expiration date, and the
 * populator reads each column back in that same form.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Globalization = System.Globalization;
using MelriVik.Omni.Domain.DataModel.Base.Retail;
using MelriVik.Omni.Domain.DataModel.Inventory.Documents;
using MelriVik.Omni.Infrastructure.Data.SQLite.DB;
using MelriVik.Omni.Inventory.Infrastructure.Data.Sqlite.Items;
using Microsoft.Data.Sqlite;

namespace MelriVik.Omni.Infrastructure.Data.SQLite.Inventory.Documents
{
    using Barcode = MelriVik.Omni.Domain.DataModel.Base.Retail.Barcode;

    class DocumentLineProvider : DataProvider
    {
        private const string TableName = "DOCUMENTLINESTABLE";

        /// <summary>
        /// Builds a DocumentLine from one reader row. The row must carry every DOCUMENTLINESTABLE
        /// column plus UNITOFMEASUREDESCRIPTION, and only the select in GetByDocumentId supplies
        /// that extra column. Numeric columns go through ToString and Convert, so a NULL in QTY or
        /// DISPLAYORDER becomes an empty string and throws FormatException instead of reading as
        /// zero.
        /// </summary>
        private static DocumentLine DocumentLinePopulator(IDataReader dr)
        {
            // A new ItemRepository is created for each row. Item and vendor are looked up through
            // it for every line, and the variant only when one is stored.
            var itemRepository = new ItemRepository();
            var line = new DocumentLine(dr["DOCUMENTLINEID"].ToString())
            {
                Item = itemRepository.ItemGetById((string)dr["ITEM"], true),
                Qty = Convert.ToDecimal(dr["QTY"].ToString()),
                OutstandingQty = Convert.ToDecimal(dr["OUTSTANDINGQTY"].ToString()),
                EnteredQty = Convert.ToDecimal(dr["ENTEREDQTY"].ToString()),
                Voided = dr["VOIDED"].ToBool(),
                QuantityBase = Convert.ToDecimal(dr["QUANTITYBASE"].ToString()),
                OutstandingQtyBase = Convert.ToDecimal(dr["OUTSTANDINGQUANTITYBASE"].ToString()),
                Vendor = itemRepository.VendorGetById(dr["VENDOR"].ToString()),
                DisplayOrder = Convert.ToInt32(dr["DISPLAYORDER"].ToString()),
                InputMethod = (DocumentLineInputMethod) Convert.ToInt32(dr["LINEINPUTMETHOD"].ToString()),
                ScanItemOnRecount = dr["SCANITEMONRECOUNT"].ToBool(),
                UnitOfMeasure = new UnitOfMeasure(dr["UNITOFMEASURE"].ToString(), Convert.ToDecimal(dr["UNITOFMEASUREQTY"].ToString())),
            };
            // This is set after the initializer because the UnitOfMeasure object is created there.
            // The value is the joined short description, or an empty string when no matching unit
            // row exists.
            line.UnitOfMeasure.ShortDescription = dr["UNITOFMEASUREDESCRIPTION"].ToString();

            // A stored barcode replaces the barcode on the item the repository loaded, so the line
            // keeps the barcode saved with it. When the column is NULL the item's own barcode
            // stays as loaded.
            if (dr["BARCODE"] != DBNull.Value)
                line.Item.Barcode = new Barcode(dr["BARCODE"].ToString());

            // This runs after Item is assigned because the variant lookup needs line.Item.Id. A
            // NULL column leaves the item's variant as the repository loaded it.
            if (dr["VARIANTID"] != DBNull.Value)
                line.Item.Variant = itemRepository.VariantGetById(dr["VARIANTID"].ToString(), line.Item.Id);
            
            // Save stores these two as NULL when they are empty. DBNull.ToString() returns an
            // empty string, so an empty value comes back as empty rather than null.
            line.LineNumber = dr["LINENUMBER"].ToString();
            line.PurchaseNumberLineNumber = dr["PURCHASENUMBERLINENUMBER"].ToString();
            // These direct string casts depend on Save writing empty text instead of NULL for
            // these columns. A NULL here would make the cast throw InvalidCastException.
            line.LotNumber = (string)dr["LOTNUMBER"];
            line.SerialNumber = (string)dr["SERIALNUMBER"];
            // An empty string means no expiration date. The text is parsed with the invariant
            // culture to match the invariant ToString in Save, so the round trip does not depend
            // on the device culture.
            var expirationDateValue = (string)dr["EXPIRATIONDATE"];
            if (!string.IsNullOrEmpty(expirationDateValue))
            {
                line.ExpirationDate = Convert.ToDateTime(expirationDateValue, Globalization.CultureInfo.InvariantCulture);
            }

            return line;
        }

        public List<DocumentLine> GetByDocumentId(Connection connection, string documentId)
        {
            // The LEFT JOIN keeps lines whose item has no matching unit-of-measure row. COALESCE
            // turns the missing description into '', so the populator never reads NULL for it.
            const string selectStatement = @"Select D.*, COALESCE(U.SHORTDESCRIPTION, '') AS UNITOFMEASUREDESCRIPTION From DOCUMENTLINESTABLE D 
                LEFT JOIN ITEMUNITOFMEASURETABLE U ON U.ITEMID = D.ITEM AND U.UNITOFMEASURECODE = D.UNITOFMEASURE
                Where D.DOCUMENTID=@DOCUMENTID";

            using (var cmd = connection.CreateCommand(selectStatement))
            {
                cmd.Parameters.Add(new SqliteParameter("@DOCUMENTID", SqliteType.Text) { Value = documentId });

                return GetList(connection, cmd, DocumentLinePopulator);
            }
        }

        /// <summary>
        /// Inserts one line under document.Id. Item, Vendor and UnitOfMeasure must be set on the
        /// line, because their Ids are read without null checks. An optional transaction lets this
        /// insert join other writes.
        /// </summary>
        public void Save(Connection connection, Document document, DocumentLine line, Transaction transaction = null)
        {
            var stmt = new Statement(TableName, Statement.StatementType.Insert) { Transaction = transaction };

            stmt.AddField("DOCUMENTID", document.Id, SqliteType.Text);
            stmt.AddField("DOCUMENTLINEID", line.Id, SqliteType.Text);
            stmt.AddField("ITEM", line.Item.Id, SqliteType.Text);
            stmt.AddField("QTY", line.Qty, SqliteType.Real);
            stmt.AddField("OUTSTANDINGQTY", line.OutstandingQty, SqliteType.Real);
            stmt.AddField("ENTEREDQTY", line.EnteredQty, SqliteType.Real);
            // Stored as 0 or 1, and the populator reads it back with ToBool.
            stmt.AddField("VOIDED", Convert.ToInt32(line.Voided), SqliteType.Integer);
            stmt.AddField("UNITOFMEASURE", line.UnitOfMeasure.Id, SqliteType.Text);
            stmt.AddField("UNITOFMEASUREQTY", line.UnitOfMeasure.QtyPerUom, SqliteType.Real);
            stmt.AddField("QUANTITYBASE", line.QuantityBase, SqliteType.Real);
            stmt.AddField("OUTSTANDINGQUANTITYBASE", line.OutstandingQtyBase, SqliteType.Real);
            stmt.AddField("VENDOR", line.Vendor.Id, SqliteType.Text);
            stmt.AddField("DISPLAYORDER", line.DisplayOrder, SqliteType.Integer);
            stmt.AddField("LINEINPUTMETHOD", line.InputMethod, SqliteType.Integer);
            stmt.AddField("SCANITEMONRECOUNT", line.ScanItemOnRecount, SqliteType.Integer);
            // A missing barcode or variant is stored as NULL, and the populator checks for that
            // NULL before changing the loaded item.
            if(line.Item.Barcode == null)
                stmt.AddField("BARCODE", DBNull.Value, SqliteType.Text);
            else
                stmt.AddField("BARCODE", line.Item.Barcode.Id, SqliteType.Text);
            if (line.Item.Variant == null)
                stmt.AddField("VARIANTID", DBNull.Value, SqliteType.Text);
            else
                stmt.AddField("VARIANTID", line.Item.Variant.Id, SqliteType.Text);

            // Empty and null line numbers both become NULL, so either one comes back as an empty
            // string after reading.
            if (string.IsNullOrEmpty(line.LineNumber))
            {
                stmt.AddField("LINENUMBER", DBNull.Value, SqliteType.Text);
            }
            else
            {
                stmt.AddField("LINENUMBER", line.LineNumber, SqliteType.Text);
            }

            if (string.IsNullOrEmpty(line.PurchaseNumberLineNumber))
            {
                stmt.AddField("PURCHASENUMBERLINENUMBER", DBNull.Value, SqliteType.Text);
            }
            else
            {
                stmt.AddField("PURCHASENUMBERLINENUMBER", line.PurchaseNumberLineNumber, SqliteType.Text);
            }

            // Empty text is written here rather than NULL so that the populator's string casts
            // succeed.
            stmt.AddField("LOTNUMBER", string.IsNullOrEmpty(line.LotNumber) ? "" : line.LotNumber, SqliteType.Text);
            stmt.AddField("SERIALNUMBER", string.IsNullOrEmpty(line.SerialNumber) ? "" : line.SerialNumber, SqliteType.Text);
            // Invariant-culture formatting keeps the stored text parseable by the invariant
            // Convert.ToDateTime in the populator.
            stmt.AddField("EXPIRATIONDATE", line.ExpirationDate.HasValue ? line.ExpirationDate.Value.ToString(Globalization.CultureInfo.InvariantCulture) : string.Empty, SqliteType.Text);

            Save(connection, stmt);      
        }

        /// <summary>
        /// Removes every line of one document within the given transaction.
        /// </summary>
        public void DeleteByDocumentId(Connection connection, string documentId, Transaction transaction)
        {
            var stmt = new Statement(TableName, Statement.StatementType.Delete) { Transaction = transaction };

            stmt.AddCondition("DOCUMENTID", documentId, SqliteType.Text);
            Save(connection, stmt);
        }

        /// <summary>
        /// Builds a delete with no condition and runs it outside any transaction.
        /// </summary>
        public void DeleteAll(Connection connection)
        {
            var stmt = new Statement(TableName, Statement.StatementType.Delete);
            ExecuteNonQuery(connection, stmt);
        }
    }
}
