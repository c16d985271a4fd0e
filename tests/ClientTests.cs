using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Runtime.CompilerServices;
using System.Text;
using System.Text.Json;
using System.Threading;
using MelriVik.Omni.Domain.DataModel.Base;
using MelriVik.Omni.Domain.DataModel.Base.Base;
using MelriVik.Omni.Domain.DataModel.Base.Replication;
using MelriVik.Omni.Domain.DataModel.Base.Setup;
using MelriVik.Omni.Domain.DataModel.Inventory.CustomerOrders;
using MelriVik.Omni.Domain.DataModel.Inventory.Documents;
using MelriVik.Omni.Domain.DataModel.Inventory.Items;
using MelriVik.Omni.Domain.DataModel.Inventory.Masks;
using MelriVik.Omni.Domain.DataModel.Inventory.Replication;
using MelriVik.Omni.Infrastructure.Data.Omniservice.Base;
using MelriVik.Omni.Infrastructure.Data.Omniservice.Inventory.CustomerOrder;
using MelriVik.Omni.Infrastructure.Data.Omniservice.Inventory.Documents;
using MelriVik.Omni.Infrastructure.Data.Omniservice.Inventory.Lookup;
using MelriVik.Omni.Infrastructure.Data.Omniservice.Inventory.Masks;
using MelriVik.Omni.Infrastructure.Data.Omniservice.Inventory.Replication;
using MelriVik.Omni.Infrastructure.Data.Omniservice.Inventory.ScanPayGo;
using MelriVik.Omni.Infrastructure.Data.Omniservice.Terminals;
using MelriVik.Omni.Licence;
using Plugin.Settings;
using Xunit;
using ServiceUtils = MelriVik.Omni.Infrastructure.Data.Omniservice.Utils.Utils;

namespace Tests
{
    // The service URL is process-wide (Utils.InitWebService), so these tests run apart from others.
    [CollectionDefinition("Omniservice", DisableParallelization = true)]
    public class OmniserviceCollection
    {
    }

    /// <summary>
    /// IClassFixture shares one Server among all tests of this class, while xUnit builds a new
    /// ClientTests for each test, so the constructor runs again before every test.
    /// </summary>
    [Collection("Omniservice")]
    public class ClientTests : IClassFixture<ClientTests.Server>
    {
        private readonly Server server;
        private readonly Sample sample;
        private readonly string store;
        private readonly string terminal;

        public ClientTests(Server server)
        {
            this.server = server;
            sample = server.Sample;
            // The first sample store and terminal are the context for every call in these tests.
            store = sample.Stores[0].Id;
            terminal = sample.Terminals[0].Id;
            // Resetting the address here before each test undoes FailedCallsRaiseLSOmniException,
            // which points the service at a port where nothing listens.
            ServiceUtils.InitWebService("device", ServiceUtils.AppType.Inventory, server.Url, sample.ServiceKey, 10, "en");
        }

        [Fact]
        public void ReplicationBringsTheDataFileInBatches()
        {
            ReplicationRepository repository = new ReplicationRepository();
            List<string> ids = new List<string>();
            string lastKey = "";
            ReplItemResponse response;
            // The do/while makes at least one call, starting from an empty key, and passes each
            // answer's LastKey into the next call until RecordsRemaining is 0; with five undeleted
            // items the batches would hold 2, 2 and 1.
            do
            {
                response = repository.ReplInvItems("", store, terminal, 2, true, lastKey, "");
                Assert.True(response.Items.Count <= 2);
                ids.AddRange(response.Items.Select(i => i.Id));
                lastKey = response.LastKey;
            }
            while (response.RecordsRemaining > 0);

            // Order matters: the ids gathered over all batches must equal the undeleted sample
            // items in file order, so a repeated or skipped item across batches fails.
            Assert.Equal(sample.Items.Where(i => !i.IsDeleted).Select(i => i.Id), ids);
            Assert.Equal(terminal, repository.POSTerminalGetById("", terminal).Id);
        }

        [Fact]
        public void LookupFindsItemByBarcodeAndVendor()
        {
            LookupRepository repository = new LookupRepository();
            ReplBarcode barcode = sample.Barcodes[0];

            // The barcode id goes in the second argument, and the answer must be the item that the
            // barcode belongs to.
            Assert.Equal(barcode.ItemId, repository.ItemLookupGet(null, barcode.Id, null, "", "", store, terminal).Id);
            Assert.Equal(sample.Vendors[0].Id, repository.VendorLookupGet(sample.Vendors[0].Id, "", store, terminal).Id);
        }

        [Fact]
        public void SentDocumentShowsInLaterAnswers()
        {
            DocumentRepository repository = new DocumentRepository();
            Document held = sample.Documents[0];
            // The held sample document must come back with as many lines as the file gives it.
            Assert.Equal(held.DocumentLines.Count, repository.DocumentGetByRequestType(held.Id, terminal).DocumentLines.Count);

            // The CLIENTTEST id keeps this record apart from the sample data on the shared server.
            Document sent = new Document("CLIENTTEST-DOC") { ProcessType = DocumentProcessType.Receive, DocumentType = held.DocumentType };
            sent.DocumentLines = new List<DocumentLine> { new DocumentLine("1") { Item = new InventoryItem(sample.Items[0].Id), EnteredQty = 3 } };
            Assert.True(repository.DocumentSend(sent, store, terminal, sample.Staff[0].Id, ""));

            // Assert.Single requires exactly one line; the EnteredQty of 3 that was sent must come
            // back as its Qty.
            DocumentLine line = Assert.Single(repository.DocumentGetByRequestType("CLIENTTEST-DOC", terminal).DocumentLines);
            Assert.Equal(sample.Items[0].Id, line.Item.Id);
            Assert.Equal(3, line.Qty);
        }

        [Fact]
        public void SentWorksheetShowsInStoreInventoryLines()
        {
            // The mask's SeqNumber is parsed as an int below, so a non-numeric sequence number in
            // the sample file ends the test with a FormatException.
            string maskId = sample.Masks[0].SeqNumber;
            Mask mask = new Mask(maskId) { TransactionId = "CLIENTTEST-T1" };
            mask.Journal = new Journal("J1", 0);
            mask.Journal.JournalLines.Add(new JournalLine("1") { Item = new InventoryItem(sample.Items[0].Id), Qty = 5, AreaId = "CLIENTTEST-AREA" });

            Assert.True(new MaskRepository().TransactionSend(mask, store, terminal, sample.Staff[0].Id));

            // The line is looked up by the mask number and the CLIENTTEST area sent above, so only
            // this test's journal line can match.
            StoreInvLine line = Assert.Single(new MaskRepository().StoreInventoryGetLines(int.Parse(maskId), "CLIENTTEST-AREA", false));
            Assert.Equal(sample.Items[0].Id, line.ItemNo);
            Assert.Equal(5, line.Quantity);
        }

        [Fact]
        public void PickedCustomerOrderLineShowsInLaterAnswers()
        {
            CustomerOrderRepository repository = new CustomerOrderRepository();
            CustomerOrderPickHeader order = sample.CustomerOrders[0];
            // The order must be among the pick headers returned for its own store.
            Assert.Contains(repository.CustomerOrderPickHeadersGet(new COPickingHeadRequest { StoreNo = order.StoreNo }), o => o.Id == order.Id);

            CustomerOrderPickLine line = order.Lines[0];
            // The first line is marked picked with its full quantity.
            COPickingLineUpdateRequest update = new COPickingLineUpdateRequest { DocumentID = order.Id, LineNo = line.LineNo, TerminalNo = terminal, Quantity = line.Quantity, Picked = true };
            Assert.True(repository.CustomerOrderPickLinesUpdate(new List<COPickingLineUpdateRequest> { update }));

            List<CustomerOrderPickLine> lines = repository.CustomerOrderPickLinesGet(new List<COPickingLineRequest> { new COPickingLineRequest { OrderNo = order.Id, TerminalNo = terminal } });
            // Single throws unless exactly one returned line has that line number, and that line
            // must now read as picked.
            Assert.True(lines.Single(l => l.LineNo == line.LineNo).Picked);
        }

        [Fact]
        public void ScanPayGoOrderIsChecked()
        {
            ScanPayGoRepository repository = new ScanPayGoRepository();
            string order = sample.ScanPayGoOrders[0].Id;
            Assert.NotNull(repository.ScanPayGoOrderCheck(order));
            Assert.True(repository.SecurityCheckLogResponse(order, "", true));
        }

        [Fact]
        public void RegistrationIsRefusedAndNoLicencePasses()
        {
            // Settings go into the server's temporary folder, so the licence key stored below is
            // deleted with it rather than left in the default location.
            CrossSettings.FilePath = Path.Combine(server.Folder, "settings.json");

            Assert.Throws<LSOmniException>(() => new TerminalRepository().Registration(terminal, "unique", TerminalRepository.AppType.Inventory));
            // With no key stored, the status is NotExisting; once any key is stored, the status
            // may be anything except Valid.
            Assert.Equal(ServerLicence.LicenceStatus.NotExisting, ServerLicence.IsValidLicense("unique"));

            CrossSettings.Current.AddOrUpdateValue("LicenceKey", "any key");
            Assert.NotEqual(ServerLicence.LicenceStatus.Valid, ServerLicence.IsValidLicense("unique"));
            Assert.False(TrialLicence.IsValidTrialLicense());
        }

        [Fact]
        public void FailedCallsRaiseLSOmniException()
        {
            // An unknown order id is answered with StatusCode.Error, and its message names that
            // id.
            LSOmniException refused = Assert.Throws<LSOmniException>(() => new ScanPayGoRepository().ScanPayGoOrderCheck("CLIENTTEST-NONE"));
            Assert.Equal(StatusCode.Error, refused.StatusCode);
            Assert.Contains("CLIENTTEST-NONE", refused.Message);

            // Nothing listens on a port that was just free, so the ping fails with
            // StatusCode.NoInternet.
            ServiceUtils.InitWebService("device", ServiceUtils.AppType.Inventory, "http://127.0.0.1:" + FreePort(), "", 10, "en");
            Assert.Equal(StatusCode.NoInternet, Assert.Throws<LSOmniException>(() => new ServiceUtils().PingServer()).StatusCode);
        }

        private static int FreePort()
        {
            // Binding port 0 lets the system choose a free port; the listener is stopped so that
            // the port can be used by the caller.
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        // The part of the stand-in's data file that the tests compare with.
        public class Sample
        {
            /// <summary>
            /// These lists keep the order of the file, which the replication test compares against.
            /// </summary>
            public string ServiceKey { get; set; }
            public List<ReplStore> Stores { get; set; }
            public List<Terminal> Terminals { get; set; }
            public List<ReplStaff> Staff { get; set; }
            public List<ReplItem> Items { get; set; }
            public List<ReplBarcode> Barcodes { get; set; }
            public List<ReplVendor> Vendors { get; set; }
            public List<ReplInvMask> Masks { get; set; }
            public List<Document> Documents { get; set; }
            public List<CustomerOrderPickHeader> CustomerOrders { get; set; }
            public List<Entity> ScanPayGoOrders { get; set; }
        }

        // stubs/OmniServer on a free loopback port with its sample data, built beside the tests.
        public class Server : IDisposable
        {
            private readonly Process process;

            public string Url { get; }
            public string Folder { get; }
            public Sample Sample { get; }
            // What the stand-in printed.
            public StringBuilder Output { get; } = new StringBuilder();

            public Server()
            {
                // Root is two folders above this source file, taken from its path at build time,
                // so the source tree must be present when the tests run; the server is given the
                // same file, so both sides read the same data.
                string data = Path.Combine(Root(), "stubs", "OmniServer", "sample-data.json");
                Sample = JsonSerializer.Deserialize<Sample>(File.ReadAllText(data), BaseRepository.JsonOptions);
                Folder = Directory.CreateTempSubdirectory("clienttests").FullName;
                int port = FreePort();
                Url = "http://127.0.0.1:" + port;

                // Output lines are collected under a lock because the events arrive on other
                // threads; error lines are read and dropped so that the pipe cannot fill and stall
                // the server.
                ProcessStartInfo start = new ProcessStartInfo("dotnet") { RedirectStandardOutput = true, RedirectStandardError = true };
                foreach (string argument in new[] { Path.Combine(AppContext.BaseDirectory, "OmniServer.dll"), "--urls", Url, data })
                {
                    start.ArgumentList.Add(argument);
                }
                process = Process.Start(start);
                process.OutputDataReceived += (sender, args) => { lock (Output) Output.AppendLine(args.Data); };
                process.ErrorDataReceived += (sender, args) => { };
                process.BeginOutputReadLine();
                process.BeginErrorReadLine();

                // Polls every 200 ms until the port accepts a connection and returns on the first
                // success; it gives up once the process has exited or 30 seconds have passed, and
                // errors other than SocketException pass through.
                for (DateTime end = DateTime.Now.AddSeconds(30); ; Thread.Sleep(200))
                {
                    try
                    {
                        using (TcpClient client = new TcpClient())
                        {
                            client.Connect(IPAddress.Loopback, port);
                            return;
                        }
                    }
                    catch (SocketException)
                    {
                        if (process.HasExited || DateTime.Now > end)
                        {
                            throw new InvalidOperationException("OmniServer did not start at " + Url);
                        }
                    }
                }
            }

            public void Dispose()
            {
                // Kill(true) also ends any child processes; waiting for the exit comes before
                // deleting the folder the server was given.
                process.Kill(true);
                process.WaitForExit();
                Directory.Delete(Folder, true);
            }

            private static string Root([CallerFilePath] string file = "")
            {
                // CallerFilePath fills in the path of this file at build time; taking the
                // directory twice leaves the folder above the tests folder.
                return Path.GetDirectoryName(Path.GetDirectoryName(file));
            }
        }
    }
}
