/*
 * Polls a server in the background every five seconds and reports whether it answered through the
 * static HostChange event. Start launches the loop on a thread-pool task, and that loop creates
 * the shared cancellation source that Stop cancels to end it. Each tick calls Ping, treating a
 * non-empty result as online and an LSOmniException as offline.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using MelriVik.Omni.Domain.DataModel.Base;

namespace MelriVik.Omni.Infrastructure.Data.Omniservice.Utils
{

    public static class HostReachability
	{
        public delegate void OnHostStatusChangeEventHandler(bool online);

        public static event OnHostStatusChangeEventHandler HostChange;

        public static CancellationTokenSource CancellationToken { get; set; }

        public static void Start()
        {
            Task.Run(() => Timer());
        }

        private static async Task Timer()
        {
            CancellationToken = new CancellationTokenSource();
            while (!CancellationToken.IsCancellationRequested)
            {
                try
                {
                    CancellationToken.Token.ThrowIfCancellationRequested();

                    // The continuation runs even when the delay is cancelled, so it rechecks the
                    // token before pinging; any other exception it throws surfaces at this await
                    // and is swallowed below, keeping the loop alive.
                    await Task.Delay(5000, CancellationToken.Token)
                        .ContinueWith(arg =>
                        {
                            if (!CancellationToken.Token.IsCancellationRequested)
                            {
                                CancellationToken.Token.ThrowIfCancellationRequested();

                                try
                                {
                                    string hostname = Ping();
                                    if (HostChange != null)
                                    {
                                        // A non-empty name reports online, while an empty string
                                        // reports offline.
                                        HostChange(hostname.Length > 0);
                                    }

                                }
                                catch (LSOmniException)
                                {
                                    if (HostChange != null)
                                        HostChange(false);
                                }
                            }
                        });
                }
                catch (Exception) { }// suppress any exception when exiting app
            }
        }

        /// <summary>
        /// Has no effect until the background loop has created its cancellation source.
        /// </summary>
        public static void Stop()
        {
            if (CancellationToken != null)
            {
                CancellationToken.Cancel();
            }
        }

        static string Ping()
        {
            return new Utils().PingServer();
        }

        public static string HostName = "http://service-host.example/LSOmniService/loyjson.svc";
	}
}
