/*
 * Reads inventory master data from a local SQLite store: items, barcodes, vendors, variant
 * registrations, extended variant values and units of measure. Each public method creates the
 * provider it needs, opens its own Connection in a using block, delegates the query, and wraps any
 * exception in an InventoryException carrying a method-specific error code. Item-returning methods
 * then attach units of measure through UOMGetListByItemId, which opens a further connection per
 * item. The barcode methods chain into ItemGetById and VariantGetById, so one scan can open
 * several connections in turn. The SQL constants hold the schema script, its matching drop script
 * and a one-column upgrade for ITEMTABLE.
 */
using System;
using System.Collections.Generic;
using MelriVik.Omni.Domain.DataModel.Base.Retail;
using MelriVik.Omni.Domain.DataModel.Base.Retail.SpecialCase;
using MelriVik.Omni.Domain.DataModel.Inventory;
using MelriVik.Omni.Domain.DataModel.Inventory.Barcode;
using MelriVik.Omni.Domain.DataModel.Inventory.Items;
using MelriVik.Omni.Domain.DataModel.Inventory.Items.SpecialCase;
using MelriVik.Omni.Domain.DataModel.Inventory.QueryModel;
using MelriVik.Omni.Domain.Services.Inventory.Items;
using MelriVik.Omni.Infrastructure.Data.SQLite.DB;
using MelriVik.Omni.Infrastructure.Data.SQLite.Inventory.Items;

namespace MelriVik.Omni.Inventory.Infrastructure.Data.Sqlite.Items
{
    /// <summary>
    /// Holds no fields, so every call is independent and providers and connections live only for
    /// the call that creates them.
    /// </summary>
    public class ItemRepository : IItemRepository
    {
        #region SQL Strings
        /// <summary>
        /// Seven CREATE TABLE IF NOT EXISTS statements in one string; re-running it on an existing
        /// database leaves existing tables and their columns as they are, which is why adding
        /// ItemTrackingCode to an older ITEMTABLE needs UpdateTable1. Text keys use COLLATE NOCASE,
        /// so SQLite compares ITEMID, ITEMBARCODE, VENDORID and the other keys case-insensitively
        /// for ASCII letters, making "abc1" and "ABC1" the same primary key value.
        /// </summary>
        public const String CreateTable = @"CREATE TABLE  IF NOT EXISTS ITEMTABLE (
			                                        ITEMID	nvarchar(30) NOT NULL COLLATE NOCASE,
			                                        DESCRIPTION	nvarchar(120) NULL COLLATE NOCASE,
			                                        SEARCHTEXT					nvarchar(120) NULL COLLATE NOCASE,
			                                        PRODUCTGROUPCODE	nvarchar(20) NULL COLLATE NOCASE,
			                                        BASEUNITOFMEASURE	nvarchar(20) NULL COLLATE NOCASE,
			                                        PURCHASEUNITOFMEASURE	nvarchar(20) NULL COLLATE NOCASE,
			                                        SALESUNITOFMEASURE	nvarchar(20) NULL COLLATE NOCASE,
			                                        VENDORID	nvarchar(20) NULL COLLATE NOCASE,
			                                        VENDORITEMID	nvarchar(20) NULL COLLATE NOCASE,
			                                        SCALEITEM	smallint NULL,
                                                    BLOCKED     smallint NULL,
                                                    BLOCKEDPOSADJ     smallint NULL,
                                                    BLOCKEDNEGADJ     smallint NULL,
                                                    BLOCKEDPURCHASERETURN     smallint NULL,
			                                        ItemTrackingCode	Text NULL,
                                           CONSTRAINT PK_ITEMTABLE  PRIMARY KEY (ITEMID) );

                                            CREATE TABLE  IF NOT EXISTS BARCODETABLE (
			                                            ITEMBARCODE		nvarchar(80) NOT NULL COLLATE NOCASE,
			                                            ITEMID				nvarchar(30) NULL COLLATE NOCASE,
			                                            DESCRIPTION		nvarchar(60) NULL COLLATE NOCASE,
			                                            VARIANTCODE		nvarchar(30) NULL COLLATE NOCASE,
			                                            UNITOFMEASURECODE	nvarchar(20) NULL COLLATE NOCASE,
                                            CONSTRAINT PK_BARCODETABLE PRIMARY KEY (ITEMBARCODE) );

                                            CREATE TABLE  IF NOT EXISTS VENDORTABLE (
			                                            VENDORID	nvarchar(20) NOT NULL COLLATE NOCASE,
			                                            NAME	nvarchar(60) NULL COLLATE NOCASE,
			                                            SEARCHTEXT					nvarchar(60) NULL COLLATE NOCASE,
                                              CONSTRAINT PK_VENDORTABLE  PRIMARY KEY (VENDORID)
                                            );

                                            CREATE TABLE  IF NOT EXISTS ITEMVARIANTREGISTRATIONTABLE (
			                                            ITEMID	nvarchar(30) NOT NULL COLLATE NOCASE,
			                                            CODE	nvarchar(30) NOT NULL COLLATE NOCASE,
			                                            VARIANT	nvarchar(30) NOT NULL COLLATE NOCASE,
			                                            VARIANTDIMENSION1	nvarchar(20) NULL COLLATE NOCASE,
			                                            VARIANTDIMENSION2	nvarchar(20) NULL COLLATE NOCASE,
			                                            VARIANTDIMENSION3	nvarchar(20) NULL COLLATE NOCASE,
			                                            VARIANTDIMENSION4	nvarchar(20) NULL COLLATE NOCASE,
			                                            VARIANTDIMENSION5	nvarchar(20) NULL COLLATE NOCASE,
			                                            VARIANTDIMENSION6	nvarchar(20) NULL COLLATE NOCASE,
                                              CONSTRAINT PK_ITEMVARIANTREGISTRATIONTABLE  PRIMARY KEY (ITEMID, VARIANTDIMENSION1,VARIANTDIMENSION2,VARIANTDIMENSION3,VARIANTDIMENSION4,VARIANTDIMENSION5,VARIANTDIMENSION6)
                                            );

                                            CREATE TABLE  IF NOT EXISTS EXTENDEDVARIANTVALUESTABLE (
                                                        FRAMEWORKCODE	nvarchar(20) NOT NULL COLLATE NOCASE,
			                                            ITEMID	nvarchar(30) NOT NULL COLLATE NOCASE,
			                                            DIMENSION	nvarchar(30) NOT NULL COLLATE NOCASE,
			                                            CODE	nvarchar(30) NOT NULL COLLATE NOCASE,
			                                            VALUE	nvarchar(30) NOT NULL COLLATE NOCASE,
			                                            LOGICALORDER	int NULL,
                                             CONSTRAINT PK_EXTENDEDVARIANTVALUESTABLE  PRIMARY KEY (FRAMEWORKCODE,ITEMID,CODE, VALUE)
                                            );

                                            CREATE TABLE  IF NOT EXISTS ITEMUNITOFMEASURETABLE (
			                                            ITEMID nvarchar(30) NOT NULL COLLATE NOCASE,
			                                            UNITOFMEASURECODE nvarchar(20) NOT NULL COLLATE NOCASE,
			                                            QTYPERUNITOFMEASURE	nvarchar(20) NULL COLLATE NOCASE,
                                                       	DESCRIPTION TEXT NOT NULL COLLATE NOCASE,
                                                        SHORTDESCRIPTION TEXT NOT NULL COLLATE NOCASE,
                                              CONSTRAINT PK_ITEMUNITOFMEASURETABLE  PRIMARY KEY (ITEMID, UNITOFMEASURECODE)
                                            );

                                            CREATE TABLE  IF NOT EXISTS ItemTrackingCodeTable (
			                                        Code	TEXT NOT NULL COLLATE NOCASE,
			                                        Description	TEXT NOT NULL,
                                                    UseExpirationDates     smallint NULL,
                                                    ExpirationDateRequired     smallint NULL,
                                                    SerialNumberSpecificTracking     smallint NULL,
                                                    LotSpecificTracking     smallint NULL,
                                              CONSTRAINT PK_ITEMTRACKINGCODETABLE  PRIMARY KEY (Code)
                                            );";

        /// <summary>
        /// Drops the same seven tables CreateTable creates; IF EXISTS lets the script run without
        /// error when some or all of them are absent.
        /// </summary>
        public const String DeleteTable = @"DROP TABLE IF EXISTS ITEMTABLE;
                                            DROP TABLE IF EXISTS BARCODETABLE;
                                            DROP TABLE IF EXISTS VENDORTABLE;
                                            DROP TABLE IF EXISTS ITEMVARIANTREGISTRATIONTABLE;
                                            DROP TABLE IF EXISTS EXTENDEDVARIANTVALUESTABLE;
                                            DROP TABLE IF EXISTS ITEMUNITOFMEASURETABLE;
                                            DROP TABLE IF EXISTS ItemTrackingCodeTable;";

        /// <summary>
        /// SQLite rejects ADD COLUMN when the column already exists, so this statement succeeds
        /// only against an ITEMTABLE built without ItemTrackingCode, as the current CreateTable
        /// already includes it.
        /// </summary>
        public const String UpdateTable1 = @"ALTER TABLE ITEMTABLE ADD COLUMN ItemTrackingCode	Text NULL";

        #endregion

        /// <summary>
        /// Loads the item row through ItemProvider and then replaces its ItemUOMs with a separate
        /// unit-of-measure query. A failure in that inner query arrives here as an
        /// InventoryException with ItemsUnitOfMeasureFailed and is wrapped again, so callers see
        /// ItemGetByIdFailed with the unit-of-measure exception as its inner exception.
        /// </summary>
        public InventoryItem ItemGetById(string itemId, bool loadDetails = true)
        {
            InventoryItem inventoryItem = new UnknownInventoryItem("");

            try
            {
                // The connection is disposed when the block ends, including when the provider
                // throws, before the exception is wrapped.
                using (var connection = new Connection())
                {
                    var itemProvider = new ItemProvider();
                    inventoryItem = itemProvider.GetById(connection, loadDetails, itemId);
                    // Runs regardless of loadDetails, so units of measure are attached even to a
                    // light item load; UOMGetListByItemId opens its own second connection while
                    // this one is still open.
                    inventoryItem.ItemUOMs = UOMGetListByItemId(itemId);
                }
            }
            catch (Exception ex)
            {
                throw new InventoryException(InventoryErrorCode.ItemGetByIdFailed, ex);
            }
            return inventoryItem;

        }

        /// <summary>
        /// Resolves a scanned code in two stages: first as a row in the barcode table, and if none
        /// matches, as an item id. For example, scanning "1001" with no barcode row calls
        /// ItemGetById("1001") and marks the Source as Item; a matching barcode row pointing at
        /// item "A7" loads "A7" and marks the Source as Barcode. The result starts out holding an
        /// UnknownInventoryItem built from the scanned text, which remains only when no barcode
        /// matches and ItemGetById returns null.
        /// </summary>
        public BarcodeLookupResult ItemGetByBarcode(string itemBarcode)
        {
            Barcode barcode = null;
            var barcodeLookupResult = new BarcodeLookupResult(new UnknownInventoryItem(itemBarcode));
            var barcodeProvider = new BarcodeProvider();

            try
            {
                using (var connection = new Connection())
                {
                    barcode = barcodeProvider.GetBarcode(connection, itemBarcode);
                    if (barcode == null)
                    {
                        // ItemGetById uses its own connections rather than the one opened above;
                        // any InventoryException it throws is wrapped again under
                        // ItemGetByBarcodeFailed.
                        var item = ItemGetById(itemBarcode);
                        if (item != null)
                        {
                            barcodeLookupResult.Item = item;
                            barcodeLookupResult.Source = BarcodeLookupSource.Item;
                        }
                    }
                    else if (barcode != null)
                    {
                        barcodeLookupResult.Item = ItemGetById(barcode.ItemId);
                        barcodeLookupResult.Source = BarcodeLookupSource.Barcode;
                        // The barcode is attached after the item is loaded, so the item reflects
                        // the scanned barcode row rather than anything ItemGetById set.
                        barcodeLookupResult.Item.Barcode = barcode;
                        // A barcode without a variant id leaves the item's Variant as ItemGetById
                        // produced it; otherwise the variant is looked up by the barcode's variant
                        // id scoped to the loaded item's Id.
                        if (!string.IsNullOrEmpty(barcode.VariantId))
                        {
                            barcodeLookupResult.Item.Variant = VariantGetById(barcode.VariantId, barcodeLookupResult.Item.Id);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw new InventoryException(InventoryErrorCode.ItemGetByBarcodeFailed, ex);
            }

            return barcodeLookupResult;
        }

        /// <summary>
        /// Passes both the prefix and the full scanned code to BarcodeProvider for the matching,
        /// then loads the item and optional variant the same way ItemGetByBarcode does for a found
        /// barcode. There is no fallback to an item-id lookup; a null barcode from the provider
        /// makes barcode.ItemId throw, which is wrapped as ItemGetByBarcodeStartWithFailed, so the
        /// UnknownInventoryItem default is never returned.
        /// </summary>
        public InventoryItem ItemGetByBarcodeStartWith(string startOfBarcode, string fullBarcode)
        {
            Barcode barcode = null;
            InventoryItem inventoryItem = new UnknownInventoryItem(startOfBarcode);
            var barcodeProvider = new BarcodeProvider();

            try
            {
                using (var connection = new Connection())
                {
                    barcode = barcodeProvider.ItemGetByBarcodeStartWith(connection, startOfBarcode, fullBarcode);
                    inventoryItem = ItemGetById(barcode.ItemId);
                    inventoryItem.Barcode = barcode;
                    if (!string.IsNullOrEmpty(barcode.VariantId))
                    {
                        inventoryItem.Variant = VariantGetById(barcode.VariantId, inventoryItem.Id);
                    }
                }
            }
            catch (Exception ex)
            {
                throw new InventoryException(InventoryErrorCode.ItemGetByBarcodeStartWithFailed, ex);
            }

            return inventoryItem;

        }

        /// <summary>
        /// Failures are reported with the same ItemGetByIdFailed code that ItemGetById uses, so
        /// callers cannot tell the two apart by code.
        /// </summary>
        public List<InventoryItem> ItemsGetAll(bool loadDetails)
        {
            var itemProvider = new ItemProvider();
            var inventoryItemList = new List<InventoryItem>();
            try
            {
                using (var connection = new Connection())
                {
                    inventoryItemList = itemProvider.ItemsGetAll(connection, loadDetails);

                    // Issues one unit-of-measure query per item, each on a fresh connection: 200
                    // items mean 200 extra connections on top of the one used for the list, all
                    // opened while that one is still held.
                    foreach (var item in inventoryItemList)
                    {
                        item.ItemUOMs = UOMGetListByItemId(item.Id);
                    }
                }
            }
            catch (Exception ex)
            {
                throw new InventoryException(InventoryErrorCode.ItemGetByIdFailed, ex);
            }

            return inventoryItemList;

        }

        /// <summary>
        /// Criteria filtering is done by ItemProvider from the Query object; this method only adds
        /// units of measure to each result and maps errors to ItemsSearchFailed.
        /// </summary>
        public List<InventoryItem> ItemsGetByCriteria(Query query)
        {
            var itemProvider = new ItemProvider();
            var inventoryItemList = new List<InventoryItem>();
            try
            {
                using (var connection = new Connection())
                {
                    inventoryItemList = itemProvider.ItemsGetByCriteria(connection, query);

                    foreach (var item in inventoryItemList)
                    {
                        item.ItemUOMs = UOMGetListByItemId(item.Id);
                    }
                }
            }
            catch (Exception ex)
            {
                throw new InventoryException(InventoryErrorCode.ItemsSearchFailed, ex);
            }

            return inventoryItemList;

        }

        /// <summary>
        /// Free-text, paged variant of the search; how page and pageSize become offsets is decided
        /// by ItemProvider. Units of measure are attached per returned item, so the extra queries
        /// scale with pageSize, not with the total number of matches.
        /// </summary>
        public List<InventoryItem> ItemsGetByCriteria(string searchString, int page, int pageSize)
        {
            var itemProvider = new ItemProvider();
            var inventoryItemList = new List<InventoryItem>();
            try
            {
                using (var connection = new Connection())
                {
                    inventoryItemList = itemProvider.ItemsGetByCriteria(connection, searchString, page, pageSize);

                    foreach (var item in inventoryItemList)
                    {
                        item.ItemUOMs = UOMGetListByItemId(item.Id);
                    }
                }
            }
            catch (Exception ex)
            {
                throw new InventoryException(InventoryErrorCode.ItemsSearchFailed, ex);
            }

            return inventoryItemList;
        }

        /// <summary>
        /// A null or empty vendorId skips the database entirely and returns an UnknownVendor with
        /// an empty id, so no connection is opened and no InventoryException can arise for that
        /// input.
        /// </summary>
        public Vendor VendorGetById(string vendorId)
        {
            var vendorProvider = new VendorProvider();
            Vendor vendor = new UnknownVendor(string.Empty);

            if (!string.IsNullOrEmpty(vendorId))
            {
                try
                {
                    using (var connection = new Connection())
                    {
                        vendor = vendorProvider.VendorGetById(connection, vendorId);
                    }
                }
                catch (Exception ex)
                {
                    throw new InventoryException(InventoryErrorCode.ItemVendorFailed, ex);
                }
            }

            return vendor;

        }

        /// <summary>
        /// Returns whatever list VendorProvider builds; failures map to VendorsGetAllFailed.
        /// </summary>
        public List<Vendor> VendorsGetAll()
        {
            var vendorProvider = new VendorProvider();
            var vendorList = new List<Vendor>();
            try
            {
                using (var connection = new Connection())
                {
                    vendorList = vendorProvider.VendorsGetAll(connection);
                }
            }
            catch (Exception ex)
            {
                throw new InventoryException(InventoryErrorCode.VendorsGetAllFailed, ex);
            }

            return vendorList;

        }

        /// <summary>
        /// Vendor filtering is done by VendorProvider from the Query object; failures map to
        /// VendorsGetByCriteriaFailed.
        /// </summary>
        public List<Vendor> VendorsGetByCriteria(Query query)
        {
            var vendorProvider = new VendorProvider();
            var vendorList = new List<Vendor>();
            try
            {
                using (var connection = new Connection())
                {
                    vendorList = vendorProvider.VendorsGetByCriteria(connection, query);
                }
            }
            catch (Exception ex)
            {
                throw new InventoryException(InventoryErrorCode.VendorsGetByCriteriaFailed, ex);
            }

            return vendorList;
        }

        /// <summary>
        /// A variant is identified by the pair of variant id and item id, so the same variant id
        /// under another item resolves to a different registration. Used by both barcode lookups
        /// after the item is loaded.
        /// </summary>
        public VariantRegistration VariantGetById(string variantId, string itemId)
        {
            var variantProvider = new VariantProvider();
            var variant = new VariantRegistration(string.Empty);

            try
            {
                using (var connection = new Connection())
                {
                    variant = variantProvider.VariantGetById(connection, variantId, itemId);
                }
            }
            catch (Exception ex)
            {
                throw new InventoryException(InventoryErrorCode.VariantGetByIdFailed, ex);
            }

            return variant;
        }

        /// <summary>
        /// Returns every variant registration the provider finds for the item; failures map to
        /// VariantsGetByItemIdFailed.
        /// </summary>
        public List<VariantRegistration> VariantsGetByItemId(string itemId)
        {
            var variantProvider = new VariantProvider();
            var variants = new List<VariantRegistration>();
            try
            {
                using (var connection = new Connection())
                {
                    variants = variantProvider.VariantsGetByItemId(connection, itemId);
                }
            }
            catch (Exception ex)
            {
                throw new InventoryException(InventoryErrorCode.VariantsGetByItemIdFailed, ex);
            }

            return variants;
        }

        /// <summary>
        /// Counts variants without loading them; failures share the VariantsGetByItemIdFailed code
        /// with VariantsGetByItemId.
        /// </summary>
        public int VariantCountGetByItemId(string itemId)
        {
            int count = 0;
            var variantProvider = new VariantProvider();
            try
            {
                using (var connection = new Connection())
                {
                    count = variantProvider.VariantCountGetByItemId(connection, itemId);
                }
            }
            catch (Exception ex)
            {
                throw new InventoryException(InventoryErrorCode.VariantsGetByItemIdFailed, ex);
            }

            return count;
        }

        /// <summary>
        /// Returns the extended variant dimension values for one item as ExtendedVariant entries
        /// from VariantValueProvider; failures map to VariantGetValuesFailed.
        /// </summary>
        public List<ExtendedVariant> VariantGetValues(string itemId)
        {
            var variantRegistrationList = new List<ExtendedVariant>();
            var variantValueProvider = new VariantValueProvider();

            try
            {
                using (var connection = new Connection())
                {
                    variantRegistrationList = variantValueProvider.VariantGetValues(connection, itemId);

                }
            }
            catch (Exception ex)
            {
                throw new InventoryException(InventoryErrorCode.VariantGetValuesFailed, ex);
            }

            return variantRegistrationList;
        }

        /// <summary>
        /// Fetches a single unit of measure by item and unit code; failures map to
        /// ItemUnitOfMeasureFailed, which differs from the list method's ItemsUnitOfMeasureFailed.
        /// </summary>
        public UnitOfMeasure UOMGetByItemId(string itemId, string code)
        {
            var unitOfMeasureProvider = new UnitOfMeasureProvider();
            UnitOfMeasure unitOfMeasure = new UnknownUnitOfMeasure();

            try
            {
                using (var connection = new Connection())
                {
                    unitOfMeasure = unitOfMeasureProvider.UOMGetByItemId(connection, itemId, code);
                }
            }
            catch (Exception ex)
            {
                throw new InventoryException(InventoryErrorCode.ItemUnitOfMeasureFailed, ex);
            }

            return unitOfMeasure;
        }


        /// <summary>
        /// Every item-loading method calls this after its main query, so each call costs one new
        /// connection; its ItemsUnitOfMeasureFailed exception ends up as the inner exception of the
        /// caller's own InventoryException.
        /// </summary>
        public List<UnitOfMeasure> UOMGetListByItemId(string itemId)
        {
            var unitOfMeasureProvider = new UnitOfMeasureProvider();
            var unitOfMeasures = new List<UnitOfMeasure>();

            try
            {
                using (var connection = new Connection())
                {
                    unitOfMeasures = unitOfMeasureProvider.UOMGetListByItemId(connection, itemId);
                }
            }
            catch (Exception ex)
            {
                throw new InventoryException(InventoryErrorCode.ItemsUnitOfMeasureFailed, ex);
            }

            return unitOfMeasures;
        }

        /// <summary>
        /// Returns the number of item rows as reported by ItemProvider.
        /// </summary>
        public int ItemsGetNumberOf()
        {
            var recCount = 0;
            var itemProvider = new ItemProvider();
            try
            {
                using (var connection = new Connection())
                {
                    // Convert.ToInt64 accepts whatever numeric value the provider returns, and the
                    // cast narrows it to int without overflow checking; a count of 5 becomes 5L
                    // and then 5.
                    recCount = (int)Convert.ToInt64(itemProvider.ItemsGetNumberOf(connection));
                }
            }
            catch (Exception ex)
            {
                throw new InventoryException(InventoryErrorCode.ItemGetNumber, ex);
            }
            return recCount;
        }
    }
}
