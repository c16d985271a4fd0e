/*
 * Turns one row of a mask query into a Mask and attaches a Journal to it. BuildEntity reads each
 * setting column by its name in FieldNames and converts numbers and enum codes from their text
 * form. It then uses JournalRepository and JournalLineRepository to load either the full journal
 * lines or only their count, depending on loadJournalLines. The reader must already sit on a row
 * that holds every column it reads.
 */
using System;
using System.Data;
using MelriVik.Omni.Domain.DataModel.Inventory.Items;
using MelriVik.Omni.Domain.DataModel.Inventory.Masks;

namespace MelriVik.Omni.Infrastructure.Data.SQLite.Inventory.Masks
{
    class MaskFactory
    {
        /// <summary>
        /// Column names the query must return under exactly these strings, since BuildEntity looks
        /// values up by name.
        /// </summary>
        internal static class FieldNames
        {
            public const string Id = "MASKID";
            public const string Description = "DESCRIPTION";
            public const string StoreId = "STOREID";
            public const string Type = "TYPE";
            public const string Unit = "UNIT";
            public const string VendorId = "VENDORID";
            public const string GroupId = "GROUPID";
            public const string UseArea = "USEAREA";
            public const string EntryType = "ENTRYTYPE";
            public const string QuantityMethod = "QUANTITYMETHOD";
            public const string QuickScanQuantity = "QUICKSCANQUANTITY";
            public const string SearchForItemBy = "SEARCHFORITEMBY";
            public const string ProductGroupFilter = "PRODUCTGROUPFILTER";
            public const string UseBarcodeUom = "USEBARCODEUOM";
            public const string ShowSalesInfo = "SHOWSALESINFO";
            public const string AllowingImageUpload = "ALLOWIMAGEUPLOAD";
            public const string ShouldGetTemplate = "SHOULDGETTEMPLATE";
            public const string AllowAddingLines = "ALLOWADDINGLINES";
            public const string MaskLineFields = "MASKLINEFIELDS";
            public const string MaxLinesToSend = "MAXLINESTOSEND";
            public const string CycleCounting = "CYCLECOUNTING";
        }

        public Mask BuildEntity(IDataReader reader, bool loadJournalLines)
        {
            // Number and enum columns go through ToString and then Convert, so a NULL becomes an
            // empty string and throws FormatException. The enum casts do not check that the number
            // is a defined member: a UNIT of 7 stays (MaskUnit)7. The decimal is parsed with the
            // current culture.
            var mask = new Mask(reader[FieldNames.Id].ToString())
            {
                Description = reader[FieldNames.Description].ToString(),
                Type = Convert.ToInt32(reader[FieldNames.Type].ToString()),
                Unit = (MaskUnit)Convert.ToInt32(reader[FieldNames.Unit].ToString()),
                Vendor = new Vendor(reader[FieldNames.VendorId].ToString()),
                Group = new MaskGroup(reader[FieldNames.GroupId].ToString()),
                UseArea = reader[FieldNames.UseArea].ToString().ToBool(),
                EntryType = (MaskEntryType)Convert.ToInt32(reader[FieldNames.EntryType].ToString()),
                QuantityMethod = new QuantityMethod((MaskQuantityMethod)Convert.ToInt32(reader[FieldNames.QuantityMethod].ToString()), Convert.ToDecimal(reader[FieldNames.QuickScanQuantity].ToString())),
                SearchForItemBy = (MaskSearchForItemBy)Convert.ToInt32(reader[FieldNames.SearchForItemBy].ToString()),
                ProductGroupFilter = reader[FieldNames.ProductGroupFilter].ToString(),
                UseBarcodeUom = reader[FieldNames.UseBarcodeUom].ToString().ToBool(),
                LoadItemSalesInfo = reader[FieldNames.ShowSalesInfo].ToString().ToBool(),
                AllowImageUpload = reader[FieldNames.AllowingImageUpload].ToString().ToBool(),
                ShouldGetTemplate = reader[FieldNames.ShouldGetTemplate].ToString().ToBool(),
                AllowAddingLines = reader[FieldNames.AllowAddingLines].ToString().ToBool(),
                MaskLineFields = (MaskLineField)Convert.ToInt32( reader[FieldNames.MaskLineFields].ToString()),
                MaxLinesToSend  = Convert.ToInt32(reader[FieldNames.MaxLinesToSend].ToString()),
                CycleCounting = reader[FieldNames.CycleCounting].ToString().ToBool()
            };

            // The journal takes the Id and Type of the mask as built from the row, before any
            // replacement below.
            var journal = new Journal(mask.Id.ToString(), mask.Type);
            var jnlLineRepo = new JournalLineRepository();

            if (loadJournalLines)
            {
                var jnlGetByMaskMaskId = new JournalRepository();
                // The mask returned by JournalByMaskId replaces the one built from the row, and
                // every later step uses that returned object.
                mask = jnlGetByMaskMaskId.JournalByMaskId(mask);
                journal.JournalLines = jnlLineRepo.JournalLinesGetByMaskId(mask.Id.ToString());
            }
            else
            {
                // Without lines, only their count is fetched, so JournalLines is not filled on
                // this path.
                journal.NumberOfJournalLines = jnlLineRepo.JournalLinesGetCount(mask.Id.ToString());
            }
            // This runs after both branches, so this journal replaces any Journal the mask already
            // carried.
            mask.Journal = journal;
            

            return mask;
        }
    }
}
