/*
 * Exercises counting and adjustment worksheets end to end. OpenJournal signs in and walks from the
 * Counting menu to a worksheet and, optionally, one of its areas. Lines are added by scan or
 * search with typed quantities, and the worksheet is then sent. What arrived at the back office is
 * checked through the app's repositories: either LastCounted, from the item's sales info, or the
 * images stored for an item. Other tests cover a failed send kept as unsent, an empty worksheet,
 * and a cycle count refused while lines are uncounted.
 */
using System.Linq;
using System.Text.RegularExpressions;
using MelriVik.Omni.Domain.DataModel.Base.Retail;
using MelriVik.Omni.Infrastructure.Data.Omniservice.Inventory.Lookup;
using MelriVik.Omni.Infrastructure.Data.Omniservice.Shared;
using Xunit;

namespace Tests
{
    [Collection("Device")]
    public class WorksheetJobTests
    {
        private readonly AppOnDevice app;

        public WorksheetJobTests(AppOnDevice app)
        {
            this.app = app;
        }

        // What the back office answers for an item's "Last counted": the worksheet it last received with the item.
        private string LastCounted(string itemId)
        {
            app.Do();
            // First needs an entry named "Last counted" for the item in store S0001 and throws if
            // the back office returns none.
            return new LookupRepository().ItemSalesInfo(itemId, "S0001").First(i => i.Name == "Last counted").Value;
        }

        private string OpenJournal(string list, string worksheet, string area = null)
        {
            app.SignIn();
            string screen = app.Do("tap Counting", "tap " + list, "wait", "tap " + worksheet, "wait");
            // Without an area the worksheet's own screen is returned; with one, the area is opened
            // and its journal screen is returned.
            return area == null ? screen : app.Do("tap Area: " + area, "wait");
        }

        [Fact]
        public void WorksheetCountedByScanAndTypingIsSent()
        {
            string areas = OpenJournal("Counting worksheets", "Stock count shop floor");
            Assert.Contains("\"Area: Aisle 1\"", areas);
            Assert.Contains("== JournalActivity \"Area Aisle 1\"", app.Do("tap Area: Aisle 1", "wait"));

            app.Do("scan 5700010000001", "wait", "type orderLineDialogQty 3", "tap OK", "wait");
            app.Do("type searchView Green", "key searchView enter", "wait", "tap Green tea 100 bags", "wait", "type orderLineDialogQty 2", "tap OK", "wait");
            string journal = app.Do("screen");
            Assert.Contains("\"10000 - Coffee beans 500 g\"", journal);
            Assert.Contains("\"Lines: 2\"", journal);
            // Items sums the typed quantities, 3 + 2 = 5, while Lines counts the two items added.
            Assert.Contains("\"Items: 5\"", journal);

            // A successful send empties the journal, and the back office then reports the quantity
            // and worksheet name for item 10001.
            Assert.Contains("\"Lines: 0\"", app.Do("menu Send", "wait", "screen"));
            Assert.Equal("2 (Stock count shop floor)", LastCounted("10001"));
        }

        [Fact]
        public void WorksheetOfAMenuLineOpensItsAreasAndIsSent()
        {
            app.SignIn();
            Assert.Contains("\"Area: Back room\"", app.Do("tap Counting", "tap Stock count shop floor", "wait"));
            app.Do("tap Area: Back room", "wait", "scan 5700010003002", "wait", "type orderLineDialogQty 3", "tap OK", "wait", "menu Send", "wait");
            Assert.Equal("3 (Stock count shop floor)", LastCounted("10003"));
        }

        [Fact]
        public void PicturesOfALineArePagedAndSentWithTheWorksheet()
        {
            OpenJournal("Counting worksheets", "Stock count shop floor", "Aisle 2");
            app.Do("scan 5700030000005", "wait", "tap OK", "wait", "tap buttonItemOverflow", "tap Take pictures", "wait");

            app.Do("tap viewpager_BtnTakePhoto", "wait", "tap viewpager_BtnTakePhoto", "wait");
            string pager = app.Do("tap viewpager_BtnTakePhoto", "wait", "screen");
            // Three photos give page 3/3 with the page indicator visible; deleting one after
            // confirming leaves page 2/2.
            Assert.Contains("ViewPager #viewpager_viewpager page 3/3", pager);
            Assert.DoesNotContain("WormDotsIndicator #viewpager_viewpagerIndicator gone", pager);

            pager = app.Do("tap details_ImgBtnCancel", "wait", "tap Yes", "wait", "screen");
            Assert.Contains("ViewPager #viewpager_viewpager page 2/2", pager);

            // Carriage returns are removed so that the newline in the expected text matches
            // whatever line ending the dump uses.
            Assert.Contains("ImageView #imageViewItem\n", app.Do("back", "wait", "screen").Replace("\r", ""));
            app.Do("menu Send", "wait");
            // After sending, the back office must hold exactly the two remaining pictures for the
            // item.
            Assert.Equal(2, new SharedRepository().ImageGetByRetailItemId("30000", "", new ImageSize(), 10).Count);
        }

        [Fact]
        public void UnsentWorksheetIsListedAndSentAgain()
        {
            OpenJournal("Adjustment worksheets", "Damaged goods");
            app.Do("scan 5700010002005", "wait", "type orderLineDialogQty 4", "tap OK", "wait");

            // The back office can't be reached: the send fails and the worksheet keeps its lines.
            string failed = app.Offline("menu user_done", "screen");
            Assert.Contains("No connection to the service", failed);
            Assert.Contains("\"Lines: 1\"", app.Do("tap OK", "screen"));

            app.SignIn();
            string menu = app.Do("tap Counting");
            // The unsent count in the menu entry isn't known in advance, so the entry's text is
            // matched with a regular expression and tapped as shown.
            string unsent = app.Do("tap " + Regex.Match(menu, @"Unsent worksheets \(\d+\)").Value, "wait");
            Assert.Contains("\"Damaged goods\"", unsent);
            // Resending empties the unsent list, and the quantity of 4 reaches the back office
            // under the worksheet's name.
            Assert.Contains("\"Unsent worksheets (0)\"", app.Do("tap sendMasksButton", "wait", "screen"));
            Assert.Equal("4 (Damaged goods)", LastCounted("10002"));
        }

        [Fact]
        public void EmptyWorksheetIsNotSent()
        {
            OpenJournal("Adjustment worksheets", "Damaged goods");
            Assert.Contains("The worksheet cannot be empty.", app.Do("menu Send", "wait", "screen"));
            app.Do("tap OK");
        }

        [Fact]
        public void CycleCountIsNotSentUntilEveryLineIsCounted()
        {
            string journal = OpenJournal("Counting worksheets", "Cycle count tools");
            string refused = app.Do("menu Send", "wait", "screen");
            app.Do("tap OK", "menu Clear all", "tap Yes", "wait");
            // journal and refused were captured before Clear all, so these checks describe the
            // opened worksheet and the refusal: 0 of 9 units and 0 of 4 lines counted.
            Assert.Contains("\"Quantity: 0 / 9\"", journal);
            Assert.Contains("\"Lines: 0 / 4\"", refused);
            Assert.Contains("TextView #Message", refused);
            // After Clear all the screen lists the cycle count with Lines: 0.
            Assert.Contains("\"Cycle count tools\"\n            TextView #ItemSubtitle \"Lines: 0\"", app.Do("screen").Replace("\r", ""));
        }
    }
}
