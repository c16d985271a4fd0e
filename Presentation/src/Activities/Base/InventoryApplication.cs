/*
 * Application object that owns two app-wide timers and runs data replication. Login starts the
 * auto-logoff timer, ScreenTouched restarts it and Logoff stops it; when it elapses it broadcasts
 * the logoff action that InventoryActivity handles. Replicate uses AppData.IsReplicating to skip
 * overlapping runs and announces start and end by broadcast. It runs the replicator on a worker
 * task while CheckDBStatus polls progress, then reloads the terminal and reports failures as a
 * ReplicationError broadcast. OnCreate also points the SQLite folder at app storage and logs
 * unhandled exceptions.
 */
using Android.App;
using Android.Runtime;
using Presentation.Utils;
using Presentation.Utils.Utils;
using System;
using System.Timers;
using MelriVik.Omni.Infrastructure.Data.Replication.Inventory;
using Presentation.Models;
using MelriVik.Omni.Domain.DataModel.Base;
using MelriVik.Omni.Domain.DataModel.Base.Log;
using MelriVik.Omni.Domain.DataModel.Base.Setup;
using System.Threading.Tasks;
using MelriVik.Omni.Domain.DataModel.Inventory;
using MelriVik.Omni.Domain.DataModel.Inventory.DataSyncs;
using static MelriVik.Omni.Infrastructure.Data.Replication.Inventory.Main;

namespace Presentation.Activities.Base
{
    [Application]
    public class InventoryApplication : Application
    {
        private Timer autoLogoffTimer;
        private Timer replicationTimer;

        /// <summary>
        /// Both constructors call Init, so the timers exist before any Login or replication call.
        /// The IntPtr constructor is the one the Android runtime uses to wrap an existing Java
        /// instance.
        /// </summary>
        public InventoryApplication()
        {
            Init();
        }

        protected InventoryApplication(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
            Init();
        }

        private void Init()
        {
            autoLogoffTimer = new Timer();
            replicationTimer = new Timer();
        }

        /// <summary>
        /// The timeout is in minutes, and 0 leaves the timer off. Example: 10 gives 10 × 1000 × 60
        /// = 600000 ms. A System.Timers.Timer repeats by default, so the logoff broadcast is sent
        /// every interval until Logoff stops it.
        /// </summary>
        public void Login(int autologoffTimeout)
        {
            if (autologoffTimeout == 0)
                return;

            autoLogoffTimer.Interval = autologoffTimeout * 1000 * 60;

            // Login and Logoff go in pairs: each Login adds this handler once and each Logoff
            // removes it once.
            autoLogoffTimer.Elapsed += AutoLogoffTimerOnElapsed;
            autoLogoffTimer.Start();
        }

        public void Logoff()
        {
            autoLogoffTimer.Elapsed -= AutoLogoffTimerOnElapsed;
            autoLogoffTimer.Stop();
        }

        /// <summary>
        /// Raised on a thread-pool thread. It only broadcasts; the resumed activity performs the
        /// logoff.
        /// </summary>
        private void AutoLogoffTimerOnElapsed(object sender, ElapsedEventArgs elapsedEventArgs)
        {
            Utils.Utils.BroadcastUtils.SendBroadcast(this, "Com.Melrivik.Omni.Pos.Logoff");
        }

        /// <summary>
        /// Stop followed by Start restarts the countdown from the full interval. When the timer is
        /// not running, before Login or after Logoff, a touch changes nothing.
        /// </summary>
        public void ScreenTouched()
        {
            if (autoLogoffTimer.Enabled)
            {
                autoLogoffTimer.Stop();
                autoLogoffTimer.Start();
            }
        }

        public override void OnCreate()
        {
            base.OnCreate();
            // Points the SQLite database folder at the app's private files directory before any
            // database access.
            MelriVik.Omni.Infrastructure.Data.SQLite.DB.SqliteHelper.DatabaseFolder = FilesDir.AbsolutePath;
            // The three handlers only log; they never mark an exception as handled or observed.
            AndroidEnvironment.UnhandledExceptionRaiser += Android_UnhandledExceptionHandler;
            AppDomain.CurrentDomain.UnhandledException += HandleExceptions;
            System.Threading.Tasks.TaskScheduler.UnobservedTaskException += TaskScheduler_UnobservedTaskException;
        }

        public override void OnTerminate()
        {
            // Removes the subscriptions made in OnCreate.
            AndroidEnvironment.UnhandledExceptionRaiser -= Android_UnhandledExceptionHandler;
            AppDomain.CurrentDomain.UnhandledException -= HandleExceptions;
            System.Threading.Tasks.TaskScheduler.UnobservedTaskException -= TaskScheduler_UnobservedTaskException;
            base.OnTerminate();
        }

        private void Android_UnhandledExceptionHandler(object sender, RaiseThrowableEventArgs e)
        {
            Logger.Log(LogLevel.Error, e.Exception);
        }

        private void HandleExceptions(object sender, System.UnhandledExceptionEventArgs e)
        {
            Logger.Log(LogLevel.Error, (Exception)e.ExceptionObject);
        }

        private void TaskScheduler_UnobservedTaskException(object sender, System.Threading.Tasks.UnobservedTaskExceptionEventArgs e)
        {
            Logger.Log(LogLevel.Error, e.Exception);
        }

        /// <summary>
        /// The UpdateFrequency preference is in minutes, and 0 or a missing value means no periodic
        /// replication. Example: 30 gives 1800000 ms, and each elapse runs a fromFunctions
        /// replication.
        /// </summary>
        public void StartReplicationTimer()
        {
            int updateFrequency = PreferenceUtils.GetInt(this, "UpdateFrequency", 0);
            if (updateFrequency == 0)
                return;

            replicationTimer.Interval = updateFrequency * 1000 * 60;

            replicationTimer.Elapsed += ReplicationTimerOnElapsed;
            replicationTimer.Start();
        }

        /// <summary>
        /// Periodic runs pass false, so their failures are not broadcast as ReplicationError.
        /// </summary>
        private async void ReplicationTimerOnElapsed(object sender, ElapsedEventArgs elapsedEventArgs)
        {
            await Replicate(ReplicationType.fromFunctions, false);
        }
        
        /// <summary>
        /// Fire-and-forget wrapper for callers that cannot await; errors are broadcast because the
        /// default showErrorOnFailure is used.
        /// </summary>
        public async void StartReplication(ReplicationType type)
        {
            await Replicate(type);
        }

        /// <summary>
        /// Returns at once when a run is already in progress, so a timer tick or manual start
        /// during a run is skipped.
        /// </summary>
        public async Task Replicate(ReplicationType type, bool showErrorOnFailure = true)
        {
            if (AppData.IsReplicating)
                return;

            // The flag is set before CheckDBStatus starts, because its polling loop continues only
            // while the flag is true.
            AppData.IsReplicating = true;
            Utils.Utils.BroadcastUtils.SendBroadcast(Application.Context, "Com.Melrivik.Omni.Pos.ReplicationStarted");
            CheckDBStatus();
            Main replicator = new Main("", "", 10);
            string storeId = PreferenceUtils.GetString(this, "StoreId", "");
            string terminalId = PreferenceUtils.GetString(this, "TerminalId", "");
            int batchSize = PreferenceUtils.GetInt(this, "BatchSize", 0);
            string appId = PreferenceUtils.GetString(Context, "ReplicationGuid", "");

            Exception replicationError = null;
            // Errors from ReplicateAll are caught and kept, so the terminal reload, the end
            // broadcast and clearing the flag happen whether or not the run failed.
            await Task.Run(() =>
            {
                try
                {
                    replicator.ReplicateAll(appId, storeId, terminalId, "", batchSize, type);
                }
                catch (Exception e)
                {
                    replicationError = e;
                }
            });

            // Terminal data in AppData is reloaded even after a failed run.
            await LoadTerminal();
            
            Utils.Utils.BroadcastUtils.SendBroadcast(Application.Context, "Com.Melrivik.Omni.Pos.ReplicationEnded");
            // Clearing the flag also ends the CheckDBStatus loop after its current 500 ms wait.
            AppData.IsReplicating = false;

            // The innermost exception is logged. An InventoryException is mapped to a message
            // resource and log level. Any other exception gets the generic text, except a wrong
            // user name or password status, which gets its own message.
            if (showErrorOnFailure && replicationError != null)
            {
                replicationError = BaseModel.GetInnerException(replicationError);
                BaseModel.LogException(replicationError);
                if (replicationError is InventoryException)
                {
                    var exception = replicationError as InventoryException;
                    LogLevel level = LogLevel.Error;
                    int errorMessage = BaseModel.GetErrorMessageResource(exception, ref level);
                    Logger.Log(level, exception);
                    SendBroadcast("ReplicationError", GetString(errorMessage));
                }
                else
                {
                    string message = GetString(Resource.String.ErrorMessageGeneric);

                    if (replicationError is LSOmniException && (replicationError as LSOmniException).StatusCode == StatusCode.UserNameOrPasswordIsWrong)
                    {
                        message = GetString(Resource.String.ErrorMessageWrongusernamePassword);
                    }

                    SendBroadcast("ReplicationError", message);
                }
            }
        }

        /// <summary>
        /// Reads the terminal and store ids saved in preferences and replaces AppData.Terminal with
        /// the result.
        /// </summary>
        private async Task LoadTerminal()
        {
            string terminalId = PreferenceUtils.GetString(Context, "TerminalId", "");
            string storeId = PreferenceUtils.GetString(Context, "StoreId", "");

            AppData.Terminal = await new TerminalModel(null).GetTerminal(terminalId, storeId);
        }

        /// <summary>
        /// Reads the latest data sync record and, unless it is the CalculatingStats step, puts "Id
        /// Count/TotalCount" (for example "Items 500/2000") into the LastSyncMessage format. It
        /// broadcasts the result and stores it in AppData.LastReplicationMessage for activities
        /// resumed mid-run. After 500 ms it calls itself again while IsReplicating is true.
        /// </summary>
        private async void CheckDBStatus()
        {
            DataSyncModel dataSyncModel = new DataSyncModel(Context);
            await Task.Run(async () =>
            {
                var dataSync = await dataSyncModel.DataSyncGetLast();
                if (dataSync != null)
                {
                    if (dataSync.Id != DataSyncCode.CalculatingStats.ToString())
                    {
                        string message = string.Format(GetString(Resource.String.LastSyncMessage), dataSync.Id + " " + dataSync.Count.ToString() + "/" + dataSync.TotalCount.ToString());
                        AppData.LastReplicationMessage = message;

                        SendBroadcast("Com.Melrivik.Omni.Pos.ReplicationStatusUpdated", message);
                    }
                }

                System.Threading.Thread.Sleep(500);
                if (AppData.IsReplicating)
                {
                    CheckDBStatus();
                }
            });
        }

        /// <summary>
        /// Logs the message before broadcasting it with the given action.
        /// </summary>
        private void SendBroadcast(string action, string message)
        {
            LogUtils.Log(message);
            Utils.Utils.BroadcastUtils.SendBroadcast(Context, action, message);
        }
    }
}
