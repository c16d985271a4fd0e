/*
 * Maps the current IDataReader row to a DocumentLine, copying plain columns and resolving the
 * item, vendor and variant through a fresh ItemRepository on each call. The item loaded first is
 * then changed in place: a non-null BARCODE replaces its barcode, and a non-null VARIANTID loads a
 * variant keyed by that id and the item's Id. Both steps must therefore run after the item lookup.
 * Nullable columns are handled three ways: DBNull checks for barcode and variant, direct string
 * casts for lot, serial and expiration date, and ToString plus Convert for the quantities.
 */
using System;
using System.Data;
using System.Globalization;
using MelriVik.Omni.Domain.DataModel.Base.Retail;
using MelriVik.Omni.Domain.DataModel.Inventory.Documents;
using MelriVik.Omni.Inventory.Infrastructure.Data.Sqlite.Items;

namespace MelriVik.Omni.Infrastructure.Data.SQLite.Inventory.Documents
{
    using Barcode = MelriVik.Omni.Domain.DataModel.Base.Retail.Barcode;

    class DocumentLineFactory
    {
        internal static class FieldNames
        {
            public const string DocumentId = "DOCUMENTID";
            public const string DocumentLineId = "DOCUMENTLINEID";
            public const string Item = "ITEM";
            public const string Qty = "QTY";
            public const string OutstandingQty = "OUTSTANDINGQTY";
            public const string EnteredQty = "ENTEREDQTY";
            public const string Voided = "VOIDED";
            public const string UnitOfMeasure = "UNITOFMEASURE";
            public const string UnitOfMeasureQty = "UNITOFMEASUREQTY";
            public const string QuantityBase = "QUANTITYBASE";
            public const string OutstandingQuantityBase = "OUTSTANDINGQUANTITYBASE";
            public const string Vendor = "VENDOR";
            public const string DisplayOrder = "DISPLAYORDER";
            public const string LineInputMethod = "LINEINPUTMETHOD";
            public const string ScanItemOnRecount = "SCANITEMONRECOUNT";
            public const string Barcode = "BARCODE";
            public const string VariantId = "VARIANTID";
            public const string LineNumber = "LINENUMBER";
            public const string PurchaseNumberLineNumber = "PURCHASENUMBERLINENUMBER";
            public const string UnitOfMeasureDescription = "UNITOFMEASUREDESCRIPTION";
            public const string LotNumber = "LOTNUMBER";
            public const string SerialNumber = "SERIALNUMBER";
            public const string ExpirationDate = "EXPIRATIONDATE";
        }

        public DocumentLine BuildEntity(IDataReader reader)
        {
            // Because the repository is created here, every line built makes its own repository
            // and issues separate item, vendor and, when present, variant lookups.
            var itemRepo = new ItemRepository();
            var item = new DocumentLine(reader[FieldNames.DocumentLineId].ToString());
            item.Item = itemRepo.ItemGetById(reader[FieldNames.Item].ToString(), true);
            item.Qty = Convert.ToDecimal(reader[FieldNames.Qty].ToString());
            item.OutstandingQty = Convert.ToDecimal(reader[FieldNames.OutstandingQty].ToString());
            item.EnteredQty = Convert.ToDecimal(reader[FieldNames.EnteredQty].ToString());
            item.Voided = reader[FieldNames.Voided].ToBool();
            item.QuantityBase = Convert.ToDecimal(reader[FieldNames.QuantityBase].ToString());
            item.OutstandingQtyBase = Convert.ToDecimal(reader[FieldNames.OutstandingQuantityBase].ToString());
            item.Vendor = itemRepo.VendorGetById(reader[FieldNames.Vendor].ToString());
            item.DisplayOrder = Convert.ToInt32(reader[FieldNames.DisplayOrder].ToString());
            item.InputMethod = (DocumentLineInputMethod)Convert.ToInt32(reader[FieldNames.LineInputMethod].ToString());
            item.ScanItemOnRecount = reader[FieldNames.ScanItemOnRecount].ToBool();
            // The unit of measure is created from the UNITOFMEASURE code and the UNITOFMEASUREQTY
            // number, and its short description can only be set once that object exists.
            item.UnitOfMeasure = new UnitOfMeasure(reader[FieldNames.UnitOfMeasure].ToString(), Convert.ToDecimal(reader[FieldNames.UnitOfMeasureQty].ToString()));
            item.UnitOfMeasure.ShortDescription = reader[FieldNames.UnitOfMeasureDescription].ToString();
            if (reader[FieldNames.Barcode] != DBNull.Value)
                item.Item.Barcode = new Barcode(reader[FieldNames.Barcode].ToString());
            if (reader[FieldNames.VariantId] != DBNull.Value)
                item.Item.Variant = itemRepo.VariantGetById(reader[FieldNames.VariantId].ToString(), item.Item.Id);
            item.LineNumber = reader[FieldNames.LineNumber].ToString();
            item.PurchaseNumberLineNumber = reader[FieldNames.PurchaseNumberLineNumber].ToString();
            // The direct casts here and on the next two lines require LOTNUMBER, SERIALNUMBER and
            // EXPIRATIONDATE to hold text. A DBNull in any of them throws InvalidCastException
            // instead of giving null.
            item.LotNumber = (string)reader[FieldNames.LotNumber] ;
            item.SerialNumber =  (string)reader[FieldNames.SerialNumber];
                string resultdate = (string) reader[FieldNames.ExpirationDate];
                // An empty expiration date leaves ExpirationDate as the DocumentLine constructor
                // set it; any other text is parsed with the invariant culture.
                if (!string.IsNullOrEmpty(resultdate))
                {
                    item.ExpirationDate = Convert.ToDateTime(resultdate, CultureInfo.InvariantCulture);
                }

            return item;
        }
    }
}
