/*
 * End-to-end tests that drive the inventory app on a device through a shared AppOnDevice fixture.
 * Each Do call takes a sequence of commands such as tap, scan, type, menu and screen, and returns
 * text the tests match against: the active screen marked with "==", its views with ids and texts,
 * and markers such as "(no change)". Every test signs in, walks the menus to a document, counts or
 * edits lines, and usually sends. The back office's copy of a line is then read through Held to
 * check the outstanding quantity left. Tests end by navigating back so the next test starts from a
 * known screen.
 */
using System.Linq;
using MelriVik.Omni.Domain.DataModel.Inventory.Documents;
using MelriVik.Omni.Infrastructure.Data.Omniservice.Inventory.Documents;
using Xunit;

namespace Tests
{
    /// <summary>
    /// xUnit injects the AppOnDevice shared by the Device collection and runs that collection's
    /// tests one after another, so they take turns on the same app.
    /// </summary>
    [Collection("Device")]
    public class DocumentJobTests
    {
        private readonly AppOnDevice app;

        public DocumentJobTests(AppOnDevice app)
        {
            this.app = app;
        }

        [Fact]
        public void PurchaseOrderIsCountedAndSent()
        {
            app.SignIn();
            // The "wait" steps give the screens time to load their data before the next command.
            app.Do("tap Receiving", "tap Purchase orders", "wait", "tap PR0001", "tap Open", "wait");

            // Scanning opens the quantity dialog; entering 5 sets the line's counted quantity to
            // 5.
            string counted = app.Do("scan 5700010002005", "wait", "type orderLineDialogQty 5", "tap OK", "screen");
            Assert.Contains("#item_current_qty \"5\"", counted);

            // After sending, the app returns to the purchase order list.
            Assert.Contains("== SelectDocumentActivity \"Purchase orders\"", app.Do("menu Send", "tap Yes", "wait"));
            Assert.Equal(7, Held("PR0001", "2").OutstandingQty);
        }

        [Fact]
        public void ScanOnQuickScanDocumentCountsOneAndUnknownBarcodeNothing()
        {
            app.SignIn();
            app.Do("tap Picking", "tap Transfer orders", "wait", "tap PR0002", "tap Open", "wait");

            // A quick-scan document counts one per scan; the "+" line in the returned text shows
            // the quantity becoming 1.
            Assert.Contains("+               TextView #item_current_qty \"1\"", app.Do("scan 5700030000005", "wait"));
            // A barcode the app does not know changes nothing on the screen.
            Assert.Contains("(no change)", app.Do("scan 5799999999999", "wait"));

            // A quantity label of an item with variants keeps its quantity once the variant is picked.
            Assert.Contains("#item_current_qty \"3\"", app.Do("scan 2320000030004", "wait", "tap 002 M RED", "wait", "screen"));

            // Leaving and answering No returns to the document list.
            Assert.Contains("== SelectDocumentActivity", app.Do("back", "tap No", "wait"));
        }

        [Fact]
        public void BlindCountHidesQuantitiesAndAsksForOneRecount()
        {
            app.SignIn();
            string opened = app.Do("tap Receiving", "tap Purchase orders, blind", "wait", "tap PO1002", "tap Open", "wait", "screen");
            // A blind document does not show the ordered quantity 6.
            Assert.DoesNotContain("Quantity: 6", opened);

            // Enters 5 on the first line, which does not match the ordered 6.
            app.Do("tap overflow_menu[1]", "tap Edit", "type orderLineDialogQty 5", "tap OK");
            // The mismatch makes the send ask for a recount instead of sending.
            Assert.Contains("count them again", app.Do("menu Send", "screen"));
            // Nothing was sent, so the back office still has 6 outstanding.
            Assert.Equal(6, Held("PO1002", "1").OutstandingQty);

            Assert.Contains("== SelectDocumentActivity", app.Do("tap OK", "menu Send", "tap Yes", "wait"));
            // The second send goes through after the one recount, and 6 - 5 = 1 remains
            // outstanding.
            Assert.Equal(1, Held("PO1002", "1").OutstandingQty);
        }

        [Fact]
        public void CancelledLineEditKeepsTheScannedQuantity()
        {
            app.SignIn();
            // Scans the item and enters 2 through the quantity dialog.
            app.Do("tap Receiving", "tap Purchase orders", "wait", "tap PR0001", "tap Open", "wait", "scan 5700010002005", "wait", "type orderLineDialogQty 2", "tap OK", "wait");
            // Opens the line editor and cancels it.
            app.Do("tap overflow_menu[1]", "tap Edit", "tap Cancel", "wait");
            // The cancelled edit leaves the scanned 2 in place.
            Assert.Contains("#item_current_qty \"2\"", app.Do("screen"));
            app.Do("back", "wait");
        }

        [Fact]
        public void BlindDocumentSearchAsksForARecount()
        {
            app.SignIn();
            // A blind document found by number behaves like one opened from the list: entering 4
            // leads to a recount request on send.
            app.Do("tap Blind document search", "type docSearchDocumentNumber PO1002", "tap OK", "wait", "tap overflow_menu[1]", "tap Edit", "type orderLineDialogQty 4", "tap OK");
            Assert.Contains("count them again", app.Do("menu Send", "screen"));
            app.Do("tap OK", "back", "wait");
        }

        [Fact]
        public void PostedDocumentCannotBeEditedAndIsNotSentUncounted()
        {
            app.SignIn();
            // This menu entry opens the document for posting rather than sending.
            string opened = app.Do("tap Receiving", "tap Purchase orders, post", "wait", "tap PR0001", "tap Open", "wait", "screen");
            Assert.Contains("menu: Post\n", opened);
            // Line editing and the search box are hidden for this document.
            Assert.Contains("#overflow_menu gone", opened);
            Assert.Contains("#searchViewContainer gone", opened);

            // With nothing counted, posting reports that there is nothing to send.
            Assert.Contains("nothing to send", app.Do("menu Post", "tap Yes", "wait", "screen"));
            app.Do("tap Dismiss", "back", "wait");
        }

        [Fact]
        public void NewTransferIsMadeFromTheOrderOfALocation()
        {
            app.SignIn();
            // Choosing a location lists its transfer order TO2003.
            Assert.Contains("\"TO2003\"", app.Do("tap Picking", "tap New transfer", "wait", "tap Central warehouse", "wait", "screen"));

            app.Do("tap TO2003", "tap Open", "wait", "tap overflow_menu", "tap Edit", "type orderLineDialogQty 2", "tap OK");
            Assert.Contains("== SelectDocumentActivity", app.Do("menu Send", "tap Yes", "wait"));
            // After sending 2, the back office is expected to report 3 outstanding.
            Assert.Equal(3, Held("TO2003", "1").OutstandingQty);
        }

        [Fact]
        public void NewReceiptVendorSearchWithoutMatchKeepsTheSearchBox()
        {
            app.SignIn();
            Assert.Contains("\"Fashion House\"", app.Do("tap Receiving", "tap New receipt for vendor", "wait", "screen"));

            // A search with no match is submitted with the enter key.
            string none = app.Do("type searchView zzz", "key searchView enter", "wait", "screen");
            Assert.Contains("\"No vendors found\"", none);
            // The message is shown and the search box keeps "zzz".
            Assert.Contains("SearchView #searchView \"zzz\"\n", none);
        }

        [Fact]
        public void DocumentSearchOpensTheDocument()
        {
            app.SignIn();
            // A document number search opens the document directly, with its lines shown.
            string found = app.Do("tap Document search", "type docSearchDocumentNumber PR0003", "tap OK", "wait", "screen");
            Assert.Contains("== DocumentActivity \"PR0003\"", found);
            Assert.Contains("\"Green tea 100 bags\"", found);
            app.Do("back", "wait");
        }

        [Fact]
        public void UnknownDocumentSearchIsRefused()
        {
            app.SignIn();
            // A number the service cannot find shows a service error; OK returns to the main menu.
            string refused = app.Do("tap Document search", "type docSearchDocumentNumber NONE", "tap OK", "wait", "screen");
            Assert.Contains("error occurred on the service", refused);
            Assert.Contains("== MenuActivity", app.Do("tap OK", "wait", "screen"));
        }

        [Fact]
        public void DocumentThatFailedToSendIsSentFromUnsentDocuments()
        {
            app.SignIn();
            app.Do("tap Receiving", "tap Sales returns", "wait", "tap PR0006", "tap Open", "wait", "tap overflow_menu", "tap Edit", "tap OK");
            // The send runs without a connection, so it fails and the document stays on the
            // device.
            app.Offline("menu Send", "tap Yes", "wait");
            Assert.Contains("No connection to the service", app.Do("screen"));

            app.Do("tap OK", "menu home", "tap Yes", "wait");
            // The failed document is listed under unsent documents, with their count in the menu
            // text.
            string unsent = app.Do("tap Unsent documents (1)", "wait", "screen");
            Assert.Contains("\"PR0006\"", unsent);

            // Sending from the unsent list returns to the main menu once done.
            Assert.Contains("== MenuActivity", app.Do("tap sendDocumentsButton", "tap Yes", "wait"));
            Assert.Equal(0, Held("PR0006", "1").OutstandingQty);
        }

        // What the back-office stand-in holds of a document line.
        private static DocumentLine Held(string document, string line)
        {
            // Loads the document by number for terminal T0001 and picks the line with the given
            // id; Single throws if that line is not found exactly once.
            return new DocumentRepository().DocumentGetByRequestType(document, "T0001").DocumentLines.Single(l => l.Id == line);
        }
    }
}
