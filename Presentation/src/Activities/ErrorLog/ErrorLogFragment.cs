/*
 * Lists stored log entries filtered by a level kept as an int preference under "LogLevelDisplay",
 * which defaults to Error, and opens a dialog with an entry's message and stack trace when it is
 * tapped. The options menu offers two ways to share data. One copies the SQLite database into the
 * app's external files directory and then shares that copy. The other writes the currently loaded
 * entries to a text file and then shares it. A popup changes the level, saves it, refreshes the
 * menu title and reloads the list. The logs field links loading to the text export, and each share
 * step relies on the write step that runs just before it.
 */
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using MelriVik.Omni.Domain.DataModel.Base.Log;
using Presentation.Activities.Base;
using Presentation.Adapters;
using Presentation.Models;
using Presentation.Utils;
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using AlertDialog = AndroidX.AppCompat.App.AlertDialog;
using AndroidX.AppCompat.Widget;
using AndroidX.RecyclerView.Widget;
using AndroidX.Core.Content;
using Android.Net;
using MelriVik.Omni.Infrastructure.Data.SQLite.DB;
using Java.Nio.Channels;
using Environment = System.Environment;
using PopupMenu = AndroidX.AppCompat.Widget.PopupMenu;
using ViewUtils = Presentation.Utils.Utils.ViewUtils;
using PreferenceUtils = Presentation.Utils.Utils.PreferenceUtils;

namespace Presentation.Activities.ErrorLog
{

    public class ErrorLogFragment : InventoryFragment, PopupMenu.IOnMenuItemClickListener
    {
        /// <summary>
        /// Holds the entries from the most recently completed load, which SaveTextLogs reads when
        /// it writes the text file.
        /// </summary>
        List<MelriVik.Omni.Domain.DataModel.Base.Log.Log> logs;
        ErrorLogAdapter adapter;
        LogModel logModel;
        RecyclerView itemLookupRecyclerView;

        public static ErrorLogFragment NewInstance()
        {
            return new ErrorLogFragment();
        }

		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
            HasOptionsMenu = true;
            logModel = new LogModel(Activity);

            var view = ViewUtils.Inflate(inflater, Resource.Layout.error_log_fragment_layout, null, true);

            itemLookupRecyclerView = view.FindViewById<RecyclerView>(Resource.Id.recyclerView);
			itemLookupRecyclerView.SetLayoutManager(new LinearLayoutManager(Activity));
            // HasFixedSize lets the list skip re-measuring itself when its item contents change.
            itemLookupRecyclerView.HasFixedSize = true;
			itemLookupRecyclerView.AddItemDecoration(new DefaultItemDecoration(Activity));
            // The adapter calls ItemClicked with the tapped entry.
            adapter = new ErrorLogAdapter(ItemClicked);
			itemLookupRecyclerView.SetAdapter(adapter);
			LoadLogs();

			return view;
		}

        /// <summary>
        /// This runs from OnCreateView and again from OnMenuItemClick; neither caller waits for it,
        /// so the list fills in whenever GetLogs completes.
        /// </summary>
        async void LoadLogs()
        {
            // The enum is stored as its int value, and Error is used when the preference has never
            // been set.
            var filter = (LogLevel)(PreferenceUtils.GetInt(Activity, "LogLevelDisplay", (int)LogLevel.Error));
            logs = await logModel.GetLogs(filter);
            // logs stays null until this line runs; SaveTextLogs treats a null list as empty, so
            // sending the text log before the first load finishes writes no entries.
            adapter.SetItems(logs);
		}

        void ItemClicked(MelriVik.Omni.Domain.DataModel.Base.Log.Log log)
        {
            var dialog = new AlertDialog.Builder(Activity);
            dialog.SetTitle(log.TimeStamp.ToString("F"));
            dialog.SetMessage(log.Message + Environment.NewLine + Environment.NewLine + log.Stacktrace);
            // The handler is empty, so the button only dismisses the dialog.
            dialog.SetPositiveButton(Resource.String.close, (object sender, DialogClickEventArgs args) => { });
            dialog.Show();
        }

		public override void OnCreateOptionsMenu(IMenu menu, MenuInflater inflater)
		{
			base.OnCreateOptionsMenu(menu, inflater);
			inflater.Inflate(Resource.Menu.send_logs, menu);
            inflater.Inflate(Resource.Menu.loglevel_logs, menu);

            // The level maps to a title: Debug shows debug, Information shows information, and any
            // other value, including the default Error, shows all. OnMenuItemClick maps all back
            // to Error.
            var filter = (LogLevel)(PreferenceUtils.GetInt(Activity, "LogLevelDisplay", (int)LogLevel.Error));
            var title = GetString(Resource.String.all);
            if (filter == LogLevel.Debug)
                title = GetString(Resource.String.debug);
            else if (filter == LogLevel.Information)
                title = GetString(Resource.String.information);

            menu.FindItem(Resource.Id.log_level_logs).SetTitle(title);
		}

		public override bool OnOptionsItemSelected(IMenuItem item)
		{
            var itemId = item.ItemId;
            if (itemId == Resource.Id.menu_send_logs)
            {
                // CopyDatabase must run first because SendDatabase shares the file that it writes.
                // If the copy is skipped, the share points at whatever file is already there.
                CopyDatabase();

                SendDatabase();
                return true;
            }
            else if (itemId == Resource.Id.log_level_logs)
			{
                // The popup is anchored to the level menu item's on-screen view and aligned to the
                // right.
                var popup = new PopupMenu(Activity, Activity.FindViewById(Resource.Id.log_level_logs), (int)GravityFlags.Right);
                popup.SetOnMenuItemClickListener(this);

                popup.Menu.Add(Resource.String.debug);
                popup.Menu.Add(Resource.String.information);
                popup.Menu.Add(Resource.String.all);
                popup.Show();
            }
            else if (itemId == Resource.Id.menu_send_logcat)
            {
                SaveTextLogs();

                SendEmail();

                return true;
            }
			return base.OnOptionsItemSelected(item);
		}

        public bool OnMenuItemClick(IMenuItem item)
		{
			// The popup items were added from string resources, so their titles are matched
			// against those same strings. Any other title, including all, leaves the filter at
			// Error.
			var title = (item).ToString();
            var filter = LogLevel.Error;
            if (title == GetString(Resource.String.debug))
                filter = LogLevel.Debug;
			else if (title == GetString(Resource.String.information))
                filter = LogLevel.Information;

            PreferenceUtils.SetInt(Activity, "LogLevelDisplay", (int)filter);
			((InventoryActivity)Activity).InvalidateOptionsMenu();
			LoadLogs();
			return true;
		}

        void SaveTextLogs()
        {
            var path = Path.Combine(Activity.GetExternalFilesDir(null).Path, "android_logs.txt");

            // The old file is deleted first, so the writer opened in append mode below always
            // starts from an empty file.
            if (File.Exists(path))
                File.Delete(path);
            
            using (StreamWriter writer = new StreamWriter(path, true))
            {
                var stringBuilder = new StringBuilder();
                foreach (var log in logs ?? new List<MelriVik.Omni.Domain.DataModel.Base.Log.Log>())
                {
                    // Each entry is written as its timestamp line, its message and a blank line,
                    // then the stack trace only when it is non-empty, then a dashed separator
                    // line.
                    stringBuilder.Append(log.TimeStamp.ToString("F") + Environment.NewLine + log.Message + Environment.NewLine + Environment.NewLine);
                    if (!string.IsNullOrEmpty(log.Stacktrace))
                        stringBuilder.Append(log.Stacktrace + Environment.NewLine + Environment.NewLine + Environment.NewLine);

                    stringBuilder.Append("------------------------------------------------------" + Environment.NewLine + Environment.NewLine + Environment.NewLine);
                }

                writer.Write(stringBuilder.ToString());
            }
        }

        void SendDatabase()
        {
            // The file shared here is the copy made by CopyDatabase in the external files
            // directory, not the database at SqliteHelper.DatabaseFilePath.
            var databasePath = Path.Combine(Activity.GetExternalFilesDir(null).Path, "MobilePos.db3");

            Intent sendIntent = new Intent(Intent.ActionSend);
            Java.IO.File toSend = new Java.IO.File(databasePath);
            // GetUriForFile throws if the authority does not match a FileProvider declared by the
            // app, or if the file lies outside the paths that provider exposes.
            Android.Net.Uri uri = FileProvider.GetUriForFile(Activity, "com.melrivik.inventory.android", toSend);
            sendIntent.PutExtra(Intent.ExtraSubject, "Logger");
            sendIntent.PutExtra(Intent.ExtraStream, uri);
            // The message/rfc822 type limits the chooser to apps that handle email messages.
            sendIntent.SetType("message/rfc822");
            var toShow = Intent.CreateChooser(sendIntent, "Send mail...");
            // This grants the chosen app read access to the content URI. SetFlags replaces any
            // flags already set on the chooser intent.
            toShow.SetFlags(ActivityFlags.GrantReadUriPermission);
            Activity.StartActivity(toShow);
        }

        void SendEmail()
        {
            var path = Path.Combine(Activity.GetExternalFilesDir(null).Path, "android_logs.txt");

            Intent sendIntent = new Intent(Intent.ActionSend);
            Java.IO.File toSend = new Java.IO.File(path);
            // Read permission is first cleared for everyone and then granted back to the owner
            // only.
            toSend.SetReadable(false, false);
            toSend.SetReadable(true, true);

            Android.Net.Uri uri = FileProvider.GetUriForFile(Activity, "com.melrivik.inventory.android", toSend);
            sendIntent.PutExtra(Intent.ExtraSubject, "Logger");
            sendIntent.PutExtra(Intent.ExtraStream, uri);
            sendIntent.SetType("message/rfc822");
            var toShow = Intent.CreateChooser(sendIntent, "Send mail...");
            toShow.SetFlags(ActivityFlags.GrantReadUriPermission);
            Activity.StartActivity(toShow);
        }

        void CopyDatabase()
        {
            Java.IO.File externalFilesDir = Activity.GetExternalFilesDir(null);
            // When the external files directory is not writable, nothing is copied and no existing
            // copy is removed.
            if (externalFilesDir.CanWrite())
            {
                string currentDBPath = "MobilePos.db3";
                Java.IO.File currentDB = new Java.IO.File(SqliteHelper.DatabaseFilePath);
                Java.IO.File backupDB = new Java.IO.File(externalFilesDir, currentDBPath);

                // The previous copy is removed before the source is checked, so a missing database
                // leaves no stale copy behind.
                if (backupDB.Exists()) backupDB.Delete();

                if (currentDB.Exists())
                {
                    FileChannel src = new Java.IO.FileInputStream(currentDB).Channel;
                    FileChannel dst = new Java.IO.FileOutputStream(backupDB).Channel;
                    // TransferFrom copies src.Size() bytes into dst starting at position 0, which
                    // duplicates the whole database file.
                    dst.TransferFrom(src, 0, src.Size());
                    src.Close();
                    dst.Close();
                }
            }
        }

		/// <summary>
		/// This returns true only when the storage state equals MediaMounted, meaning mounted with
		/// read and write access. A read-only mount returns false.
		/// </summary>
		public bool IsExternalStorageWritable()
		{
			string state = Android.OS.Environment.ExternalStorageState;
			if (Android.OS.Environment.MediaMounted.Equals(state))
				return true;
			return false;
		}
    }
}
