/*
 * Gives the domain read access to barcode masks through IBarcodeMaskRepository and holds the
 * scripts for the mask and segment tables. GetAll opens its own Connection, hands the read to
 * BarcodeMaskProvider, and wraps any failure in an InventoryException with the barcode-mask error
 * code. The create and drop scripts are public constants and are not run in this class.
 */
using System;
using System.Collections.Generic;
using MelriVik.Omni.Domain.DataModel.Base.Retail;
using MelriVik.Omni.Domain.DataModel.Inventory;
using MelriVik.Omni.Domain.Services.Inventory.Items;
using MelriVik.Omni.Infrastructure.Data.SQLite.DB;

namespace MelriVik.Omni.Infrastructure.Data.SQLite.Inventory.Items
{
    public class BarcodeMaskRepository : IBarcodeMaskRepository
    {
        /// <summary>
        /// Both tables are created only if missing, and their text columns compare
        /// case-insensitively through COLLATE NOCASE. A segment row belongs to the mask whose ID
        /// equals its MASK_ID, and NUMBER orders the segments within a mask. CHAR holds a single
        /// character per segment.
        /// </summary>
        public const string CreateTable = @"CREATE TABLE  IF NOT EXISTS BARCODEMASKTABLE (
                                                        ID int NOT NULL,
                                                        MASK nvarchar(22) NOT NULL COLLATE NOCASE,
                                                        DESCRIPTION nvarchar(50) NOT NULL COLLATE NOCASE,
                                                        TYPE int NOT NULL,
                                                        PREFIX nvarchar(22) NOT NULL COLLATE NOCASE,
                                                        SYMBOLOGY int NOT NULL,
                                                        NUMBER_SERIES nvarchar(20) NOT NULL COLLATE NOCASE,
                                            CONSTRAINT PK_BARCODEMASKTABLE PRIMARY KEY (ID) );

                                            CREATE TABLE  IF NOT EXISTS BARCODEMASKSEGMENTTABLE (
                                                        ID int NOT NULL,
                                                        MASK_ID int NOT NULL,
                                                        NUMBER int NOT NULL,
                                                        LENGTH int NOT NULL,
                                                        TYPE int NOT NULL,
                                                        DECIMALS int NOT NULL,
                                                        CHAR nvarchar(1) NOT NULL COLLATE NOCASE,
                                            CONSTRAINT PK_BARCODEMASKTABLE PRIMARY KEY (ID) );";

        /// <summary>
        /// IF EXISTS lets the script run even when one or both tables are already gone.
        /// </summary>
        public const string DeleteTable = @"DROP TABLE IF EXISTS BARCODEMASKTABLE;
                                            DROP TABLE IF EXISTS BARCODEMASKSEGMENTTABLE;";
        
        public List<BarcodeMask> GetAll()
        {
            // The list starts empty but is replaced by the provider's result. An empty list is
            // returned only when the table has no rows.
            List<BarcodeMask> barcodeMasks = new List<BarcodeMask>();
            try
            {
                // The using block disposes the connection when the read finishes or throws.
                using (Connection connection = new Connection())
                {
                    BarcodeMaskProvider provider = new BarcodeMaskProvider();
                    barcodeMasks = provider.GetAll(connection);
                }
            }     
            catch (Exception ex)
            {
                // Every exception, including one raised while opening the connection, reaches
                // callers as an InventoryException with barcodeMaskGetAllError and the original as
                // its inner exception.
                throw new InventoryException (InventoryErrorCode.barcodeMaskGetAllError, ex);
            }        
            return barcodeMasks;
        }
    }
}
