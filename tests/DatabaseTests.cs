/*
 * Integration tests of the local SQLite database. Each test starts from an empty file in its own
 * temporary folder. Rows are written with the import repositories that replication uses, then read
 * back through the domain services and query repositories: items and barcodes, documents, masks
 * and their journals, counting areas, menus, terminals and staff logon, data sync rows and logs.
 * The constructor points the shared static database folder at the new folder and Dispose removes
 * it. Tests therefore depend on running one at a time, which the Database collection provides.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using MelriVik.Omni.Domain.DataModel.Base.Log;
using MelriVik.Omni.Domain.DataModel.Base.Retail;
using MelriVik.Omni.Domain.DataModel.Base.Replication;
using MelriVik.Omni.Domain.DataModel.Base.Setup;
using MelriVik.Omni.Domain.DataModel.Base.Setup.SpecialCase;
using MelriVik.Omni.Domain.DataModel.Inventory;
using MelriVik.Omni.Domain.DataModel.Inventory.Barcode;
using MelriVik.Omni.Domain.DataModel.Inventory.DataSyncs;
using MelriVik.Omni.Domain.DataModel.Inventory.Documents;
using MelriVik.Omni.Domain.DataModel.Inventory.Items;
using MelriVik.Omni.Domain.DataModel.Inventory.Items.SpecialCase;
using MelriVik.Omni.Domain.DataModel.Inventory.Masks;
using MelriVik.Omni.Domain.DataModel.Inventory.Menus.ActionItems;
using MelriVik.Omni.Domain.DataModel.Inventory.Replication;
using MelriVik.Omni.Domain.Services.Inventory.DataSyncs;
using MelriVik.Omni.Domain.Services.Inventory.Documents;
using MelriVik.Omni.Domain.Services.Inventory.Items;
using MelriVik.Omni.Domain.Services.Inventory.Masks;
using MelriVik.Omni.Domain.Services.Inventory.Menus;
using MelriVik.Omni.Domain.Services.Inventory.Terminals;
using MelriVik.Omni.Infrastructure.Data.SQLite.DataImport;
using MelriVik.Omni.Infrastructure.Data.SQLite.DB;
using MelriVik.Omni.Infrastructure.Data.SQLite.Inventory;
using MelriVik.Omni.Infrastructure.Data.SQLite.Inventory.Barcode;
using MelriVik.Omni.Infrastructure.Data.SQLite.Inventory.DataImport;
using MelriVik.Omni.Infrastructure.Data.SQLite.Inventory.Documents;
using MelriVik.Omni.Infrastructure.Data.SQLite.Inventory.Masks;
using MelriVik.Omni.Infrastructure.Data.SQLite.Inventory.Price;
using MelriVik.Omni.Infrastructure.Data.SQLite.Inventory.Terminals;
using MelriVik.Omni.Infrastructure.Data.SQLite.Logs;
using MelriVik.Omni.Inventory.Infrastructure.Data.Sqlite.DataSyncing;
using MelriVik.Omni.Inventory.Infrastructure.Data.Sqlite.Items;
using MelriVik.Omni.Inventory.Infrastructure.Data.Sqlite.Menus;
using MelriVik.Omni.Licence;
using Microsoft.Data.Sqlite;
using Xunit;
using BarcodeMaskRepository = MelriVik.Omni.Infrastructure.Data.SQLite.Inventory.Items.BarcodeMaskRepository;

namespace Tests
{
    /// <summary>
    /// The local database on a new SQLite file in a temporary folder: rows written by the import
    /// repositories are read back through the domain services.
    /// </summary>
    [Collection("Database")]
    public class DatabaseTests : IDisposable
    {
        /// <summary>
        /// xUnit creates a new class instance for every test, so each test gets its own folder and
        /// database file.
        /// </summary>
        private readonly string folder;

        public DatabaseTests()
        {
            // A GUID in the name keeps folders of different runs and tests apart.
            folder = Path.Combine(Path.GetTempPath(), "dbtests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            // The folder is static and shared by every repository, so all repositories created in
            // a test open the same database file.
            SqliteHelper.DatabaseFolder = folder;
        }

        public void Dispose()
        {
            // Pooled SQLite connections can keep the database file open; clearing the pools
            // releases it before the folder is deleted.
            SqliteConnection.ClearAllPools();
            // Recursive delete removes the database file and anything else written into the
            // folder.
            Directory.Delete(folder, true);
        }

        [Fact]
        public void NewFileGetsSchemaAndClearingStartsOver()
        {
            // The first save through a repository creates the file and its tables in the empty
            // folder.
            new StoreImportRepository().Save(new List<Store> { new Store("S1") { Description = "Main" } });
            // The test expects the database file under this fixed name directly in the configured
            // folder.
            Assert.True(File.Exists(Path.Combine(folder, "MelriVikInventory.db3")));
            Assert.Single(new TerminalRepository().StoresGetAll());

            // Deleting the database and building the schema again for store S1, then applying the
            // update scripts, yields a fresh database.
            DB.DeleteDB();
            DB.CreateTables("S1", SqlMobileHelper.CreateTables);
            DB.UpdateTables(SqlMobileHelper.UpdateTables);

            // The store saved before the rebuild is gone.
            Assert.Empty(new TerminalRepository().StoresGetAll());
        }

        [Fact]
        public async Task ItemWithBarcodeVariantAndUnits()
        {
            // One item I1 with PCS as its base, purchase and sales unit.
            new ItemImportRepository().Save(new List<ReplItem>
            {
                new ReplItem { Id = "I1", Description = "Shirt", BaseUnitOfMeasure = "PCS", PurchUnitOfMeasure = "PCS", SalseUnitOfMeasure = "PCS" }
            });
            // Two units for I1; BOX uses the fractional factor 12.5 to check that decimals survive
            // storage.
            new UnitOfMeasuresImportRepository().Save(new List<ReplItemUnitOfMeasure>
            {
                new ReplItemUnitOfMeasure { ItemId = "I1", Code = "PCS", QtyPerUnitOfMeasure = 1, Description = "Pieces", ShortDescription = "pcs" },
                new ReplItemUnitOfMeasure { ItemId = "I1", Code = "BOX", QtyPerUnitOfMeasure = 12.5m, Description = "Box", ShortDescription = "box" }
            });
            // Two variants of I1 under the same framework code; the barcode below points at V2.
            new ItemVariantRegistrationsImportRepository().Save(new List<ReplItemVariantRegistration>
            {
                new ReplItemVariantRegistration { ItemId = "I1", VariantId = "V1", FrameworkCode = "COLOR", VariantDimension1 = "RED" },
                new ReplItemVariantRegistration { ItemId = "I1", VariantId = "V2", FrameworkCode = "COLOR", VariantDimension1 = "BLUE" }
            });
            new BarcodeImportRepository().Save(new List<ReplBarcode>
            {
                new ReplBarcode { Id = "5701234567892", ItemId = "I1", VariantId = "V2", UnitOfMeasure = "PCS", Description = "Shirt blue" }
            });
            // The service is given the item repository here. The barcode, mask and price
            // repositories are passed per lookup call instead.
            var service = new ItemService(new ItemRepository());

            // The exact barcode lookup returns the item together with the variant the barcode
            // names.
            var result = await service.ItemGetByBarcodeAsync(new BarcodeRepository(), new BarcodeMaskRepository(), new PriceRepository(), "S1", "5701234567892");

            Assert.Equal("I1", result.Item.Id);
            Assert.Equal("Shirt", result.Item.Description);
            Assert.Equal("V2", result.Item.Variant.Id);
            // HasVariants is expected to be true because two variant registrations exist for I1.
            Assert.True(result.Item.HasVariants);
            // 12.5 comes back unchanged, so the quantity per unit is stored without rounding.
            Assert.Equal(12.5m, result.Item.ItemUOMs.Single(u => u.Id == "BOX").QtyPerUom);
            // Both registrations V1 and V2 are listed, not just the one the barcode uses.
            Assert.Equal(2, (await service.VariantGetListByItemIdAsync("I1")).Count);
            // A partial text "shir" is expected to find the item described as "Shirt".
            var found = await service.ItemSearchAsync(new BarcodeRepository(), new BarcodeMaskRepository(), new PriceRepository(), "S1", "shir", false, 0, 20);
            Assert.Equal("I1", found.Single().Id);

            // A barcode with no stored row and no matching mask still gives a result.
            var unknown = await service.ItemGetByBarcodeAsync(new BarcodeRepository(), new BarcodeMaskRepository(), new PriceRepository(), "S1", "999");
            // The result holds an UnknownInventoryItem rather than a null item.
            Assert.IsType<UnknownInventoryItem>(unknown.Item);
        }

        [Fact]
        public async Task MaskedAndGs1BarcodesFindTheItem()
        {
            // Item I2 has two barcodes: "2312345" is the mask prefix followed by an item segment,
            // and the other is reached through GS1.
            new ItemImportRepository().Save(new List<ReplItem> { new ReplItem { Id = "I2", Description = "Cheese", BaseUnitOfMeasure = "KG" } });
            new BarcodeImportRepository().Save(new List<ReplBarcode>
            {
                new ReplBarcode { Id = "2312345", ItemId = "I2" },
                new ReplBarcode { Id = "5701234567892", ItemId = "I2" }
            });
            // Mask 1 applies to barcodes starting with "23"; after the prefix come three segments
            // of 5, 5 and 1 digits.
            new BarcodeMaskImportRepository().Save(new List<ReplBarcodeMask> { new ReplBarcodeMask { Id = 1, Prefix = "23", Description = "Price label", NumberSeries = "" } });
            // The second segment carries 2 decimals. Segment numbers set their order within the
            // barcode.
            new BarcodeMaskSegmentImportRepository().Save(new List<ReplBarcodeMaskSegment>
            {
                new ReplBarcodeMaskSegment { Id = 1, MaskId = 1, Number = 1, Length = 5, Char = "I" },
                new ReplBarcodeMaskSegment { Id = 2, MaskId = 1, Number = 2, Length = 5, Decimals = 2, Char = "P" },
                new ReplBarcodeMaskSegment { Id = 3, MaskId = 1, Number = 3, Length = 1, Char = "C" }
            });
            // One GS1 section: identifier "01" of 2 characters followed by a 14-digit section that
            // maps to the item number.
            new Gs1BarcodeSetupImportRepository().Save(new List<ReplGS1BarcodeSetup>
            {
                new ReplGS1BarcodeSetup { Id = 1, Identifier = "01", IdentifierSize = 2, SectionSize = 14, SectionMapping = (int)Gs1BarcodeSetup.SectionMappings.ItemNumber }
            });
            var service = new ItemService(new ItemRepository());

            // "2312345012347" splits into prefix 23, then 12345, 01234 and 7. The item is found
            // through the stored barcode "23" + "12345".
            var masked = (BarcodeMaskLookupResult)await service.ItemGetByBarcodeAsync(new BarcodeRepository(), new BarcodeMaskRepository(), new PriceRepository(), "S1", "2312345012347");
            Assert.Equal("I2", masked.Item.Id);
            // The second segment 01234 read with 2 decimals gives 12.34.
            Assert.Equal(12.34m, masked.Price);

            // Identifier "01" followed by the 14 digits "05701234567892" is parsed as GS1.
            var gs1 = (Gs1BarcodeResult)await service.ItemGetByBarcodeAsync(new BarcodeRepository(), new BarcodeMaskRepository(), new PriceRepository(), "S1", "0105701234567892");
            // The item barcode found is the 13-digit form without the section's leading zero.
            Assert.Equal("5701234567892", gs1.Barcode);
            Assert.Equal("I2", gs1.Item.Id);

            // Scanners send a group separator before the first section.
            var separated = (Gs1BarcodeResult)await service.ItemGetByBarcodeAsync(new BarcodeRepository(), new BarcodeMaskRepository(), new PriceRepository(), "S1", "\u001D0105701234567892");
            // After the separator is skipped, the trade item number keeps all 14 digits of the
            // section.
            Assert.Equal("05701234567892", separated.GlobalTradeItemNumber);
            Assert.Equal("I2", separated.Item.Id);
        }

        [Fact]
        public async Task DocumentWithLinesIsSavedReadAndDeleted()
        {
            // Documents refer to the item by id, so the item row must exist before the document is
            // saved.
            new ItemImportRepository().Save(new List<ReplItem> { new ReplItem { Id = "I1", Description = "Shirt", BaseUnitOfMeasure = "PCS" } });
            var item = new ItemRepository().ItemGetById("I1");
            // D1 carries everything the save needs: terminal, inventory location, document type,
            // and a line with item, unit and vendor.
            var document = new Document("D1")
            {
                Terminal = new Terminal("T1"),
                InventoryLocation = new InventoryLocation(new Store("S1"), new Store("S1"), InventoryLocationType.TransInventValue),
                DocumentType = "PO"
            };
            document.DocumentLines.Add(new DocumentLine("10000") { Item = item, Qty = 5, EnteredQty = 3, UnitOfMeasure = new UnitOfMeasure("PCS", 1m), Vendor = new Vendor("V1") });
            var service = new DocumentService();
            var repository = new DocumentRepository();

            // Saving and then reading through the same repository round-trips the header and its
            // line.
            await service.DocumentSaveAsync(repository, document);
            var saved = await service.DocumentGetAsync(repository, "D1");

            Assert.Equal("T1", saved.Terminal.Id);
            // EnteredQty 3 is stored separately from Qty 5 and read back as entered.
            Assert.Equal(3m, saved.DocumentLines.Single().EnteredQty);
            Assert.Equal("I1", saved.DocumentLines.Single().Item.Id);
            Assert.Equal(1, await service.DocumentGetNumberOfAsync(repository));

            // D2 has no document type, and its line has no quantities or vendor.
            var broken = new Document("D2") { Terminal = document.Terminal, InventoryLocation = document.InventoryLocation };
            broken.DocumentLines.Add(new DocumentLine("10000") { Item = item, UnitOfMeasure = new UnitOfMeasure("PCS", 1m) });
            // The save fails with RepositoryErrorSaveDocument.
            var failed = await Assert.ThrowsAsync<InventoryException>(() => service.DocumentSaveAsync(repository, broken));
            Assert.Equal(InventoryErrorCode.RepositoryErrorSaveDocument, failed.ErrorCode);
            // The failed save leaves no D2 in the database.
            Assert.Null(await service.DocumentGetAsync(repository, "D2"));

            // A send the server refuses keeps the document on the device.
            Assert.False(await service.DocumentSendAndRemoveLocallyAsync(repository, document, "S1", "T1", "ST1", "", DispatchProxy.Create<IDocumentServerRepository, RefusingServer>()));
            // D1 is still the only saved document after the refused send.
            Assert.Equal(1, await service.DocumentGetNumberOfAsync(repository));

            // After deleting, D1 can no longer be read and the saved list is empty.
            await service.DocumentDeleteAsync(repository, document);
            Assert.Null(await service.DocumentGetAsync(repository, "D1"));
            Assert.Empty(await service.DocumentGetSavedListAsync(repository));
        }

        /// <summary>A back office that answers false to every call.</summary>
        public class RefusingServer : DispatchProxy
        {
            /// <summary>
            /// DispatchProxy routes every call on the generated IDocumentServerRepository through
            /// Invoke. The method and arguments are ignored and a boxed false is returned each
            /// time.
            /// </summary>
            protected override object Invoke(MethodInfo targetMethod, object[] args) => false;
        }

        [Fact]
        public async Task JournalLinesOfAMask()
        {
            // Masks 7 and 8 belong to S1 and mask 9 to S2. Only mask 7 allows adding lines to its
            // worksheet.
            new InventoryMasksImportRepository().Save(new List<ReplInvMask>
            {
                new ReplInvMask { SeqNumber = "7", Description = "Count shelf", StoreId = "S1", EntryType = "5", Unit = "0", TypeOfEntering = "0", QuantityMethod = "0", AllowAddingLines = true },
                new ReplInvMask { SeqNumber = "8", Description = "Fixed list", StoreId = "S1", EntryType = "5", Unit = "0", TypeOfEntering = "0", QuantityMethod = "0" },
                new ReplInvMask { SeqNumber = "9", Description = "Other store", StoreId = "S2", EntryType = "5", Unit = "0", TypeOfEntering = "0", QuantityMethod = "0" }
            });
            new ItemImportRepository().Save(new List<ReplItem> { new ReplItem { Id = "I1", Description = "Shirt", BaseUnitOfMeasure = "PCS" } });
            new UnitOfMeasuresImportRepository().Save(new List<ReplItemUnitOfMeasure>
            {
                new ReplItemUnitOfMeasure { ItemId = "I1", Code = "PCS", QtyPerUnitOfMeasure = 1, Description = "Pieces", ShortDescription = "pcs" }
            });
            var maskRepository = new MaskRepository();
            var service = new MaskService(maskRepository, new JournalRepository(), new JournalLineRepository());

            // Listing by store S1 excludes mask 9 of store S2.
            var masks = await service.MaskGetListByStoreIdAsync("S1", null, MaskType.Counting);
            // Ids are sorted because the test does not rely on the order the service returns.
            Assert.Equal(new[] { "7", "8" }, masks.Select(m => m.Id).OrderBy(id => id));

            // The mask is read from the database so that its journal is loaded with it.
            var mask = maskRepository.MaskGetById("7");
            // Two additions of the same item, 4 and 2, to mask 7's worksheet.
            await service.WorkSheetAddItemAsync(mask, new ItemRepository().ItemGetById("I1"), 4, "");
            await service.WorkSheetAddItemAsync(mask, new ItemRepository().ItemGetById("I1"), 2, "");

            // The mask is read again so the lines come from the database rather than from the
            // object in memory.
            var lines = maskRepository.MaskGetById("7").Journal.JournalLines;
            Assert.Equal("I1", lines.First().Item.Id);
            // The quantities add up to 4 + 2 = 6, whether stored as one line or two.
            Assert.Equal(6m, lines.Sum(l => l.Qty));

            // Deleting the worksheet removes every journal line of the mask.
            await service.WorksheetDeleteAsync(mask);
            Assert.Empty(maskRepository.MaskGetById("7").Journal.JournalLines);

            // Mask 8 does not allow adding lines, so the addition throws
            // CannotAddLinesInWorksheet.
            var refused = await Assert.ThrowsAsync<InventoryException>(() => service.WorkSheetAddItemAsync(maskRepository.MaskGetById("8"), new ItemRepository().ItemGetById("I1"), 1, ""));
            Assert.Equal(InventoryErrorCode.CannotAddLinesInWorksheet, refused.ErrorCode);
            // The refused addition leaves mask 8's journal empty.
            Assert.Empty(maskRepository.MaskGetById("8").Journal.JournalLines);
        }

        [Fact]
        public async Task CountingAreasOfAMask()
        {
            // Two masks that both have a counting area A1 of the same name.
            new InventoryMasksImportRepository().Save(new List<ReplInvMask>
            {
                new ReplInvMask { SeqNumber = "7", Description = "Count shelf", StoreId = "S1", EntryType = "5", Unit = "0", TypeOfEntering = "0", QuantityMethod = "0", AllowAddingLines = true },
                new ReplInvMask { SeqNumber = "8", Description = "Count back", StoreId = "S1", EntryType = "5", Unit = "0", TypeOfEntering = "0", QuantityMethod = "0", AllowAddingLines = true }
            });
            new CountingAreaImportRepository().Save(new List<ReplInvCountingArea>
            {
                new ReplInvCountingArea { MaskId = "7", Area = "A1", Name = "Shelf" },
                new ReplInvCountingArea { MaskId = "8", Area = "A1", Name = "Shelf" }
            });
            new ItemImportRepository().Save(new List<ReplItem> { new ReplItem { Id = "I1", Description = "Shirt", BaseUnitOfMeasure = "PCS" } });
            new UnitOfMeasuresImportRepository().Save(new List<ReplItemUnitOfMeasure> { new ReplItemUnitOfMeasure { ItemId = "I1", Code = "PCS", QtyPerUnitOfMeasure = 1 } });
            var maskRepository = new MaskRepository();
            var service = new MaskService(maskRepository, new JournalRepository(), new JournalLineRepository());
            // 4 are counted in A1 of mask 7 and 2 in A1 of mask 8.
            await service.WorkSheetAddItemAsync(maskRepository.MaskGetById("7"), new ItemRepository().ItemGetById("I1"), 4, "A1");
            await service.WorkSheetAddItemAsync(maskRepository.MaskGetById("8"), new ItemRepository().ItemGetById("I1"), 2, "A1");
            var areas = new CountingAreaService(new CountingAreaRepository());

            // Areas are listed per mask, so mask 7 has exactly one area A1.
            var area = areas.CountingAreaGetListByMaskId("7").Single();
            // Counts are strings. Only mask 7's line is included: 1 item with quantity 4, not 6.
            Assert.Equal("1", area.ItemCount);
            Assert.Equal("4", area.ItemQty);
            // Searching mask 7 for area code A1 returns that area with its name.
            Assert.Equal("Shelf", areas.CountingAreaSearch("7", "A1").Single().AreaName);
        }

        [Fact]
        public async Task MenusIntoAMenuTree()
        {
            // Two menu headers; the staff member below opens MAIN as their main menu.
            new MenuHeadersImportRepository().Save(new List<ReplInvMenu>
            {
                new ReplInvMenu { Code = "MAIN", Text = "Main menu" },
                new ReplInvMenu { Code = "SUB", Text = "Counting" }
            });
            // In this data, MAIN's first line refers to menu SUB. Its second line and SUB's only
            // line are actions identified by their Code and MaskType.
            new MenuLinesImportRepository().Save(new List<ReplInvMenuLine>
            {
                new ReplInvMenuLine { MenuId = "MAIN", LineId = "1", LineType = "0", Code = "SUB", Text = "Counting", Status = "0" },
                new ReplInvMenuLine { MenuId = "MAIN", LineId = "2", LineType = "1", Code = "ITEMCARD", Text = "Item lookup", Status = "0" },
                new ReplInvMenuLine { MenuId = "SUB", LineId = "1", LineType = "1", Code = "WORKLIST", MaskType = "5", Text = "Worklist", Status = "0" }
            }, false);

            // The tree is built from the staff member's main menu id.
            var tree = await new MenuService(new MenuRepository()).MenuTreeGetAsync(new Staff("ST1") { InventoryMainMenuId = "MAIN" });

            // The root takes its caption from the MAIN header text.
            Assert.Equal("Main menu", tree.Root.Caption);
            Assert.Equal(2, tree.Root.Children.Count);
            Assert.Equal("Counting", tree.Root.Children[0].Caption);
            // The line referring to SUB becomes a node whose child is SUB's WORKLIST line, built
            // as a MaskList action.
            Assert.IsType<MaskList>(tree.Root.Children[0].Children.Single().ActionItem);
            // The ITEMCARD line becomes an ItemLookup action node.
            Assert.IsType<ItemLookup>(tree.Root.Children[1].ActionItem);

            // A menu id with no header gives a tree whose root has no children, not a null tree.
            var empty = await new MenuService(new MenuRepository()).MenuTreeGetAsync(new Staff("ST2") { InventoryMainMenuId = "NONE" });
            Assert.Empty(empty.Root.Children);
        }

        [Fact]
        public async Task TerminalStoreAndStaffLogon()
        {
            new StoreImportRepository().Save(new List<Store> { new Store("S1") { Description = "Main store" } });
            var terminal = new Terminal("T1") { Description = "Handheld", StoreInventory = true };
            // The feature flag is stored as the string "15".
            terminal.Features.AddFlag(FeatureFlagName.AutoLogOffAfterMin, "15");
            new TerminalImportRepository().Save(new List<Terminal> { terminal });
            // Passwords are stored as SHA-512 hashes. ST2 is not active for inventory.
            new StaffImportRepository().Save(new List<ReplStaff>
            {
                new ReplStaff { Id = "ST1", StoreID = "S1", Password = Encryption.GetSha512Hash("secret"), FirstName = "Ann", InventoryActive = true, InventoryMainMenu = "MAIN" },
                new ReplStaff { Id = "ST2", StoreID = "S1", Password = Encryption.GetSha512Hash("secret"), FirstName = "Bob", InventoryActive = false }
            });
            var service = new TerminalService(new TerminalRepository());

            var savedTerminal = await service.TerminalGetByIdAsync("T1");
            // The stored "15" is returned as an int; the default 10 applies only when the flag is
            // missing.
            Assert.Equal(15, savedTerminal.Features.GetFlagInt(FeatureFlagName.AutoLogOffAfterMin, 10));
            Assert.True(savedTerminal.StoreInventory);
            Assert.Equal("Main store", (await service.StoreGetListAsync()).Single().Description);

            // Logging on with the plain password succeeds against the stored hash. The returned
            // staff carries its store and main menu id.
            var logon = await service.StaffLogOnAsync(new LogonRequest { StaffId = "ST1", Password = "secret" });
            Assert.True(logon.LogonResult);
            Assert.Equal("S1", logon.Staff.Store.Id);
            Assert.Equal("MAIN", logon.Staff.InventoryMainMenuId);

            // A wrong password fails.
            Assert.False((await service.StaffLogOnAsync(new LogonRequest { StaffId = "ST1", Password = "wrong" })).LogonResult);
            // The correct password fails too when the staff member is inactive for inventory.
            Assert.False((await service.StaffLogOnAsync(new LogonRequest { StaffId = "ST2", Password = "secret" })).LogonResult);
            // An unknown id gives a failed logon with an UnknownStaff object instead of null.
            var unknown = await service.StaffLogOnAsync(new LogonRequest { StaffId = "NOBODY", Password = "secret" });
            Assert.False(unknown.LogonResult);
            Assert.IsType<UnknownStaff>(unknown.Staff);
        }

        [Fact]
        public async Task DataSyncRows()
        {
            var repository = new DataSyncRepository();
            // Sync rows are keyed by their code.
            repository.DataSyncSave(new DataSync(DataSyncCode.Items) { Count = 10, TotalCount = 40, LastRecordKey = "K10", LastRowUpdated = true });
            repository.DataSyncSave(new DataSync(DataSyncCode.Barcode) { Count = 5, TotalCount = 5, InitialReplicationDone = true });
            // A second Items row replaces the first rather than adding a row.
            repository.DataSyncSave(new DataSync(DataSyncCode.Items) { Count = 20, TotalCount = 40, LastRecordKey = "K20", LastRowUpdated = true });
            var service = new DataSyncService(repository);

            // The later values 20 and K20 are returned.
            var item = await service.DataSyncGetByIdAsync(DataSyncCode.Items);
            Assert.Equal(20, item.Count);
            Assert.Equal("K20", item.LastRecordKey);
            // Two rows remain: Items and Barcode.
            Assert.Equal(2, (await service.DataSyncGetAllAsync()).Count);
            // The last row is the Items row, the one saved with LastRowUpdated set; the Barcode
            // row has it unset.
            Assert.Equal(DataSyncCode.Items.ToString(), (await service.DataSyncGetLastAsync()).Id);
            // A code never saved returns null.
            Assert.Null(await service.DataSyncGetByIdAsync(DataSyncCode.Vendor));

            // With the flag cleared on every row, no row counts as last and the lookup returns
            // null.
            repository.ClearLastUpdatedFlag();
            Assert.Null(await service.DataSyncGetLastAsync());
        }

        [Fact]
        public void LogEntries()
        {
            var repository = new LogRepository();
            // Only this entry is Error and FileEvent; the Debug entry and the Mobile entry differ
            // in level or type.
            repository.Save(new Log { LogLevel = LogLevel.Error, LogType = LogType.FileEvent, Message = "failed", Stacktrace = "at X" });
            repository.Save(new Log { LogLevel = LogLevel.Debug, LogType = LogType.FileEvent, Message = "trace" });
            // The 30-day-old timestamp makes this entry the one DeleteOldLogs removes.
            repository.Save(new Log { LogLevel = LogLevel.Error, LogType = LogType.Mobile, Message = "old", TimeStamp = DateTime.Now.AddDays(-30) });

            Assert.Equal("failed", repository.Get(LogLevel.Error, LogType.FileEvent).Single().Message);
            repository.DeleteOldLogs();
            // The two recent entries remain.
            Assert.Equal(2, repository.GetAll().Count);
            repository.DeleteAll();
            Assert.Empty(repository.GetAll());
        }
    }
}
