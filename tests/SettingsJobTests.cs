/*
 * Checks settings files, store change, replication, login rules, timers and logs by scripting the
 * app on a device. Where the screen alone can't show a result, the tests read preferences, the
 * SQLite database or private members of InventoryApplication directly. Calls into app code go
 * through Device.Run, and the tests use its return value as the result. Private timers and their
 * elapsed handlers are reached by reflection, so a test can check an interval and fire the handler
 * without waiting for it.
 */
using System.IO;
using System.Reflection;
using System.Threading.Tasks;
using System.Timers;
using Android.App;
using Android.Stub;
using MelriVik.Omni.Infrastructure.Data.SQLite.DB;
using Microsoft.Data.Sqlite;
using Presentation.Activities.Base;
using Presentation.Activities.Login;
using Presentation.Models;
using Presentation.Utils;
using Xunit;
using ServiceUtils = MelriVik.Omni.Infrastructure.Data.Omniservice.Utils.Utils;

namespace Tests
{
    // Settings, replication from the menus, the licence and login rules, the data menu and the error log.
    [Collection("Device")]
    public class SettingsJobTests
    {
        private readonly AppOnDevice app;

        public SettingsJobTests(AppOnDevice app)
        {
            this.app = app;
        }

        [Fact]
        public void SettingsFileIsLoadedIntoTheSettingsScreen()
        {
            // The test expects Load configuration to show the value from this file, and the
            // finally block deletes the file so later tests start without one.
            string file = WriteConfig("<SettingsConfig><BatchSize>5000</BatchSize></SettingsConfig>");
            try
            {
                app.Do("start GeneralSettingsActivity");
                Assert.Contains("Batch size: 5000", app.Do("tap Load configuration"));
                // OK puts the loaded value into the form, and the preference is read only after
                // back has closed the screen.
                Assert.Contains("#edtBatchSize \"5000\"", app.Do("tap OK"));
                app.Do("back");
                // The preference is read with 0 as the default, so a missing key fails the check
                // instead of matching.
                Assert.Equal(5000, Device.Run(() => Presentation.Utils.Utils.PreferenceUtils.GetInt(Application.Context, "BatchSize", 0)));
            }
            finally
            {
                File.Delete(file);
            }
        }

        [Fact]
        public void FirstStartOffersTheSettingsFile()
        {
            string file = WriteConfig("<SettingsConfig><UpdateFrequency>60</UpdateFrequency></SettingsConfig>");
            try
            {
                // With FirstTimeConfig=true and a settings file present, the screen opens offering
                // to apply it; Cancel and back then leave without applying it.
                Assert.Contains("Apply configuration", app.Do("start GeneralSettingsActivity FirstTimeConfig=true"));
                app.Do("tap Cancel", "back");
            }
            finally
            {
                File.Delete(file);
            }
        }

        [Fact]
        public void ChangeStoreSavesTheStoreAndReloads()
        {
            app.SignIn();
            Assert.Contains("\"Main Street Store\"", app.Do("tap Data", "tap Change store"));
            // After the store is confirmed and its message dismissed, the app must show the login
            // screen with no window left open and the store id saved.
            app.Do("tap Confirm", "tap OK", "wait");
            string login = app.Do("screen");
            Assert.Contains("== LoginActivity", login);
            Assert.DoesNotContain("-- window", login);
            Assert.Equal("S0001", Device.Run(() => Presentation.Utils.Utils.PreferenceUtils.GetString(Application.Context, "StoreId", "")));
        }

        [Fact]
        public void ChangeStoreRefusesAnEmptyStoreId()
        {
            app.SignIn();
            // Choosing manual entry and confirming without typing an id must keep the user on
            // store selection with a prompt.
            app.Do("tap Data", "tap Change store", "tap storeSelectionSpinner", "tap Enter store ID...", "tap Confirm", "tap OK");
            string shown = app.Do("screen");
            Assert.Contains("== StoreSelectionActivity", shown);
            Assert.Contains("Enter the store ID", shown);
            app.Do("tap OK", "back");
        }

        [Fact]
        public void ReloadMasterDataRefillsTheDatabase()
        {
            app.SignIn();
            // The row count is taken before the table is emptied, so replication can be checked to
            // restore exactly that many rows; the non-zero check proves there was something to
            // restore.
            object items = Execute("select count(*) from ITEMTABLE");
            Execute("delete from ITEMTABLE");
            app.Do("tap Data", "tap Reload master data", "tap Replicate", "wait");
            Assert.DoesNotContain("-- window", app.Do("screen"));
            // The count comes back boxed as a long, hence the 0L literal.
            Assert.NotEqual(0L, items);
            Assert.Equal(items, Execute("select count(*) from ITEMTABLE"));
        }

        [Fact]
        public void FailedReplicationSaysWhy()
        {
            app.Do("start LoginActivity");
            Device.Run(() =>
            {
                // The web service is pointed at a loopback address on port 1 before the replicate
                // menu item is selected, and the test expects that replication to fail with an
                // explanation on screen.
                ServiceUtils.InitWebService("", ServiceUtils.AppType.IS, "http://127.0.0.1:1/LSOmniService/appjson.svc", "", 0, "en");
                Device.SelectMenuItem(Device.TopActivity, Presentation.Resource.Id.menu_replicate);
            });
            // WaitForIdle gets up to 60000 ms, one minute, for the failed request and its message
            // to settle.
            Device.WaitForIdle(60000);
            Assert.Contains("Something went wrong", app.Do("screen"));
            app.Do("tap OK");
            Assert.DoesNotContain("-- window", app.Do("screen"));
        }

        [Fact]
        public void TimedReplicationRunsEveryUpdateFrequencyAndFailsSilently()
        {
            app.Do("start LoginActivity");
            // replicationTimer is private, so it is read by reflection from the application
            // object; 60 * 60 * 1000 is 3,600,000 ms, an interval of one hour.
            var timer = (Timer)typeof(InventoryApplication).GetField("replicationTimer", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Application.Context);
            Assert.True(timer.Enabled);
            Assert.Equal(60 * 60 * 1000, timer.Interval);

            Device.Run(() =>
            {
                ServiceUtils.InitWebService("", ServiceUtils.AppType.IS, "http://127.0.0.1:1/LSOmniService/appjson.svc", "", 0, "en");
                // Invoking the private elapsed handler with the timer as sender fires one
                // replication at once, and with the service unreachable it must leave no window on
                // screen.
                typeof(InventoryApplication).GetMethod("ReplicationTimerOnElapsed", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(Application.Context, new object[] { timer, null });
            });
            Device.WaitForIdle(60000);
            Assert.DoesNotContain("-- window", app.Do("screen"));
        }

        [Fact]
        public void LoginScreenSaysWhyLoginIsOff()
        {
            // Clearing the flag on the device makes the login screen treat the initial replication
            // as not done.
            Device.Run(() => AppData.InitialReplicationDone = false);
            string login = app.Do("start LoginActivity", "wait", "screen");
            Assert.Contains("#TheLicence \"No licence found\"", login);
            Assert.Contains("#LoginButton \"Login\" disabled", login);

            // Another login screen of the same run keeps the refusal.
            string again = app.Do("start LoginActivity", "type UserName 1001", "type Password 1234", "tap LoginButton", "wait");
            // Typing credentials and tapping the disabled button must not reach the menu.
            Assert.DoesNotContain("MenuActivity", again);
            Assert.Contains("#TheLicence \"No licence found\"", again);
            Assert.Contains("#LoginButton \"Login\" disabled", again);
        }

        [Fact]
        public void WrongPasswordIsRefusedWithAMessage()
        {
            app.SignIn();
            // WrongLogin returns the login result, so false means the login was refused.
            Assert.False(WrongLogin(out string shown));
            Assert.Contains("Wrong user name or password.", shown);
        }

        [Fact]
        public void AutoLogoffAfterTheTerminalTimeout()
        {
            app.SignIn();
            app.Do("start WhoAmIActivity Caption=Me");
            var timer = (Timer)typeof(InventoryApplication).GetField("autoLogoffTimer", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Application.Context);
            Assert.True(timer.Enabled);
            // 10 * 60 * 1000 is 600,000 ms, ten minutes; the handler is then invoked directly
            // instead of waiting that long.
            Assert.Equal(10 * 60 * 1000, timer.Interval);

            // What the timer does when the terminal's minutes pass untouched.
            typeof(InventoryApplication).GetMethod("AutoLogoffTimerOnElapsed", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(Application.Context, new object[] { timer, null });
            Device.WaitForIdle(60000);
            Assert.Contains("== LoginActivity", app.Do("screen"));
            // After the log-off the timer must be stopped, so it does not fire again on the login
            // screen.
            Assert.False(timer.Enabled);
        }

        [Fact]
        public void DataMenuShowsWhoAmIAndTheDataRetrieved()
        {
            app.SignIn();
            string me = app.Do("tap Data", "tap Who am I");
            Assert.Contains("\"Store ID: S0001\"", me);
            Assert.Contains("\"Staff: Anna Berg\"", me);
            string retrieved = app.Do("back", "tap Data retrieved");
            Assert.Contains("== DataRetrievalActivity", retrieved);
            Assert.Contains("#ItemTitle \"Items\"", retrieved);
            Assert.Contains("The database will be maintained.", app.Do("back", "tap Maintain database"));
            app.Do("tap OK");
        }

        [Fact]
        public void ErrorLogListsTheLoggedErrorsAndSendsThem()
        {
            app.SignIn();
            // The refused login writes the InvalidLogin entry that the log screen is expected to
            // list.
            WrongLogin(out _);
            string log = app.Do("start ErrorLogActivity");
            Assert.Contains("InvalidLogin", log);
            Assert.Contains("InvalidLogin", app.Do("tap txtBody"));
            app.Do("tap Close");
            // Neither send action may leave an "error:" text in the dump.
            Assert.DoesNotContain("error:", app.Do("menu Send log", "menu Send database"));
        }

        [Fact]
        public void ErrorLogListsConnectionFailuresAndFailedLookups()
        {
            app.SignIn();
            // The unknown-barcode lookup and the offline replication each add an entry that the
            // error log must then list.
            app.Do("tap Item card", "wait", "scan 4000000000000", "wait", "tap OK", "wait");
            app.Do("start LoginActivity", "wait");
            app.Offline("menu Replicate", "wait", "tap OK", "wait");
            string log = app.Do("menu Error log");
            Assert.Contains("Connection refused (127.0.0.1:9)", log);
            Assert.Contains("No item 4000000000000", log);
        }

        private bool WrongLogin(out string shown)
        {
            // The login runs as a task because its message must be dismissed before it can finish.
            // The screen is captured once the device is idle, OK is tapped, and only then is the
            // task awaited for up to a minute; if it is still blocked, the check fails and shows
            // the current screen.
            Task<bool> login = Device.Run(() => new UserModel(Application.Context).Login("1001", "wrong", false));
            Device.WaitForIdle(60000);
            shown = app.Do("screen");
            app.Do("tap OK");
            Assert.True(login.Wait(60000), "the login's message is still open: " + app.Do("screen"));
            return login.Result;
        }

        private string WriteConfig(string xml)
        {
            // The path comes from the Android environment through Device.Run; the folder is
            // created if missing, and any existing settings.xml is overwritten.
            string folder = Device.Run(() => Path.Combine(Android.OS.Environment.ExternalStorageDirectory.AbsolutePath, "MelriVik"));
            Directory.CreateDirectory(folder);
            string file = Path.Combine(folder, "settings.xml");
            File.WriteAllText(file, xml);
            return file;
        }

        private object Execute(string sql)
        {
            // Each query opens its own connection to the app's database and disposes it
            // afterwards; ExecuteScalar returns only the first column of the first row.
            using (var connection = new SqliteConnection(SqliteHelper.DatabaseConnectionString()))
            {
                connection.Open();
                using (SqliteCommand command = connection.CreateCommand())
                {
                    command.CommandText = sql;
                    return command.ExecuteScalar();
                }
            }
        }
    }
}
