/*
 * Replicates the back-office server's sample data into an empty SQLite folder, then reads it back
 * through the app's domain services and compares it with counts taken directly from the sample
 * JSON file. Each test gets its own temporary database folder, and the constructor points the
 * process-wide service URL at the class's server. Dispose clears SQLite's connection pools before
 * deleting the folder. The tests cover a full run and its incremental rerun, runs limited to some
 * groups, resuming an unfinished first load, later batches with deletions and blocks, and how
 * failures are raised.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text.Json;
using System.Threading.Tasks;
using MelriVik.Omni.Domain.DataModel.Base;
using MelriVik.Omni.Domain.DataModel.Base.Log;
using MelriVik.Omni.Domain.DataModel.Base.Replication;
using MelriVik.Omni.Domain.DataModel.Base.Setup;
using MelriVik.Omni.Domain.DataModel.Inventory;
using MelriVik.Omni.Domain.DataModel.Inventory.Barcode;
using MelriVik.Omni.Domain.DataModel.Inventory.DataSyncs;
using MelriVik.Omni.Domain.DataModel.Inventory.Menus.ActionItems;
using MelriVik.Omni.Domain.DataModel.Inventory.Replication;
using MelriVik.Omni.Domain.Services.Inventory.Customers;
using MelriVik.Omni.Domain.Services.Inventory.DataSyncs;
using MelriVik.Omni.Domain.Services.Inventory.Items;
using MelriVik.Omni.Domain.Services.Inventory.Locations;
using MelriVik.Omni.Domain.Services.Inventory.Masks;
using MelriVik.Omni.Domain.Services.Inventory.Menus;
using MelriVik.Omni.Domain.Services.Inventory.Orders;
using MelriVik.Omni.Domain.Services.Inventory.Terminals;
using MelriVik.Omni.Infrastructure.Data.Replication.Inventory;
using MelriVik.Omni.Infrastructure.Data.SQLite.DB;
using MelriVik.Omni.Infrastructure.Data.SQLite.Inventory.Barcode;
using MelriVik.Omni.Infrastructure.Data.SQLite.Inventory.Customers;
using MelriVik.Omni.Infrastructure.Data.SQLite.Inventory.DataImport;
using MelriVik.Omni.Infrastructure.Data.SQLite.Inventory.Locations;
using MelriVik.Omni.Infrastructure.Data.SQLite.Inventory.Masks;
using MelriVik.Omni.Infrastructure.Data.SQLite.Inventory.Orders;
using MelriVik.Omni.Infrastructure.Data.SQLite.Inventory.Price;
using MelriVik.Omni.Infrastructure.Data.SQLite.Inventory.Terminals;
using MelriVik.Omni.Infrastructure.Data.SQLite.Logs;
using MelriVik.Omni.Inventory.Infrastructure.Data.Sqlite.DataSyncing;
using MelriVik.Omni.Inventory.Infrastructure.Data.Sqlite.Items;
using MelriVik.Omni.Inventory.Infrastructure.Data.Sqlite.Menus;
using Microsoft.Data.Sqlite;
using Xunit;
using BarcodeMaskRepository = MelriVik.Omni.Infrastructure.Data.SQLite.Inventory.Items.BarcodeMaskRepository;
using ReplicationType = MelriVik.Omni.Infrastructure.Data.Replication.Inventory.Main.ReplicationType;
using ServiceUtils = MelriVik.Omni.Infrastructure.Data.Omniservice.Utils.Utils;

namespace Tests
{
    // Both the service URL and the database folder are process-wide, so these run alone.
    [CollectionDefinition("Replication", DisableParallelization = true)]
    public class ReplicationCollection
    {
    }

    /// <summary>
    /// Main.ReplicateAll from stubs/OmniServer's sample data into a new database file, read back
    /// through the domain services, in batches of two rows.
    /// </summary>
    [Collection("Replication")]
    public class ReplicationTests : IClassFixture<ClientTests.Server>, IDisposable
    {
        private const string Store = "S0001";
        private const string TerminalId = "T0001";
        private readonly ClientTests.Server server;
        private readonly string folder;
        /// <summary>
        /// The parsed root of the sample file; xUnit builds a new instance for each test, so each
        /// test parses it again.
        /// </summary>
        private readonly JsonElement sample;

        public ReplicationTests(ClientTests.Server server)
        {
            this.server = server;
            sample = JsonDocument.Parse(File.ReadAllText(SampleFile())).RootElement;
            folder = Directory.CreateTempSubdirectory("repltests").FullName;
            // Process-wide, like the service set next; the Replication collection keeps other
            // tests from changing these values while a test runs.
            SqliteHelper.DatabaseFolder = folder;
            ServiceUtils.InitWebService("device", ServiceUtils.AppType.Inventory, server.Url, server.Sample.ServiceKey, 10, "en");
        }

        public void Dispose()
        {
            // Pooled connections keep the database files open, and while they are open the folder
            // delete can fail.
            SqliteConnection.ClearAllPools();
            Directory.Delete(folder, true);
        }

        [Fact]
        public async Task FullReplicationFillsTheDatabaseAndTheNextRunAsksFromTheLastKey()
        {
            new Main("device").ReplicateAll("", Store, TerminalId, "device", 2, ReplicationType.Full);

            var items = new ItemService(new ItemRepository());
            Assert.Equal(Rows("Items").Count, await items.ItemsGetNumberOfAsync());
            // A barcode that has a variant, so the lookup checks the variant as well as the item.
            JsonElement barcode = Rows("Barcodes").First(b => Text(b, "VariantId") != "");
            BarcodeLookupResult found = await items.ItemGetByBarcodeAsync(new BarcodeRepository(), new BarcodeMaskRepository(), new PriceRepository(), Store, Text(barcode, "Id"));
            Assert.Equal(Text(barcode, "ItemId"), found.Item.Id);
            Assert.Equal(Text(barcode, "VariantId"), found.Item.Variant.Id);
            // The variant count comes from the sample rows with the same item id.
            Assert.Equal(Rows("Variants").Count(v => Text(v, "ItemId") == found.Item.Id), (await items.VariantGetListByItemIdAsync(found.Item.Id)).Count);
            JsonElement tracked = Rows("Items").First(i => Text(i, "ItemTrackingCode") != "");
            Assert.Equal(Text(tracked, "ItemTrackingCode"), (await items.ItemGetByIdAsync(Text(tracked, "Id"))).ItemTrackingCode.Code);
            Assert.Equal(Rows("Vendors").Count, (await items.VendorSearchAsync("")).Count);
            Assert.Equal(Rows("Customers").Count, (await new CustomerService(new CustomerRepository()).CustomerGetListAsync("")).Count);
            // The location service returns this store's locations plus those with no store.
            Assert.Equal(Rows("Locations").Count(l => Text(l, "StoreId") == Store || Text(l, "StoreId") == ""), (await new LocationService(new LocationRepository()).LocationSearchAsync("")).Count);
            JsonElement orderQty = Rows("OrderQuantities")[0];
            Assert.Equal(orderQty.GetProperty("Quantity").GetDecimal(), new OrderService(new OrderQuantityRepository()).GetItemOrderQuantity(Text(orderQty, "ItemNo"), Text(orderQty, "VariantNo")).Quantity);
            JsonElement mask = Rows("Masks").First(m => m.GetProperty("CountAreas").GetArrayLength() > 0);
            Assert.Equal(mask.GetProperty("CountAreas").GetArrayLength(), (await new CountingAreaService(new CountingAreaRepository()).CountingAreaGetListByMaskIdAsync(Text(mask, "SeqNumber"))).Count);

            var terminals = new TerminalService(new TerminalRepository());
            Assert.Equal(TerminalId, (await terminals.TerminalGetByIdAsync(TerminalId)).Id);
            Assert.Equal(Rows("Stores").Count, (await terminals.StoreGetListAsync()).Count);
            // Staff 1001 with password 1234 comes from the replicated staff rows, so the logon
            // proves they arrived.
            Assert.True((await terminals.StaffLogOnAsync(new LogonRequest { StaffId = "1001", Password = "1234" })).LogonResult);
            int menuLines = MainMenuLines();
            Assert.Equal(menuLines, await MenuLineCount());

            // Each group's progress row says how far it got, as the app's status line shows it.
            var sync = new DataSyncService(new DataSyncRepository());
            foreach (DataSyncCode code in new[] { DataSyncCode.Items, DataSyncCode.Barcode, DataSyncCode.UnitOfMeasures, DataSyncCode.ItemVariants, DataSyncCode.PriceRetail, DataSyncCode.Gs1BarcodeMask, DataSyncCode.Staff, DataSyncCode.Menus, DataSyncCode.Customer, DataSyncCode.Vendor })
            {
                DataSync row = await sync.DataSyncGetByIdAsync(code);
                // With batches of two rows, a Count over 2 shows that more than one batch was
                // fetched and added up.
                Assert.True(row.Count > 2, code.ToString());
                // Count equal to TotalCount means the group ran to its end.
                Assert.Equal(row.TotalCount, row.Count);
                Assert.True(row.InitialReplicationDone);
            }
            DataSync last = await sync.DataSyncGetLastAsync();
            // Vendors are the last group whose progress the run records, and its totals match the
            // sample.
            Assert.Equal(DataSyncCode.Vendor.ToString(), last.Id);
            Assert.Equal(Rows("Vendors").Count, last.TotalCount);
            Assert.Equal(last.TotalCount, last.Count);

            // The second run needs no reset: the progress rows make it ask only for rows after
            // each group's last key.
            new Main("device").ReplicateAll("", Store, TerminalId, "device", 2, ReplicationType.Full);

            DataSync again = await sync.DataSyncGetByIdAsync(DataSyncCode.Items);
            // Once the first load is done, the Items group switches to incremental; it gets fewer
            // rows than the full item count, yet the stored count is unchanged and no menu line is
            // doubled.
            Assert.Equal(DataUpdateType.Incremental, again.DataUpdateType);
            Assert.True(again.Count < Rows("Items").Count);
            Assert.Equal(Rows("Items").Count, await items.ItemsGetNumberOfAsync());
            Assert.Equal(menuLines, await MenuLineCount());
        }

        [Fact]
        public async Task VendorCustomerAndNoMasterDataRunOnlyTheirGroups()
        {
            var items = new ItemService(new ItemRepository());
            var terminals = new TerminalService(new TerminalRepository());

            // VendorCustomer fills only vendors and customers; stores stay empty and the main menu
            // has no lines.
            new Main("device").ReplicateAll("", Store, TerminalId, "device", 2, ReplicationType.VendorCustomer);

            Assert.Equal(Rows("Vendors").Count, (await items.VendorSearchAsync("")).Count);
            Assert.Equal(Rows("Customers").Count, (await new CustomerService(new CustomerRepository()).CustomerGetListAsync("")).Count);
            Assert.Empty(await terminals.StoreGetListAsync());
            Assert.Equal(0, await MenuLineCount());

            // NoMasterData brings stores, staff and menus but no items, and it writes no barcode
            // progress row.
            new Main("device").ReplicateAll("", Store, TerminalId, "device", 2, ReplicationType.NoMasterData);

            Assert.Equal(Rows("Stores").Count, (await terminals.StoreGetListAsync()).Count);
            Assert.True((await terminals.StaffLogOnAsync(new LogonRequest { StaffId = "1001", Password = "1234" })).LogonResult);
            Assert.Equal(MainMenuLines(), await MenuLineCount());
            Assert.Equal(0, await items.ItemsGetNumberOfAsync());
            Assert.Null(await new DataSyncService(new DataSyncRepository()).DataSyncGetByIdAsync(DataSyncCode.Barcode));
        }

        [Fact]
        public async Task UnfinishedFirstLoadGoesOnFromItsKeyAndKeepsWhatItStored()
        {
            // Simulates a first load that stopped after four items, with "4" as the last key
            // received.
            new ItemImportRepository().Save(server.Sample.Items.Take(4).ToList());
            new DataSyncRepository().DataSyncSave(new DataSync(DataSyncCode.Items) { Count = 4, TotalCount = Rows("Items").Count, LastRecordKey = "4" });

            // The resumed load must pick up after key "4" and not start again from the beginning.
            new Main("device").ReplicateMasterData("", "", TerminalId, 5);

            DataSync row = await new DataSyncService(new DataSyncRepository()).DataSyncGetByIdAsync(DataSyncCode.Items);
            // The resumed group is still Full, because its first load had not been completed
            // before.
            Assert.Equal(DataUpdateType.Full, row.DataUpdateType);
            Assert.True(row.InitialReplicationDone);
            // Count covers only what this run fetched: the non-deleted items after the first four.
            Assert.Equal(server.Sample.Items.Skip(4).Count(i => !i.IsDeleted), row.Count);
            // The four items stored earlier are kept, so the total matches the whole sample.
            Assert.Equal(Rows("Items").Count, await new ItemService(new ItemRepository()).ItemsGetNumberOfAsync());
        }

        [Fact]
        public async Task ALaterBatchRemovesDeletedOrderQuantitiesVariantsAndNewlyBlockedItems()
        {
            // Loads all master data for the store before the later batch is applied on top of it.
            new Main("device").ReplicateMasterData("", Store, TerminalId, 5);
            JsonElement orderQty = Rows("OrderQuantities")[0];
            JsonElement variant = Rows("Variants")[0];
            ReplItem item = server.Sample.Items[0];

            // The next run's batch, which the stand-in's data does not carry: a deleted order quantity, a deleted variant and a now blocked item.
            new OrderQuantityImportRepository().Save(new List<ReplInvOrderQty> { new ReplInvOrderQty { ItemNo = Text(orderQty, "ItemNo"), VariantNo = Text(orderQty, "VariantNo"), IsDeleted = true } });
            new ItemVariantRegistrationsImportRepository().Save(new List<ReplItemVariantRegistration> { new ReplItemVariantRegistration { ItemId = Text(variant, "ItemId"), VariantId = Text(variant, "VariantId"), IsDeleted = true } });
            // Blocked = 1 in a later batch must remove an item that is already stored.
            new ItemImportRepository().Save(new List<ReplItem> { new ReplItem { Id = item.Id, Description = item.Description, Blocked = 1 } });

            Assert.Null(new OrderService(new OrderQuantityRepository()).GetItemOrderQuantity(Text(orderQty, "ItemNo"), Text(orderQty, "VariantNo")));
            var items = new ItemService(new ItemRepository());
            Assert.Equal(Rows("Variants").Count(v => Text(v, "ItemId") == Text(variant, "ItemId")) - 1, (await items.VariantGetListByItemIdAsync(Text(variant, "ItemId"))).Count);
            // A missing item comes back as an object with an empty Id rather than null.
            Assert.Equal("", (await items.ItemGetByIdAsync(item.Id)).Id);
            Assert.Equal(Rows("Items").Count - 1, await items.ItemsGetNumberOfAsync());
        }

        [Fact]
        public async Task ItemsAreStoredWithTheDescriptionTheyCameWith()
        {
            // One item has no description and the other has an apostrophe; both must be stored and
            // found.
            new ItemImportRepository().Save(new List<ReplItem> { new ReplItem { Id = "90001" }, new ReplItem { Id = "90002", Description = "Kid's T-shirt" } });

            var items = new ItemService(new ItemRepository());
            Assert.Equal("90001", (await items.ItemGetByIdAsync("90001")).Id);
            Assert.Equal("Kid's T-shirt", (await items.ItemGetByIdAsync("90002")).Description);
        }

        [Fact]
        public async Task FailuresStopTheRunAndAreRaised()
        {
            // An unknown terminal stops the run with ReplTerminalFailed and writes an error log
            // entry that names the terminal.
            InventoryException unknown = Assert.Throws<InventoryException>(() => new Main("device").ReplicateAll("", Store, "NO-SUCH-TERMINAL", "device", 2, ReplicationType.Full));
            Assert.Equal(InventoryErrorCode.ReplTerminalFailed, unknown.ErrorCode);
            Assert.Contains(new LogRepository().GetAll(), l => l.LogLevel == LogLevel.Error && l.Message.Contains("NO-SUCH-TERMINAL"));

            // Service errors pass through unwrapped after the retries, so the app can say why.
            ServiceUtils.InitWebService("device", ServiceUtils.AppType.Inventory, "http://127.0.0.1:1", "", 10, "en");
            // Port 1 on the local host is unreachable, so the run fails with NoInternet.
            LSOmniException offline = Assert.Throws<LSOmniException>(() => new Main("device").ReplicateMasterData("", Store, TerminalId, 2));
            Assert.Equal(StatusCode.NoInternet, offline.StatusCode);
            // The run stopped before any barcode progress row was written.
            Assert.Null(await new DataSyncService(new DataSyncRepository()).DataSyncGetByIdAsync(DataSyncCode.Barcode));
        }

        private async Task<int> MenuLineCount()
        {
            // Builds the menu tree for staff 1001 with main menu MAIN and counts its top-level
            // entries.
            var tree = await new MenuService(new MenuRepository()).MenuTreeGetAsync(new Staff("1001") { InventoryMainMenuId = "MAIN" });
            return tree.Root.Children.Count;
        }

        private int MainMenuLines()
        {
            // Single throws unless the sample has exactly one menu coded MAIN.
            return Rows("Menus").Single(m => Text(m, "Code") == "MAIN").GetProperty("Lines").GetArrayLength();
        }

        // The rows of one table of the data file that a full replication brings.
        private List<JsonElement> Rows(string table)
        {
            // Leaves out rows whose IsDeleted is true, because a full replication does not store
            // them; rows without the property are kept.
            return sample.GetProperty(table).EnumerateArray().Where(r => !(r.TryGetProperty("IsDeleted", out JsonElement deleted) && deleted.GetBoolean())).ToList();
        }

        private static string Text(JsonElement row, string name)
        {
            // Strings give their value and other JSON values give their raw text, so the number 5
            // gives "5"; a missing property gives "".
            return row.TryGetProperty(name, out JsonElement value) ? value.ToString() : "";
        }

        private static string SampleFile([CallerFilePath] string file = "")
        {
            // CallerFilePath supplies this source file's path at compile time, for example
            // .../tests/ReplicationTests.cs; two levels up is the folder that holds
            // stubs/OmniServer/sample-data.json, whatever the current directory is.
            return Path.Combine(Path.GetDirectoryName(Path.GetDirectoryName(file)), "stubs", "OmniServer", "sample-data.json");
        }
    }
}
