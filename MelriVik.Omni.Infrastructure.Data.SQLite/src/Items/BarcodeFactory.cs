/*
 * Maps the current row of a data reader to a retail Barcode: the ITEMBARCODE column becomes the
 * constructor id, and four more columns fill the item, variant, description and unit of measure.
 */
using MelriVik.Omni.Domain.DataModel.Base.Retail;
using System.Data;

namespace MelriVik.Omni.Infrastructure.Data.SQLite.Inventory.Items
{
    using Barcode = MelriVik.Omni.Domain.DataModel.Base.Retail.Barcode;

    class BarcodeFactory
    {
        /// <summary>
        /// The reader must already be on a row. Each value goes through ToString, so a database
        /// null becomes an empty string rather than null.
        /// </summary>
        public Barcode BuildEntity(IDataReader reader)
        {
            string id = reader[FieldNames.ItemBarcode].ToString();

            Barcode item = new Barcode(id);

            item.ItemId = reader[FieldNames.ItemId].ToString();
            item.Description = reader[FieldNames.Description].ToString();
            item.VariantId = reader[FieldNames.VariantCode].ToString();
            item.UnitOfMeasureId = reader[FieldNames.UnitOfMeasureCode].ToString();

            return item;
        }

        
        #region Table and Field Constant resources

        /// <summary>
        /// These names must match the column names in the query result, or the reader lookup fails.
        /// </summary>
        internal static class FieldNames
        {
            public const string ItemBarcode = "ITEMBARCODE";
            public const string ItemId = "ITEMID";
            public const string Description = "DESCRIPTION";
            public const string VariantCode = "VARIANTCODE";
            public const string UnitOfMeasureCode = "UNITOFMEASURECODE";
        }

        #endregion
    }
}
