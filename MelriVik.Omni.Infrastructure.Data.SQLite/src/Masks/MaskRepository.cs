/*
 * Gives the domain read access to inventory masks, serialised through a single static
 * SemaphoreSlim so that only one of these reads runs at a time. Each method waits on the
 * semaphore, opens a Connection, delegates to MaskProvider, and releases the semaphore in finally,
 * so a failing read still frees the slot. Failures are rethrown as InventoryExceptions with a
 * method-specific code. The class also holds the create, drop and column-adding scripts for the
 * mask table.
 */
using System;
using System.Collections.Generic;
using MelriVik.Omni.Domain.DataModel.Base.Utils;
using MelriVik.Omni.Domain.DataModel.Inventory;
using MelriVik.Omni.Domain.DataModel.Inventory.Masks;
using MelriVik.Omni.Domain.DataModel.Inventory.Masks.SpecialCase;
using MelriVik.Omni.Domain.DataModel.Inventory.QueryModel;
using MelriVik.Omni.Domain.Services.Inventory.Masks;
using MelriVik.Omni.Infrastructure.Data.SQLite.DB;
using Microsoft.Data.Sqlite;
using System.Threading;

namespace MelriVik.Omni.Infrastructure.Data.SQLite.Inventory.Masks
{
    public class MaskRepository : IMaskRepository
    {
        /// <summary>
        /// MASKID is the primary key and is compared case-insensitively. The flag-like fields from
        /// USEBARCODEUOM through CYCLECOUNTING are NOT NULL integers, while the descriptive fields
        /// may be NULL.
        /// </summary>
        public const string CreateTable = @"CREATE TABLE  IF NOT EXISTS MASKTABLE (
			                                        MASKID	nvarchar(20) NOT NULL COLLATE NOCASE,
			                                        DESCRIPTION	nvarchar(60) NULL COLLATE NOCASE,
			                                        STOREID	nvarchar(10) NULL COLLATE NOCASE,
			                                        TYPE	nvarchar(10) NULL COLLATE NOCASE,
			                                        UNIT	nvarchar(10) NULL COLLATE NOCASE,
			                                        VENDORID	nvarchar(20) NULL COLLATE NOCASE,
			                                        GROUPID	nvarchar(20) NULL COLLATE NOCASE,
			                                        USEAREA	int NULL ,
			                                        ENTRYTYPE	nvarchar(10) NULL COLLATE NOCASE,
			                                        QUANTITYMETHOD	nvarchar(10) NULL COLLATE NOCASE,
			                                        QUICKSCANQUANTITY	numeric (28, 12) NULL ,
			                                        SEARCHFORITEMBY	int NULL,
                                                    PRODUCTGROUPFILTER	nvarchar(50) NULL COLLATE NOCASE,
			                                        USEBARCODEUOM	int NOT NULL,
			                                        SHOWSALESINFO	int NOT NULL,
                                                    ALLOWIMAGEUPLOAD int NOT NULL,
                                                    SHOULDGETTEMPLATE int NOT NULL,
                                                    ALLOWADDINGLINES int NOT NULL,
                                                    MASKLINEFIELDS int NOT NULL,
                                                    MAXLINESTOSEND int NOT NULL,
			                                        CYCLECOUNTING	int NOT NULL,
                                            CONSTRAINT PK_MASKTABLE  PRIMARY KEY (MASKID) );";

        public const string DeleteTable = @"DROP TABLE IF EXISTS MASKTABLE;";

        /// <summary>
        /// Each of these scripts adds one of the NOT NULL integer columns from CreateTable to an
        /// existing MASKTABLE that lacks it. SQLite only accepts a new NOT NULL column when it has
        /// a non-null default, so default 0 is required, and it also fills rows that already exist.
        /// SQLite rejects a script whose column is already present.
        /// </summary>
        public const string UpdateTable1 = @"ALTER TABLE MASKTABLE ADD COLUMN USEBARCODEUOM	int default 0 NOT NULL";
        public const string UpdateTable2 = @"ALTER TABLE MASKTABLE ADD COLUMN SHOWSALESINFO	int default 0 NOT NULL";
        public const string UpdateTable3 = @"ALTER TABLE MASKTABLE ADD COLUMN ALLOWIMAGEUPLOAD int default 0 NOT NULL";
        public const string UpdateTable4 = @"ALTER TABLE MASKTABLE ADD COLUMN ALLOWADDINGLINES int default 0 NOT NULL";
        public const string UpdateTable5 = @"ALTER TABLE MASKTABLE ADD COLUMN MASKLINEFIELDS int default 0 NOT NULL";
        public const string UpdateTable6 = @"ALTER TABLE MASKTABLE ADD COLUMN SHOULDGETTEMPLATE int default 0 NOT NULL";
        public const string UpdateTable7 = @"ALTER TABLE MASKTABLE ADD COLUMN MAXLINESTOSEND int default 0 NOT NULL";
        public const string UpdateTable8 = @"ALTER TABLE MASKTABLE ADD COLUMN CYCLECOUNTING int default 0 NOT NULL";
        /// <summary>
        /// The field is static, so every MaskRepository instance shares the same gate.
        /// </summary>
        static SemaphoreSlim maskSemaphore;
        /// <summary>
        /// Creates the semaphore on first access with an initial count of 1. With that count, only
        /// one caller at a time can hold it.
        /// </summary>
        public static SemaphoreSlim MaskSemaphone
        {
            get
            {
                if (maskSemaphore == null)
                {
                    maskSemaphore = new SemaphoreSlim(1);
                }
                return maskSemaphore;
            }
        }

        public List<Mask> MasksGetAll(Query query)
        {
            List<Mask> masks = new List<Mask> ();
            // Wait is called before the try block. That way the Release in finally only ever pairs
            // with a Wait that has completed.
            MaskSemaphone.Wait();
            try
            {
                using (Connection connection = new Connection())
                {
                    MaskProvider provider = new MaskProvider();
                    // The query object is passed to the provider unchanged, which applies any
                    // filtering.
                    masks = provider.GetAll(connection, query);
                }
            }     
            catch (Exception ex)
            {
                // The original exception is kept as the inner exception, and the finally block
                // still releases the semaphore after this throw.
                throw new InventoryException (InventoryErrorCode.masksGetAllError, ex);
            }
            finally
            {
                MaskSemaphone.Release();
            }     
            return masks;
        }

        /// <summary>
        /// Follows the same wait, read, and release pattern as MasksGetAll, but fetches the single
        /// mask with the given ID.
        /// </summary>
        public Mask MaskGetById(string maskId)
        {
            Mask mask = new UnknownMask ("Unknown");
            MaskSemaphone.Wait();
            try
            {
                using (Connection connection = new Connection())
                {
                    MaskProvider provider = new MaskProvider();
                    mask = provider.GetById(connection, maskId);
                }
            }     
            catch (Exception ex)
            {
                // Any failure in the lookup, including one while opening the connection, surfaces
                // as masksGetByIdError.
                throw new InventoryException (InventoryErrorCode.masksGetByIdError, ex);
            }
            finally
            {
                MaskSemaphone.Release();
            }  
            return mask;
        }
    }
}
