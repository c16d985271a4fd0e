/*
 * Starts AndroidHost.dll as a child process with a fresh data folder, so the app boots as a new
 * install. It types `screen` and then `quit` on the host's input, and reads all of its output
 * within two minutes. The output must show the splash screen and then, after the echoed `>
 * screen`, the settings screen with its URL field; the data folder is deleted whatever the
 * outcome.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Threading.Tasks;
using Xunit;

namespace Tests
{
    // The app's start on the device host (stubs/AndroidHost), run as the user runs it.
    public class AppStartTests
    {
        [Fact]
        public async Task SplashLeadsToTheSettingsScreenOnANewInstall()
        {
            string data = Directory.CreateTempSubdirectory("appstart").FullName;
            var start = new ProcessStartInfo(Environment.GetEnvironmentVariable("DOTNET_HOST_PATH") ?? "dotnet")
            {
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                RedirectStandardError = true
            };
            start.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "AndroidHost.dll"));
            start.ArgumentList.Add("--data");
            start.ArgumentList.Add(data);
            try
            {
                using (Process host = Process.Start(start))
                {
                    // Standard error is drained from the start, so a full error pipe cannot stall
                    // the host while standard output is read to its end; its text only adds to the
                    // failure message.
                    Task<string> errors = host.StandardError.ReadToEndAsync();
                    host.StandardInput.WriteLine("screen");
                    host.StandardInput.WriteLine("quit");
                    // The read ends only when the host closes its output after `quit`; WaitAsync
                    // throws a TimeoutException if that takes longer than two minutes.
                    string shown = await host.StandardOutput.ReadToEndAsync().WaitAsync(TimeSpan.FromMinutes(2));
                    int asked = shown.IndexOf("> screen");
                    Assert.True(shown.Contains("== InventorySplashActivity") && asked >= 0, shown + await errors);
                    // The screen the host shows when asked, once the start has settled.
                    string last = shown.Substring(asked);
                    Assert.Contains("== GeneralSettingsActivity", last);
                    Assert.Contains("#edtUrl", last);
                }
            }
            finally
            {
                Directory.Delete(data, true);
            }
        }
    }
}
