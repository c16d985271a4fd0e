/*
 * Drives the app's lookup screens on a device through AppOnDevice, whose Do method runs scripted
 * commands (tap, type, key, scan, camera, back) and returns a text dump of the screen that the
 * assertions search. Each test signs in, walks from the menu to an item, customer, vendor or
 * central lookup, and checks the list, detail card or message shown. Tests in the Device
 * collection share one AppOnDevice instance, and xUnit runs them one at a time. Each test
 * therefore starts from SignIn, not from whatever screen the previous test left open.
 */
using MelriVik.Omni.Infrastructure.Data.SQLite.Logs;
using Xunit;

namespace Tests
{
    [Collection("Device")]
    public class LookupJobTests
    {
        /// <summary>
        /// The shared device fixture that xUnit passes in; every command and screen dump goes
        /// through it.
        /// </summary>
        private readonly AppOnDevice app;

        public LookupJobTests(AppOnDevice app)
        {
            this.app = app;
        }

        [Fact]
        public void ItemCardFindsAnItemByTextAndShowsItsUnitsPricesAndStock()
        {
            app.SignIn();
            // Pressing enter in the search view submits the text, and the wait after it lets the
            // list load before the next dump.
            app.Do("tap Item card", "wait", "type itemLookupSearchView coffee", "key itemLookupSearchView enter", "wait");
            string list = app.Do("screen");
            Assert.Contains("\"Coffee beans 500 g\"", list);
            // The negative check shows that the search filters the list rather than listing every
            // item.
            Assert.DoesNotContain("\"Green tea 100 bags\"", list);

            // Tapping the item number opens its detail card, which must show the unit conversion,
            // the price per piece and a stock figure.
            string card = app.Do("tap 10000", "wait", "screen");
            Assert.Contains("== LookupDetailActivity \"Coffee beans 500 g\"", card);
            Assert.Contains("\"BOX = 12 PCS\"", card);
            Assert.Contains("\"8.95 EUR / PCS\"", card);
            Assert.Contains("\"36\"", card);
        }

        [Fact]
        public void AnItemWithVariantsAsksForTheVariantFirst()
        {
            app.SignIn();
            app.Do("tap Item card", "wait", "type itemLookupSearchView T-shirt", "key itemLookupSearchView enter", "wait");
            // For an item with variants the tap opens the variant picker, and the card only
            // follows once a variant is chosen.
            string variants = app.Do("tap 20000", "wait", "screen");
            Assert.Contains("== VariantActivity", variants);
            Assert.Contains("\"002 M RED\"", variants);

            string card = app.Do("tap 002 M RED", "wait", "screen");
            Assert.Contains("== LookupDetailActivity \"T-shirt\"", card);
            Assert.Contains("\"002 M RED\"", card);
            Assert.Contains("\"6\"", card);
        }

        [Fact]
        public void AnUnknownBarcodeIsRefused()
        {
            app.SignIn();
            // A barcode with no item behind it leaves the user on a message, and dismissing the
            // message must return to the lookup list.
            string refused = app.Do("tap Item card", "wait", "scan 4000000000000", "wait", "screen");
            Assert.Contains("\"The item ID is not valid.\"", refused);
            Assert.Contains("== ItemLookupActivity", app.Do("tap OK", "wait", "screen"));
        }

        [Fact]
        public void QuantityAndPriceLabelsOpenTheirItems()
        {
            app.SignIn();
            // The card title shows the scanned label code itself, while a separate line names the
            // item it resolves to.
            string quantity = app.Do("tap Item card", "wait", "scan 2310000012346", "wait", "screen");
            Assert.Contains("== LookupDetailActivity \"2310000012346\"", quantity);
            Assert.Contains("\"10000 Coffee beans 500 g\"", quantity);

            // back returns to the lookup list, so the second label is scanned there.
            Assert.Contains("\"10003 Orange juice 1 l\"", app.Do("back", "wait", "scan 2410003004383", "wait", "screen"));
        }

        [Fact]
        public void CustomerAndVendorCardsShowThePickedOne()
        {
            app.SignIn();
            app.Do("tap Customer card", "wait", "type customerLookupSearchView smith", "key customerLookupSearchView enter", "wait");
            string customers = app.Do("screen");
            Assert.Contains("\"Jane Smith\"", customers);
            Assert.DoesNotContain("\"Lee Wong\"", customers);
            string customer = app.Do("tap Jane Smith", "wait", "screen");
            Assert.Contains("== LookupDetailActivity \"Jane Smith\"", customer);
            Assert.Contains("\"C0001\"", customer);

            // Signing in again puts the test back on the menu before it opens the vendor card.
            app.SignIn();
            // No search is typed here, so the vendor is tapped straight from the unfiltered list.
            string vendor = app.Do("tap Vendor card", "wait", "tap Fashion House", "wait", "screen");
            Assert.Contains("== LookupDetailActivity \"Fashion House\"", vendor);
            Assert.Contains("\"V2000\"", vendor);
        }

        [Fact]
        public void ACustomerSearchWithoutMatchShowsTheEmptyView()
        {
            app.SignIn();
            app.Do("tap Customer card", "wait", "type customerLookupSearchView zzz", "key customerLookupSearchView enter", "wait");
            string screen = app.Do("screen");
            Assert.Contains("\"No customers\"", screen);
            // With no match, the list is hidden and the empty text is shown in its place.
            Assert.Contains("RecyclerView #customerLookupRecyclerView gone", screen);
        }

        [Fact]
        public void CentralLoadsThePageOfItsMenuLine()
        {
            app.SignIn();
            string central = app.Do("tap Central", "wait", "screen");
            // The expected URL is built from the test server's address, so the check holds
            // whatever address the server was given.
            Assert.Contains("url " + app.Server.Url + "/central/inventory title \"Central\"", central);
        }

        [Fact]
        public void ACentralPageThatFailsToLoadIsLogged()
        {
            app.SignIn();
            // Starting the activity directly with an unusable Url extra makes the page load fail,
            // and that failure must reach the local log.
            app.Do("start CentralActivity Url=nowhere", "wait");
            Assert.Contains(new LogRepository().GetAll(), l => l.Message.StartsWith("Central: nowhere"));
        }

        [Fact]
        public void ScansReachOnlyTheOpenScreen()
        {
            app.SignIn();
            string card = app.Do("tap Item card", "wait", "scan 5700020000022", "wait", "screen");
            Assert.Contains("== LookupDetailActivity \"5700020000022\"", card);
            Assert.Contains("\"002 M RED\"", card);

            // The lookup list underneath is paused: a scan on the card opens nothing.
            Assert.Contains("== LookupDetailActivity \"5700020000022\"", app.Do("scan 5700010000001", "wait", "screen"));

            // The camera command supplies the barcode and tapping ivBarcode hands it to the
            // lookup, so a camera scan ends on the same card as a hardware scan.
            string camera = app.Do("back", "wait", "camera 5700010002005", "tap ivBarcode", "wait", "screen");
            Assert.Contains("== LookupDetailActivity \"5700010002005\"", camera);
            Assert.Contains("\"10002 Sparkling water 1.5 l\"", camera);
        }
    }
}
