/*
 * Drives the app's order screens on the shared booted device. Each test signs in, then sends host
 * commands (taps, typed text, menu items and codes placed in front of the camera) and checks the
 * screen text the host writes back. The tests cover ASN receiving, customer order picking and the
 * scan-pay-go check against the back-office server's sample documents. All tests share one app and
 * one database, so a receipt saved by one test is still there for the next unless it is deleted.
 */
using System.Threading;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The "Device" collection gives every test the same AppOnDevice and runs the tests one after
    /// another, so screens and data left by one test are what the next one starts from.
    /// </summary>
    [Collection("Device")]
    public class OrderJobTests
    {
        /// <summary>
        /// A GS1 code read from the camera; the receiving test expects its quantity dialog to name
        /// box 00357000100000000028 and lot L2506.
        /// </summary>
        private const string Gs1Milk = "01057000400000021725070110L2506";

        private readonly AppOnDevice app;

        /// <summary>
        /// xUnit passes in the collection's single AppOnDevice instance.
        /// </summary>
        public OrderJobTests(AppOnDevice app)
        {
            this.app = app;
        }

        [Fact]
        public void AsnReceivingScansBoxesAndLinesAndSendsThem()
        {
            app.SignIn();
            // "tap Yes" answers the prompt on opening the document, and "screen" writes the
            // current screen text that the assertion searches.
            Assert.Contains("\"Items: 0 / 42\"", app.Do("tap ASN receiving", "tap ASN0001", "tap Yes", "screen"));

            // "camera" queues the code for the next scan, so it must come before the tap that
            // starts the scan; with no code queued the scan is cancelled and nothing opens.
            string dialog = app.Do("camera " + Gs1Milk, "tap asnScanImage");
            Assert.Contains("\"Enter quantity - Box 00357000100000000028\"", dialog);
            Assert.Contains("\"Lot: L2506\"", dialog);
            app.Do("type orderLineDialogQty 5", "tap OK");
            // The 23 is the 5 typed for the scanned line plus what receiving the whole second box
            // adds.
            Assert.Contains("\"Items: 23 / 42\"", app.Do("tap Box 00357000100000000011", "tap Box received", "screen"));

            Assert.Contains("== AsnDocumentActivity", app.Do("menu Send", "tap Yes", "screen"));
            // After the send, ASN0001 expects only what is still open: 42 − 23 = 19 items.
            Assert.Contains("\"Items: 0 / 19\"", app.Do("tap ASN0001", "tap Yes", "screen"));
        }

        [Fact]
        public void AsnItemNotOnTheDocumentIsAddedAsANewLine()
        {
            app.SignIn();
            Assert.Contains("\"Lines: 1\"", app.Do("tap ASN receiving", "tap ASN0002", "tap Yes", "screen"));

            // An unknown barcode typed in the search opens the quantity dialog for the item it
            // finds.
            Assert.Contains("\"Hammer\"", app.Do("type asnSearchView 5700030000005", "key asnSearchView enter"));
            string screen = app.Do("type orderLineDialogQty 2", "tap OK", "screen");
            Assert.Contains("\"Lines: 2\"", screen);
            // The new line adds its quantity to both sides: ASN0002 expects 18 items, and 18 + 2 =
            // 20.
            Assert.Contains("\"Items: 2 / 20\"", screen);
        }

        [Fact]
        public void AsnQuantityThatIsNotANumberIsRefused()
        {
            app.SignIn();
            app.Do("tap ASN receiving", "tap ASN0002", "tap Yes", "camera 5700010003002", "tap asnScanImage");

            Assert.Contains("\"The quantity is not a number.\"", app.Do("type orderLineDialogQty 1x", "tap OK"));
            // OK closes the message and Cancel closes the quantity dialog, which leaves the count
            // at 0 / 18 with no dialog open.
            app.Do("tap OK", "tap Cancel");
            string screen = app.Do("screen");
            Assert.Contains("\"Items: 0 / 18\"", screen);
            Assert.DoesNotContain("-- window", screen);
        }

        [Fact]
        public void AsnDocumentWithoutChangesIsNotSent()
        {
            app.SignIn();
            app.Do("tap ASN receiving", "tap ASN0002", "tap Yes");

            // An unchanged document is refused with a message, and the detail screen stays open.
            Assert.Contains("\"There are no changes to send.\"", app.Do("menu Send", "tap Yes"));
            Assert.Contains("== AsnDocumentDetailActivity", app.Do("tap OK", "screen"));
        }

        [Fact]
        public void AsnSearchWithTheBackOfficeOutOfReachKeepsTheScreen()
        {
            app.SignIn();
            // Offline points the service at an unreachable port; "wait" lets the failing load
            // finish, and "tap OK" dismisses the message that follows.
            app.Offline("tap ASN receiving", "wait", "tap OK");
            string searched = app.Offline("type search_view ASN", "key search_view enter", "screen");
            Assert.DoesNotContain("the app crashed", searched);
            Assert.Contains("== AsnDocumentActivity", searched);
        }

        [Fact]
        public void AsnScansAreSavedOnLeavingByTheUpButton()
        {
            app.SignIn();
            app.Do("tap ASN receiving", "tap ASN0002", "tap Yes", "camera 5700010003002", "tap asnScanImage", "type orderLineDialogQty 3", "tap OK");

            // "menu home" is the Up button; leaving with unsaved scans asks to save.
            Assert.Contains("\"Do you want to save this receipt?\"", app.Do("menu home"));
            Assert.Contains("\"Items: 3 / 18\"", app.Do("tap Yes", "tap ASN receiving", "tap ASN0002", "tap Yes", "tap Yes", "screen"));
            // Deletes the saved receipt so that ASN0002 opens again at 0 / 18 in the other tests.
            app.Do("menu Delete", "tap Yes");
        }

        [Fact]
        public void CustomerOrderPickingLinksOrdersAndPicksItems()
        {
            app.SignIn();
            Assert.Contains("\"CO0002\"", app.Do("tap Customer order picking", "screen"));
            string byWeight = app.Do("menu Sort by weight", "screen");
            // LastIndexOf finds each order's last mention in the screen text; after the sort,
            // CO0002 must come before CO0001.
            Assert.True(byWeight.LastIndexOf("\"CO0002\"") < byWeight.LastIndexOf("\"CO0001\""));
            Assert.Contains("\"Items: 2\"", app.Do("tap CO0001"));

            app.Do("tap Pick");
            // Done is refused until every order has a box; the queued BOX0001 scan then gives
            // CO0001 one.
            Assert.Contains("\"Every order needs a box number.\"", app.Do("tap Done"));
            app.Do("tap OK", "camera BOX0001", "menu Scan");

            string picking = app.Do("tap Done", "screen");
            Assert.Contains("\"Coffee beans 500 g\"", picking);
            Assert.Contains("\"Items left: 3\"", picking);

            // Scanning an item on the picking screen opens its detail with nothing picked yet.
            string detail = app.Do("camera 5700010000001", "menu Scan", "screen");
            Assert.Contains("== CustomerOrderItemDetailActivity", detail);
            Assert.Contains("\"Quantity: 0 / 1\"", detail);

            // A box quantity over the limit is cleared and not counted, so OK takes the box back.
            app.Do("tap BOX0001 (box)", "tap Edit quantity", "type txtCasesRequired 2000000");
            Assert.Contains("\"Items left: 1\"", app.Do("screen"));
            app.Do("tap OK");
            Assert.DoesNotContain("-- window", app.Do("screen"));
        }

        [Fact]
        public void CustomerOrderItemDetailTakesOnlyItsOwnItemAndAChosenVariant()
        {
            OpenPicking("CO0001");
            app.Do("tap T-shirt");

            // The scanned barcode belongs to another item, and the T-shirt's detail screen stays
            // open.
            Assert.Contains("#itemTitle \"T-shirt\"", app.Do("camera 5700010000001", "menu Scan", "wait", "screen"));
            // The variant barcode asks which variant to take; choosing one and then scanning a box
            // counts 1 of 2.
            app.Do("camera 2320000030004", "menu Scan", "tap 002 M RED", "wait");
            Assert.Contains("\"Quantity: 1 / 2\"", app.Do("camera BOX0002", "menu Scan", "wait", "screen"));
        }

        [Fact]
        public void CustomerOrderPickingRefusesAnItemNotInTheOrder()
        {
            OpenPicking("CO0002");

            // CO0002 has no line for this item, so the scan is refused with a message.
            Assert.Contains("\"The scanned item is not on this line.\"", app.Do("camera 5700010000001", "menu Scan"));
            app.Do("tap OK");
        }

        [Fact]
        public void CustomerOrderIsNotPlacedBeforeItsBoxesHaveALocation()
        {
            OpenPicking("CO0002");

            Assert.Contains("\"Please confirm the location.\"", app.Do("tap Confirm"));
            app.Do("tap YES");
            // Placing the order is refused while any box has no location.
            Assert.Contains("\"Please set a location for every box.\"", app.Do("tap btn_customerOrderLocation_placeOrder"));
            app.Do("tap OK");
        }

        [Fact]
        public void ScanPayGoCheckOpensTheTypedOrScannedOrder()
        {
            app.SignIn();
            app.Do("tap Scan-pay-go check");

            Assert.Contains("== SpgCheckDetailActivity \"SPG0001\"", app.Do("type searchView SPG0001", "key searchView enter"));
            Assert.Contains("== SpgCheckActivity", app.Do("tap OK"));
            // The back-office server logs the security check some time after OK, so the test polls
            // its output for up to 10 seconds and locks while reading it.
            Assert.True(SpinWait.SpinUntil(() => { lock (app.Server.Output) return app.Server.Output.ToString().Contains("Security check of SPG0001: passed"); }, 10000));
            Assert.Contains("== SpgCheckDetailActivity \"SPG0002\"", app.Do("camera SPG0002", "tap search_barcode"));
            Assert.Contains("== SpgCheckActivity", app.Do("tap Cancel"));
            // An unknown order number gives a message instead of opening a detail screen.
            Assert.Contains("\"No scan-pay-go order SPG9999\"", app.Do("type searchView SPG9999", "key searchView enter"));
            Assert.Contains("== SpgCheckActivity", app.Do("tap OK"));
        }

        /// <summary>
        /// Signs in, opens the order, gives it box BOX0002 and lands on the item picking screen.
        /// </summary>
        private void OpenPicking(string order)
        {
            app.SignIn();
            app.Do("tap Customer order picking", "tap " + order, "tap Pick", "camera BOX0002", "menu Scan");
            Assert.Contains("== CustomerOrderItemPickingActivity", app.Do("tap Done"));
        }
    }
}
