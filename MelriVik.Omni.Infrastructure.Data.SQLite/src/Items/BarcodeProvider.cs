/*
 * Reads barcode rows from BARCODETABLE in the SQLite store and maps each row to a Barcode carrying
 * its item, variant, unit of measure and description. Both lookups build a parameterised command,
 * hand it to the inherited GetList together with BarcodePopulator, and keep only the first result.
 * When nothing matches and the input is 12 characters long, each lookup retries once with a
 * leading zero.
 */
using MelriVik.Omni.Domain.DataModel.Base.Retail;
using MelriVik.Omni.Infrastructure.Data.SQLite.DB;
using Microsoft.Data.Sqlite;
using System.Data;
using System.Linq;

namespace MelriVik.Omni.Infrastructure.Data.SQLite.Inventory.Items
{
    using Barcode = MelriVik.Omni.Domain.DataModel.Base.Retail.Barcode;

    class BarcodeProvider : DataProvider
    {
        #region Property Populator

        /// <summary>
        /// Maps one reader row by column name, and ToString is applied to every column.
        /// </summary>
        public static Barcode BarcodePopulator(IDataReader reader)
        {
            Barcode barcode = new Barcode(reader["ITEMBARCODE"].ToString());
            barcode.ItemId = reader["ITEMID"].ToString();
            barcode.Description = reader["DESCRIPTION"].ToString();
            barcode.VariantId = reader["VARIANTCODE"].ToString();
            barcode.UnitOfMeasureId = reader["UNITOFMEASURECODE"].ToString();
            return barcode;
        }

        #endregion

        #region Commands

        /// <summary>
        /// Looks up an exact barcode match and returns null when no row matches.
        /// </summary>
        public Barcode GetBarcode(Connection connection, string itemBarcode)
        {
            Barcode barcode = null;
            string sql = "Select * From BARCODETABLE where ITEMBARCODE=@ITEMBARCODE";

            using (SqliteCommand cmd = connection.CreateCommand(sql))
            {
                cmd.Parameters.Add(new SqliteParameter("@ITEMBARCODE", SqliteType.Text) { Value = itemBarcode });
                barcode = GetList<Barcode>(connection, cmd, BarcodePopulator).FirstOrDefault();
                // A 12-character code that is not found is retried as 13 characters, so
                // "123456789012" becomes "0123456789012". Because the retry is 13 long, it cannot
                // recurse again. itemBarcode must be non-null here, since its Length is read.
                if (barcode == null && itemBarcode.Length == 12)
                {
                    return GetBarcode(connection, "0" + itemBarcode);
                }
            }
            return barcode;
        }

        /// <summary>
        /// Matches on a prefix, but the zero-padding retry depends on the length of fullBarcode,
        /// not startOfBarcode.
        /// </summary>
        public Barcode ItemGetByBarcodeStartWith(Connection connection, string startOfBarcode, string fullBarcode)
        {
            Barcode barcode = null;
            // Appending '%' in SQL turns the parameter into a prefix pattern. Any % or _ inside
            // startOfBarcode still acts as a wildcard, and FirstOrDefault returns an arbitrary row
            // among several matches.
            string sql = "Select * From BARCODETABLE where ITEMBARCODE like @ITEMBARCODE || '%' ";

            using (SqliteCommand cmd = connection.CreateCommand(sql))
            {
                cmd.Parameters.Add(new SqliteParameter("@ITEMBARCODE", SqliteType.Text) { Value = startOfBarcode });
                barcode = GetList<Barcode>(connection, cmd, BarcodePopulator).FirstOrDefault();
                // The retry pads fullBarcode to 13 characters as well, so it prepends a zero
                // at most once when nothing matches.
                if (barcode == null && fullBarcode.Length == 12)
                {
                    return ItemGetByBarcodeStartWith(connection, "0" + startOfBarcode, "0" + fullBarcode);
                }
            }
            return barcode;
        }
        #endregion
    }
}
