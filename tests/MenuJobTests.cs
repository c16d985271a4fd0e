/*
 * Checks that opening the Counting folder hides the Receiving entry and that back shows it again.
 */
using Xunit;

namespace Tests
{
    [Collection("Device")]
    public class MenuJobTests
    {
        private readonly AppOnDevice app;

        public MenuJobTests(AppOnDevice app)
        {
            this.app = app;
        }

        [Fact]
        public void MenuFoldersOpenAndGoBack()
        {
            string menu = app.SignIn();
            Assert.Contains("== MenuActivity", menu);
            Assert.Contains("\"Counting\"", menu);

            app.Do("tap Counting");
            Assert.DoesNotContain("\"Receiving\"", app.Do("screen"));
            Assert.Contains("\"Receiving\"", app.Do("back", "screen"));
        }
    }
}
