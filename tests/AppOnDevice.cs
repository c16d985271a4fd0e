using System;
using System.IO;
using System.Threading.Tasks;
using Android.App;
using Android.Stub;
using AndroidHost;
using MelriVik.Omni.Infrastructure.Data.SQLite.DB;
using Presentation.Activities.Base;
using Presentation.Models;
using Xunit;
using ServiceUtils = MelriVik.Omni.Infrastructure.Data.Omniservice.Utils.Utils;

namespace Tests
{
    [CollectionDefinition("Device", DisableParallelization = true)]
    public class DeviceCollection : ICollectionFixture<AppOnDevice>
    {
    }

    // The app booted in this test process on the device stand-in, set up on its settings screen against its own
    // back-office stand-in. The licence service refuses every terminal, so the tests sign in through the app's
    // UserModel, behind the login screen's licence check.
    public sealed class AppOnDevice : IDisposable
    {
        private readonly StringWriter output = new StringWriter();
        private readonly Host host;
        private readonly string files;

        public ClientTests.Server Server { get; }

        public string ServiceUrl => Server.Url + "/LSOmniService/appjson.svc";

        public AppOnDevice()
        {
            Server = new ClientTests.Server();
            host = new Host(Directory.CreateTempSubdirectory("device").FullName, output);
            host.Boot();
            files = Device.Run(() => Application.Context.FilesDir.AbsolutePath);
            Do("type edtUrl " + ServiceUrl, "type edtStore S0001", "type edtTerminal T0001", "back", "tap Yes", "wait");
        }

        // The user's actions as the host takes them; what they changed on the screen.
        public string Do(params string[] lines)
        {
            return Run(ServiceUrl, lines);
        }

        // The same with the back office out of reach.
        public string Offline(params string[] lines)
        {
            return Run("http://127.0.0.1:9/LSOmniService/appjson.svc", lines);
        }

        private string Run(string serviceUrl, string[] lines)
        {
            // Other test classes point the process-wide database folder and service elsewhere.
            SqliteHelper.DatabaseFolder = files;
            ServiceUtils.InitWebService("", ServiceUtils.AppType.IS, serviceUrl, "", 0, "en");
            output.GetStringBuilder().Clear();
            foreach (string line in lines)
            {
                host.Execute(line);
            }
            return output.ToString();
        }

        // Signs in as the login screen does once its licence check allows it, and opens the menu.
        public string SignIn(string staffId = "1001", string password = "1234")
        {
            Do("start LoginActivity");
            Task<bool> login = Device.Run(() => new UserModel(Application.Context).Login(staffId, password, false));
            Device.WaitForIdle(60000);
            Assert.True(login.Result, "sign-in refused: " + Do("screen"));
            Device.Run(() => (Device.TopActivity as InventoryActivity)?.LoggedIn());
            return Do("start MenuActivity");
        }

        public void Dispose()
        {
            Server.Dispose();
        }
    }
}
