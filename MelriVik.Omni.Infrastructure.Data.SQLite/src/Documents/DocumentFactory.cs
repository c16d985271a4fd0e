/*
 * Maps the current IDataReader row to a Document, reading each column by a name from FieldNames;
 * the reader must already sit on a row, since nothing here calls Read. Most numeric columns are
 * turned into text with ToString and then parsed with Convert. A DBNull there becomes an empty
 * string, which Convert.ToDecimal and Convert.ToInt32 reject with a FormatException. Only
 * EXPECTEDDATE treats empty text as absent.
 */
using System;
using System.Data;
using MelriVik.Omni.Domain.DataModel.Base.Setup;
using MelriVik.Omni.Domain.DataModel.Inventory.Documents;
using System.Globalization;

namespace MelriVik.Omni.Infrastructure.Data.SQLite.Inventory.Documents
{
    class DocumentFactory
    {
        internal static class FieldNames
        {
            public const string Id = "DOCUMENTID";
            public const string TransactionId = "TRANSACTIONID";
            public const string TransactionType = "TRANSACTIONTYPE";
            public const string DocumentNumber = "DOCUMENTNUMBER";
            public const string Terminal = "TERMINAL";
            public const string InventoryLocation = "INVENTORYLOCATION";
            public const string TotalQty = "TOTALQTY";
            public const string QtyLeft = "QTYLEFT";
            public const string DocumentMember = "DOCUMENTMEMBER";
            public const string DocumentMemberName = "DOCUMENTMEMBERNAME";
            public const string DocumentType = "DOCUMENTTYPE";
            public const string ExpectedDate = "EXPECTEDDATE";
            public const string BlindTotalNumberOfRecounts = "BLINDTOTALNUMBEROFRECOUNTS";
            public const string BlindRecountCounter = "BLINDRECOUNTCOUNTER";
            public const string InputType = "INPUTTYPE";
            public const string IsReceivePO = "ISRECEIVEPO";
            public const string QuantityMethod = "QUANTITYMETHOD";
            public const string QuickScanQuantity = "QUICKSCANQUANTITY";
            public const string NumberOfLines = "NUMBEROFLINES";
            public const string EntryType = "ENTRYTYPE";
            public const string DocumentLineFields = "DOCUMENTLINEFIELDS";
        }

        public Document BuildEntity(IDataReader reader)
        {
            var item = new Document(reader[FieldNames.Id].ToString());
            item.TransactionId = reader[FieldNames.TransactionId].ToString();
            item.TransactionType = reader[FieldNames.TransactionType].ToString();           
            item.DocumentNumber = reader[FieldNames.DocumentNumber].ToString();
            item.Terminal = new Terminal(reader[FieldNames.Terminal].ToString());
            // Both the first and the second Store are built from the same INVENTORYLOCATION value,
            // and the location type is always TransferExit, whatever the row holds.
            item.InventoryLocation = new InventoryLocation(new Store(reader[FieldNames.InventoryLocation].ToString()),
                                                           new Store(reader[FieldNames.InventoryLocation].ToString()),
                                                           InventoryLocationType.TransferExit);

            // Convert.ToDecimal on a string parses with the current thread culture, so text such
            // as 1.5 reads differently where the comma is the decimal separator.
            item.TotalQty = Convert.ToDecimal(reader[FieldNames.TotalQty].ToString());
            item.QtyLeft = Convert.ToDecimal(reader[FieldNames.QtyLeft].ToString());
            item.DocumentMember = reader[FieldNames.DocumentMember].ToString();
            item.DocumentMemberName = reader[FieldNames.DocumentMemberName].ToString();
            item.DocumentType = reader[FieldNames.DocumentType].ToString();

            // A null or empty EXPECTEDDATE leaves the document with no expected date. Any other
            // text is parsed with the invariant culture, so the result does not depend on the
            // machine locale, and text that is not a date throws.
            if (string.IsNullOrEmpty(reader[FieldNames.ExpectedDate].ToString()))
                item.ExpectedDate = null;
            else
                item.ExpectedDate = Convert.ToDateTime(reader[FieldNames.ExpectedDate].ToString(), CultureInfo.InvariantCulture);

            item.BlindTotalNumberOfRecounts = Convert.ToInt32(reader[FieldNames.BlindTotalNumberOfRecounts].ToString());
            item.BlindRecountCounter = Convert.ToInt32(reader[FieldNames.BlindRecountCounter].ToString());
            // The integer is cast to the enum with no range check, so a stored number that matches
            // no DocumentInputType member is kept as that raw value.
            item.InputType = (DocumentInputType)Convert.ToInt32(reader[FieldNames.InputType].ToString()); 
            // Only a stored 1 counts as true; 0 and every other integer give false.
            item.IsReceivePO = Convert.ToInt32(reader[FieldNames.IsReceivePO].ToString()) == 1;      
            item.QuantityMethod  = (DocumentQuantityMethod)Convert.ToInt32(reader[FieldNames.QuantityMethod].ToString());
            item.QuickScanQty =  Convert.ToDecimal(reader[FieldNames.QuickScanQuantity].ToString());
            // These three columns are converted from the raw column object rather than from its
            // text, so no string parsing takes place.
            item.NumberOfLines = Convert.ToDecimal(reader[FieldNames.NumberOfLines]);
            item.EntryType = (EntryType)Convert.ToInt32(reader[FieldNames.EntryType]);
            item.DocumentLineFields = (DocumentLineField)Convert.ToInt32(reader[FieldNames.DocumentLineFields]);

            return item;
        }
    }
}
