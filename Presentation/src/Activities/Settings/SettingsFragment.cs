/*
 * Settings screen for an inventory app: it loads stored preferences into edit fields on resume,
 * writes them back on pause, and offers buttons to clear or update the local SQLite database, ping
 * the configured service, and import settings from XML files. Config import runs from LoadConfig,
 * or from the document picker through OnActivityResult, into SelectFromConfig, which merges parsed
 * SettingsConfig objects. ProcessConfig then asks for confirmation and copies the values into the
 * edit fields, and they reach preferences only at the next OnPause. Edits to the store, terminal,
 * URL or key fields set urlChanged, which GoBack uses to offer clearing the database before
 * leaving.
 */
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Text;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.App;
using MelriVik.Omni.Domain.DataModel.Base.Log;
using MelriVik.Omni.Domain.DataModel.Base.Setup;
using MelriVik.Omni.GUIExtensions.Android.Dialog;
using MelriVik.Omni.Infrastructure.Data.SQLite.DB;
using MelriVik.Omni.Infrastructure.Data.SQLite.Inventory;
using Presentation.Activities.Base;
using Presentation.Dialogs;
using Presentation.Utils;
using Presentation.Utils.Utils;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Environment = System.Environment;
using System.Threading.Tasks;
using System.Xml.Serialization;
using ServiceUtils = MelriVik.Omni.Infrastructure.Data.Omniservice.Utils.Utils;
namespace Presentation.Activities.Settings
{
    /// <summary>
    /// Acts as its own listener for text changes, clicks, long clicks and spinner selections, and
    /// the handlers switch on the view id to tell the sources apart.
    /// </summary>
    public class SettingsFragment : InventoryFragment, ITextWatcher, View.IOnClickListener, View.IOnLongClickListener, AdapterView.IOnItemSelectedListener
    {
        /// <summary>
        /// Request code passed to StartActivityForResult for the XML picker and checked again in
        /// OnActivityResult.
        /// </summary>
        public const int PickFileResultCode = 0;
        /// <summary>
        /// Set by OnTextChanged for any watched field and cleared only by a ClearDB that actually
        /// ran; GoBack reads it to decide whether to prompt.
        /// </summary>
        bool urlChanged;
        /// <summary>
        /// Never cleared in this class, so while it is true each OnResume repeats
        /// LoadConfig(false).
        /// </summary>
        bool loadConfigOnStartUp;

        /// <summary>
        /// Localized log level names in spinner order; OnItemSelected maps a position back to a
        /// LogLevel through this list.
        /// </summary>
        List<string> logStrings;

        EditText storeId;
        EditText terminalId;
        EditText updateFrequency;
        EditText batchSize;
        EditText url;        
        EditText timeout;
        EditText lsKey;
        TextView version;
        CheckBox debugMenu;
        Spinner logSpinner;
        Spinner languageSpinner;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // When the activity's intent sets FirstTimeConfig (GeneralSettingsFragment's pager gives
            // this fragment no arguments), OnResume tries to load XML config without a file picker.
            if (Activity.Intent.Extras != null)
                loadConfigOnStartUp = Activity.Intent.Extras.GetBoolean("FirstTimeConfig", false);

            var view = ViewUtils.Inflate(inflater, Resource.Layout.settings, null, true);
            
            storeId = view.FindViewById<EditText>(Resource.Id.edtStore);
            terminalId = view.FindViewById<EditText>(Resource.Id.edtTerminal);
            updateFrequency = view.FindViewById<EditText>(Resource.Id.edtUpdateFrequency);
            batchSize = view.FindViewById<EditText>(Resource.Id.edtBatchSize);
            url = view.FindViewById<EditText>(Resource.Id.edtUrl);
            timeout = view.FindViewById<EditText>(Resource.Id.edtTimeout);
            version = view.FindViewById<TextView>(Resource.Id.textVersion);
            lsKey = view.FindViewById<EditText>(Resource.Id.edtLsKey);
            languageSpinner = view.FindViewById<Spinner>(Resource.Id.spinnerLanguages);
            // Spinner positions match the indexes of LocaleUtils.SupportedLanguages, which
            // OnItemSelected relies on when it indexes that list by position.
            var langAdapter = new ArrayAdapter(Activity, Android.Resource.Layout.SimpleSpinnerItem, LocaleUtils.SupportedLanguages.Select(x => x.Name).ToList());
            langAdapter.SetDropDownViewResource(Android.Resource.Layout.SimpleSpinnerDropDownItem);
            languageSpinner.Adapter = langAdapter;
            var currentLanguage = LocaleUtils.GetLanguage(Activity);
            // Preselects the stored language by finding its index in SupportedLanguages; the
            // selection is made before this fragment is attached as the listener.
            languageSpinner.SetSelection(LocaleUtils.SupportedLanguages.IndexOf(LocaleUtils.SupportedLanguages.FirstOrDefault(x => x.Code == currentLanguage)), false);
            languageSpinner.OnItemSelectedListener = this;

            // The reload button has two actions: a click pings the service and a long press
            // unlocks the debug checkbox.
            var reload = view.FindViewById<Button>(Resource.Id.btnReloadConfig);
            reload.SetOnClickListener(this);
            reload.SetOnLongClickListener(this);
            view.FindViewById<Button>(Resource.Id.clearDB).SetOnClickListener(this);
            view.FindViewById<Button>(Resource.Id.btnUpdateDB).SetOnClickListener(this);
            view.FindViewById<Button>(Resource.Id.btnLoadConfig).SetOnClickListener(this);

            debugMenu = view.FindViewById<CheckBox>(Resource.Id.checkDebug);
            // The checkbox keeps its layout visibility until a long press on the reload button has
            // stored DebugSettingsEnabled once.
            if (PreferenceUtils.GetBool(Activity, "DebugSettingsEnabled", false))
            {
                debugMenu.Visibility = ViewStates.Visible;
            }

            logSpinner = view.FindViewById<Spinner>(Resource.Id.spinnerLogging);
            logStrings = Logger.GetLogLevelStrings(Activity);
            var logAdapter = new ArrayAdapter(Activity, Android.Resource.Layout.SimpleSpinnerItem, logStrings);
            logAdapter.SetDropDownViewResource(Android.Resource.Layout.SimpleSpinnerDropDownItem);
            logSpinner.Adapter = logAdapter;

            // The stored level defaults to Error; its localized string is looked up, and that
            // string's index in logStrings selects the spinner row.
            var logType = (LogLevel)PreferenceUtils.GetInt(Activity, "LogLevelLog", (int)LogLevel.Error);
            logSpinner.SetSelection(logStrings.IndexOf(Logger.GetLogLevelString(Activity, logType)), false);
            logSpinner.OnItemSelectedListener = this;
            
            return view;
        }

        public override void OnResume()
        {
            base.OnResume();

            var info = Activity.PackageManager.GetPackageInfo(Activity.PackageName, 0);

            // Fields are filled from preferences, with fixed defaults when nothing is stored. This
            // runs before the text watchers are added, so loading the values does not set
            // urlChanged.
            storeId.Text = PreferenceUtils.GetString(Activity, "StoreId", "S0001");
            terminalId.Text = PreferenceUtils.GetString(Activity, "TerminalId", "P0032");
            updateFrequency.Text = PreferenceUtils.GetInt(Activity, "UpdateFrequency", 60).ToString();
            batchSize.Text = PreferenceUtils.GetInt(Activity, "BatchSize", 10000).ToString();
            url.Text = PreferenceUtils.GetString(Activity, "Url", "http://demo.example/commerceservice/appjson.svc");
            timeout.Text = PreferenceUtils.GetInt(Activity, "Timeout", 60).ToString();
            // Package info supplies the version name and version code shown in the version text.
            version.Text = string.Format(GetString(Resource.String.SettingsVersion), info.VersionName) + Environment.NewLine + string.Format(GetString(Resource.String.SettingsBuild), info.VersionCode);
            debugMenu.Checked = PreferenceUtils.GetBool(Activity, "DebugSettings", false);
            lsKey.Text = PreferenceUtils.GetString(Activity, "LsKey", "");

            // Only these four fields are watched, so the numeric fields and the checkbox never
            // affect urlChanged.
            storeId.AddTextChangedListener(this);
            terminalId.AddTextChangedListener(this);
            url.AddTextChangedListener(this);
            lsKey.AddTextChangedListener(this);

            // With allowSelection false, a missing config folder or file shows nothing and offers
            // no picker.
            if (loadConfigOnStartUp)
            {
                LoadConfig(false);
            }
        }

        public override void OnPause()
        {
            // Removing the watchers here pairs with OnResume adding them again, so each field
            // holds only one registration per resume.
            storeId.RemoveTextChangedListener(this);
            terminalId.RemoveTextChangedListener(this);
            url.RemoveTextChangedListener(this);
            lsKey.RemoveTextChangedListener(this);

            // Nothing is saved unless all three numeric fields parse as Int32. For example, a
            // batch size of "10k" or an empty timeout skips the whole block, including the text
            // fields and the checkbox.
            var success = Int32.TryParse(updateFrequency.Text, out int updateFreq);
            var success2 = Int32.TryParse(batchSize.Text, out int batchSizeVar);
            var success3 = Int32.TryParse(timeout.Text, out int timeoutVar);

            if (success && success2 && success3)
            {
                PreferenceUtils.SetString(Activity, "StoreId", storeId.Text);
                PreferenceUtils.SetString(Activity, "TerminalId", terminalId.Text);
                PreferenceUtils.SetInt(Activity, "UpdateFrequency", updateFreq);
                PreferenceUtils.SetInt(Activity, "BatchSize", batchSizeVar);
                PreferenceUtils.SetString(Activity, "Url", url.Text);
                PreferenceUtils.SetInt(Activity, "Timeout", timeoutVar);
                PreferenceUtils.SetBool(Activity, "DebugSettings", debugMenu.Checked);
                PreferenceUtils.SetString(Activity, "LsKey", lsKey.Text);

                // Runs only after the save above has happened.
                AppData.ClearDebugSettings();
            }

            base.OnPause();
        }

        #region ITextWatcher

        public void AfterTextChanged(IEditable s)
        {
            
        }

        public void BeforeTextChanged(Java.Lang.ICharSequence s, int start, int count, int after)
        {
            
        }

        public void OnTextChanged(Java.Lang.ICharSequence s, int start, int before, int count)
        {
            // Fires for any watched field, not only the URL, and also when code assigns Text while
            // the watchers are attached, as ProcessConfig does.
            urlChanged = true;    
        }

        #endregion

        #region AdapterView.IOnItemSelectedListener

        public void OnItemSelected(AdapterView parent, View view, int position, long id)
        {
            // Both spinners share this handler and are told apart by the parent's id.
            switch (parent.Id)
            {
                case Resource.Id.spinnerLanguages:
                    // The position indexes SupportedLanguages directly, matching the adapter order
                    // built in OnCreateView.
                    var language = LocaleUtils.SupportedLanguages[position];
                    LocaleUtils.SetLocale(Activity, language.Code);

                    // The locale change is stored at once; the alert only tells the user to
                    // restart the app, and its OK button does nothing.
                    var dialog = new AlertDialog.Builder(Activity);
                    dialog.SetMessage(Resource.String.Alert_RestartApp);
                    dialog.SetPositiveButton(Resource.String.btnOK, (sender, args) => { });
                    dialog.Show();
                    break;
                case Resource.Id.spinnerLogging:
                    // Converts the displayed string back to a LogLevel and stores it immediately,
                    // unlike the text fields, which wait for OnPause.
                    var logLevel = Logger.GetLogLevelType(Activity, logStrings[position]);
                    PreferenceUtils.SetInt(Activity, "LogLevelLog", (int)logLevel);
                    break;
            }

        }

        public void OnNothingSelected(AdapterView parent)
        {
            
        }

        #endregion

        #region OnClick

        /// <summary>
        /// Async void so the ping can be awaited inside the click handler; the clear and update
        /// actions run only after a Yes in their confirmation dialogs.
        /// </summary>
        public async void OnClick(View v)
        {
            switch (v.Id)
            {
                case Resource.Id.clearDB:
                    var dialogClear = new AlertDialog.Builder(Activity);
                    dialogClear.SetMessage(Resource.String.ClearDatabaseQuestion);
                    dialogClear.SetPositiveButton(Resource.String.btnYes, async (sender, args) => await ClearDB());
                    dialogClear.SetNegativeButton(Resource.String.btnNo, (sender, args) => { });
                    dialogClear.Show();
                    break;
                case Resource.Id.btnUpdateDB:
                    var dialogUpdate = new AlertDialog.Builder(Activity);
                    dialogUpdate.SetMessage(Resource.String.UpdateDatabaseQuestion);
                    dialogUpdate.SetPositiveButton(Resource.String.btnYes, async (sender, args) => await UpdateDB());
                    dialogUpdate.SetNegativeButton(Resource.String.btnNo, (sender, args) => { });
                    dialogUpdate.Show();
                    break;
                case Resource.Id.btnReloadConfig:
                    // Initialises the service with the URL currently typed in the field, even if
                    // it has not yet been saved to preferences.
                    ServiceUtils.InitWebService(DeviceUtils.GetDeviceId(Activity.ContentResolver), ServiceUtils.AppType.Inventory, url.Text, "", 0, "en");
                    var progressDialog = new InventoryProgressDialog(Activity);
                    progressDialog.SetCancelable(false);
                    progressDialog.SetTitle(Resources.GetString(Resource.String.ReloadConfig_title));
                    progressDialog.SetMessage(Resources.GetString(Resource.String.ReloadConfig_message));
                    progressDialog.SetCancelable(false);
                    progressDialog.Show();

                    var utils = new ServiceUtils();
                    string result = string.Empty;
                    try
                    {
                        // PingServer runs on a thread-pool thread, and its return value, or the
                        // exception message if it throws, becomes the alert text.
                        result = await Task.Run(() => utils.PingServer());
                    }
                    catch (Exception e)
                    {
                        result = e.Message;
                    }

                    // Because the catch above handles any exception, the progress dialog is
                    // dismissed before the result alert in both cases.
                    progressDialog.Dismiss();
                    new AlertDialog.Builder(Activity).SetMessage(result)
                                                    .SetPositiveButton(Resource.String.btnOK, (sender, args) => { })
                                                    .Show();
                    break;
                case Resource.Id.btnLoadConfig:
                    // Called with allowSelection true, so a missing config offers the file picker.
                    LoadConfig();
                    break;
            }
        }

        /// <summary>
        /// Every .xml file in the MelriVik folder on external storage is merged in directory order.
        /// For each field, the last file with a usable value wins.
        /// </summary>
        async void LoadConfig(bool allowSelection = true)
        {
            // The merged result starts empty, and configFound turns true as soon as any .xml file
            // is opened, even if that file then fails to parse.
            var config = new SettingsConfig();
            var configFound = false;
            string configPath = Path.Combine(Android.OS.Environment.ExternalStorageDirectory.AbsolutePath, "MelriVik");
            try //Load all config files found
            {
                // If the folder is missing or unreadable, the outer catch swallows the exception
                // and configFound stays false.
                string[] files = Directory.GetFiles(configPath);
                foreach (var file in files)
                {
                    // The suffix check is case-sensitive, so a name ending in .XML is skipped.
                    if (file.EndsWith(".xml"))
                    {
                        using (StreamReader file1 = new StreamReader(file))
                        {
                            configFound = true;
                            try
                            {
                                var serializer = new XmlSerializer(typeof(SettingsConfig));
                                var newConfig = (SettingsConfig)serializer.Deserialize(file1);
                                SelectFromConfig(config, newConfig);
                            }
                            catch (Exception exc)
                            {
                                // A parse failure is logged at Debug level and reported in a
                                // dialog; the loop then continues with the next file and keeps the
                                // fields merged so far.
                                Logger.Log(LogLevel.Debug, exc);
                                var dlgAlert = new AsyncDialog(Activity);
                                dlgAlert.SetMessage(Resource.String.ConfigNotParsed);
                                dlgAlert.SetPositiveButton(Resource.String.btnOK);
                                await dlgAlert.Show();
                            }
                        }
                    }
                }
            }
            catch (Exception) 
            {
                
            }

            // ProcessConfig receives the merged values even when every file failed to parse, in
            // which case its summary lists no fields.
            if (configFound)
            {
                ProcessConfig(config);
            }
            else if (allowSelection)
            {
                // Shows the searched path and offers Select, which launches the system document
                // picker for text/xml; the chosen file is handled in OnActivityResult.
                AsyncDialog d = new AsyncDialog(Activity);
                d.SetMessage(string.Format(GetString(Resource.String.ConfigNotFound), configPath));
                d.SetPositiveButton(Resource.String.btnOK);
                d.SetNeutralButton(Resource.String.btnSelect);
                var res = await d.Show();
                if (res == AsyncDialog.PosDialogResult.Neutral)
                {
                    Intent intent = new Intent("android.intent.action.OPEN_DOCUMENT");
                    intent.AddCategory(Android.Content.Intent.CategoryOpenable);
                    intent.SetType("text/xml");
                    StartActivityForResult(intent, PickFileResultCode);
                }
            }
        }

        /// <summary>
        /// Copies each field from newConfig only when it is non-empty or, for numbers, greater than
        /// zero, and a null newConfig changes nothing. For example, if file A sets Url to a and
        /// Timeout to 30, and file B sets Url to b and Timeout to 0, the result is Url b and
        /// Timeout 30.
        /// </summary>
        void SelectFromConfig(SettingsConfig config, SettingsConfig newConfig)
        {
            if (newConfig != null)
            {
                if (!String.IsNullOrEmpty(newConfig.Url))
                    config.Url = newConfig.Url;
                if (newConfig.Timeout > 0)
                    config.Timeout = newConfig.Timeout;
                if (!String.IsNullOrEmpty(newConfig.LsKey))
                    config.LsKey = newConfig.LsKey;
                if (!string.IsNullOrEmpty(newConfig.StoreId))
                    config.StoreId = newConfig.StoreId;
                if (!string.IsNullOrEmpty(newConfig.TerminalId))
                    config.TerminalId = newConfig.TerminalId;
                if (newConfig.BatchSize > 0)
                    config.BatchSize = newConfig.BatchSize;
                if (newConfig.UpdateFrequency > 0)
                    config.UpdateFrequency = newConfig.UpdateFrequency;
            }
        }

        /// <summary>
        /// Builds a summary that lists only the fields passing the same non-empty or positive tests
        /// as SelectFromConfig, then waits for the user's choice.
        /// </summary>
        async void ProcessConfig(SettingsConfig config)
        {
            string msg = GetString(Resource.String.ApplyConfig) + Environment.NewLine + Environment.NewLine;
            if (!string.IsNullOrEmpty(config.Url))
                msg += GetString(Resource.String.Url) + ": " + config.Url + Environment.NewLine;
            if (config.Timeout > 0)
                msg += string.Format("{0}: {1}", GetString(Resource.String.Timeout), config.Timeout) + Environment.NewLine;
            if (!string.IsNullOrEmpty(config.LsKey))
                msg += GetString(Resource.String.LsKey) + ": " + config.LsKey + Environment.NewLine;
            if (!string.IsNullOrEmpty(config.StoreId))
                msg += GetString(Resource.String.StoreIDw) + ": " + config.StoreId + Environment.NewLine;
            if (!string.IsNullOrEmpty(config.TerminalId))
                msg += GetString(Resource.String.TerminalIDw) + ": " + config.TerminalId + Environment.NewLine;
            if (config.BatchSize > 0)
                msg += string.Format("{0}: {1}", GetString(Resource.String.BatchSizew), config.BatchSize) + Environment.NewLine;
            if (config.UpdateFrequency > 0)
                msg += string.Format("{0}: {1}", GetString(Resource.String.UpdateFrequency), config.UpdateFrequency) + Environment.NewLine;

            AsyncDialog d = new AsyncDialog(Activity);
            d.SetTitle(Resource.String.ConfigApply);
            d.SetMessage(msg);
            d.SetPositiveButton(Resource.String.btnOK);
            d.SetNegativeButton(Resource.String.btnCancel);
            var res = await d.Show();
            // Only OK copies values into the edit fields, and Cancel leaves them as they are.
            // Preferences change only when OnPause later saves the fields.
            if (res == AsyncDialog.PosDialogResult.Positive)
            {
                //Apply the loaded setting configuration
                if (!string.IsNullOrEmpty(config.Url))
                    url.Text = config.Url;
                if (config.Timeout > 0)
                    timeout.Text = config.Timeout.ToString();
                if (!string.IsNullOrEmpty(config.LsKey))
                    lsKey.Text = config.LsKey;
                if (!string.IsNullOrEmpty(config.StoreId))
                    storeId.Text = config.StoreId;
                if (!string.IsNullOrEmpty(config.TerminalId))
                    terminalId.Text = config.TerminalId;
                if (config.BatchSize > 0)
                    batchSize.Text = config.BatchSize.ToString();
                if (config.UpdateFrequency > 0)
                    updateFrequency.Text = config.UpdateFrequency.ToString();
            }
        }

        public override async void OnActivityResult(int requestCode, int resultCode, Intent data)
        {
            // -1 is Android's RESULT_OK; a cancelled picker or any other request code falls
            // through to the base call.
            if (requestCode == PickFileResultCode && resultCode == -1)
            {
                var config = new SettingsConfig();
                string line;
                string file = string.Empty;
                // Reads the picked document through the content resolver's file descriptor,
                // joining the lines with their line breaks dropped.
                var fileDescriptor = Activity.ContentResolver.OpenFileDescriptor(data.Data, "r").FileDescriptor;
                using (var fr = new Java.IO.FileReader(fileDescriptor))
                using (var reader = new Java.IO.BufferedReader(fr))
                {
                    while ((line = reader.ReadLine()) != null)
                    {
                        file += line;
                    }
                }

                // Unlike LoadConfig, only this single file is parsed, into a fresh config.
                try
                {
                    var serializer = new XmlSerializer(typeof(SettingsConfig));
                    using (TextReader reader = new StringReader(file))
                    {
                        var newConfig = (SettingsConfig)serializer.Deserialize(reader);
                        SelectFromConfig(config, newConfig);
                    }
                }
                catch (Exception exc)
                {
                    Logger.Log(LogLevel.Debug, exc);
                    var dlgAlert = new AsyncDialog(Activity);
                    dlgAlert.SetMessage(Resource.String.ConfigNotParsed);
                    dlgAlert.SetPositiveButton(Resource.String.btnOK);
                    await dlgAlert.Show();
                }
                // Runs even after a parse failure, with config still empty.
                ProcessConfig(config);
            }

            base.OnActivityResult(requestCode, resultCode, data);
        }

        /// <summary>
        /// A long press on the reload button stores DebugSettingsEnabled permanently and shows the
        /// debug checkbox; returning true consumes the event so no click follows.
        /// </summary>
        public bool OnLongClick(View v)
        {
            if (v.Id == Resource.Id.btnReloadConfig)
            {
                //enable debug menu
                PreferenceUtils.SetBool(Activity, "DebugSettingsEnabled", true);
                debugMenu.Visibility = ViewStates.Visible;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Returns false without touching the database while AppData.IsReplicating is set, so
        /// callers such as GoBack can tell whether the clear happened.
        /// </summary>
        async Task<bool> ClearDB()
        {
            if (AppData.IsReplicating)
            {
                var dialog = new AsyncDialog(Activity);
                dialog.SetMessage(Resource.String.WaitForSync);
                dialog.SetPositiveButton(Resource.String.btnOK);
                await dialog.Show();
                return false;
            }
            else
            {
                var clearDatabaseProgressDialog = new InventoryProgressDialog(Activity);
                clearDatabaseProgressDialog.SetCancelable(false);
                clearDatabaseProgressDialog.SetTitle(Resources.GetString(Resource.String.ClearDatabase_Title));
                clearDatabaseProgressDialog.SetMessage(Resources.GetString(Resource.String.ClearDatabase_Message));
                clearDatabaseProgressDialog.SetCancelable(false);
                clearDatabaseProgressDialog.Show();

                await Task.Run(
                    () =>
                    {
                        // Deletes and recreates the tables on a worker thread, using the StoreId
                        // from preferences, which holds the value saved at the last OnPause rather
                        // than any unsaved text in the field.
                        DB.DeleteDB();
                        DB.CreateTables(PreferenceUtils.GetString(Activity, "StoreId", ""),
                            SqlMobileHelper.CreateTables);
                    });

                // Resetting these markers makes the next replication start over as a full one, and
                // clearing urlChanged stops GoBack from prompting again.
                AppData.InitialReplicationDone = false;
                PreferenceUtils.SetLong(Activity, "LastReplication", 0);
                PreferenceUtils.SetBool(Activity, "FullReplication", true);
                urlChanged = false;
                
                clearDatabaseProgressDialog.Dismiss();
                return true;
            }
        }

        /// <summary>
        /// Runs DB.UpdateTables on a worker thread behind a non-cancelable progress dialog; unlike
        /// ClearDB, it does not check AppData.IsReplicating.
        /// </summary>
        async Task UpdateDB()
        {
            var clearDatabaseProgressDialog = new InventoryProgressDialog(Activity);
            clearDatabaseProgressDialog.SetCancelable(false);
            clearDatabaseProgressDialog.SetTitle(Resources.GetString(Resource.String.UpdateDatabase_Title));
            clearDatabaseProgressDialog.SetMessage(Resources.GetString(Resource.String.UpdateDatabase_Message));
            clearDatabaseProgressDialog.SetCancelable(false);
            clearDatabaseProgressDialog.Show();

             await Task.Run(
                () =>
                {
                    DB.UpdateTables(SqlMobileHelper.UpdateTables);
                });

            clearDatabaseProgressDialog.Dismiss();
        }
        
        #endregion

        /// <summary>
        /// When urlChanged is set, Yes clears the database and finishes only if ClearDB returned
        /// true. If a replication is running, the user sees WaitForSync and stays on the screen,
        /// while No finishes without clearing.
        /// </summary>
        public void GoBack()
        {
            if (urlChanged)
            {
                var dialog = new AlertDialog.Builder(Activity);
                dialog.SetMessage(Resource.String.SaveBeforeLeave);
                dialog.SetPositiveButton(Resource.String.btnYes, async (sender, args) =>
                {
                    if (await ClearDB())
                        Activity.Finish();
                });
                dialog.SetNegativeButton(Resource.String.btnNo, (sender, args) => { Activity.Finish(); });
                dialog.Show();
            }
            else
            {
                Activity.Finish();
            }
        }
    }
}
