/*
 * Lets the user pick a store from the terminal model's list, or type a store ID by hand, and edit
 * the terminal ID and URL. All three are saved to preferences, and then login opens with a
 * full-replication flag. OnCreateView fills the fields from preferences and starts the
 * asynchronous store load. The loaded store list is the data behind the spinner, in the same
 * order, so a spinner position is used as an index into that list. A sentinel entry appended last
 * toggles the manual ID field.
 */
using AndroidX.AppCompat.App;

using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.OS;
using Android.Views;
using Android.Widget;

using Presentation.Activities.Base;
using Presentation.Activities.Login;
using Presentation.Models;
using Presentation.Utils.Utils;

using System.Collections.Generic;
using System.Linq;

using MelriVik.Omni.Domain.DataModel.Base;
using MelriVik.Omni.Domain.DataModel.Base.Setup;
using MelriVik.Omni.Domain.DataModel.Base.Replication;


namespace Presentation.Activities.Utility
{
    public class StoreSelectionFragment : InventoryFragment, View.IOnClickListener, AdapterView.IOnItemSelectedListener
    {
        /// <summary>
        /// Id of the sentinel spinner entry that reveals the manual store ID field. Any entry with
        /// this Id is treated as that sentinel.
        /// </summary>
        private const string WriteStoreIdCode = "WriteStoreIdCode";
        private TerminalModel terminalModel;
        /// <summary>
        /// Same order as the spinner's items, so spinner positions index it directly. It is null
        /// until LoadStores finishes.
        /// </summary>
        private List<Store> stores;

        private Spinner storeSelectionSpinner;
        private TextView storeIdHeader;
        private EditText storeId;
        private EditText terminal;
        private EditText url;

        public static StoreSelectionFragment NewInstance()
        {
            return new StoreSelectionFragment();
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            terminalModel = new TerminalModel(Activity);
            if (!Presentation.Utils.AppData.UseDebugSettings(Activity))
            {
                Activity.Title = Arguments.GetString("Caption", string.Empty);
            }

            View view = ViewUtils.Inflate(inflater, Resource.Layout.StoreSelectionLayout, null);
            storeSelectionSpinner = view.FindViewById<Spinner>(Resource.Id.storeSelectionSpinner);
            storeIdHeader = view.FindViewById<TextView>(Resource.Id.storeIdHeader);
            storeId = view.FindViewById<EditText>(Resource.Id.storeId);
            terminal = view.FindViewById<EditText>(Resource.Id.terminal);
            url = view.FindViewById<EditText>(Resource.Id.url);

            storeSelectionSpinner.OnItemSelectedListener = this;
            terminal.Text = Utils.Utils.PreferenceUtils.GetString(Activity, "TerminalId", "");
            url.Text = Utils.Utils.PreferenceUtils.GetString(Activity, "Url", "");
            Button button = view.FindViewById<Button>(Resource.Id.btnConfirmStoreSelection);
            button.SetOnClickListener(this);

            LoadStores();

            return view;
        }

        /// <summary>
        /// Runs after OnCreateView has already returned the view, so the spinner stays empty until
        /// the stores arrive.
        /// </summary>
        private async void LoadStores()
        {
            stores = await terminalModel.StoresGetAll();
            // Appending last keeps every real store at the same index it had in the loaded list.
            stores.Add(new Store(WriteStoreIdCode) { Description = GetString(Resource.String.writeStoreId) });

            var adapter = new ArrayAdapter(Activity, Android.Resource.Layout.SimpleSpinnerItem, stores.Select(x => x.Description).ToList<string>());
            adapter.SetDropDownViewResource(Android.Resource.Layout.SimpleSpinnerDropDownItem);
            storeSelectionSpinner.Adapter = adapter;
            // Preselects the saved store. With stores [S1, S2, sentinel] and a saved StoreId of
            // "S2", the selection is position 1. A saved ID that matches no entry gives
            // FirstOrDefault null, and IndexOf then yields -1.
            storeSelectionSpinner.SetSelection(stores.IndexOf(stores.FirstOrDefault(x => x.Id == Utils.Utils.PreferenceUtils.GetString(Activity, "StoreId", ""))));
        }

        public void OnItemSelected(AdapterView parent, View view, int position, long id)
        {
            // The position maps straight into stores because the adapter was built from that list.
            if (stores[position].Id == WriteStoreIdCode)
            {
                storeIdHeader.Visibility = ViewStates.Visible;
                storeId.Visibility = ViewStates.Visible;
                // Focus moves into the newly shown field so the user can type the ID right away.
                storeId.RequestFocus();
            }
            else
            {
                storeIdHeader.Visibility = ViewStates.Gone;
                storeId.Visibility = ViewStates.Gone;
            }
        }

        public void OnNothingSelected(AdapterView parent)
        {
        }

        public void OnClick(View v)
        {
			if (v.Id == Resource.Id.btnConfirmStoreSelection)
			{
				// Nothing is saved until the user confirms in this dialog.
				AlertDialog.Builder builder = new AlertDialog.Builder(Activity);
				builder.SetMessage(Resource.String.userPromptConfirmStore);
				builder.SetPositiveButton(Resource.String.ok_message, (sender, args) =>
				{
					string userSelectedStoreId = string.Empty;
					// The spinner's position is read at confirm time rather than taken from the
					// last OnItemSelected call.
					if (stores[storeSelectionSpinner.SelectedItemPosition].Id == WriteStoreIdCode)
					{
						// An empty manual ID shows a message and returns before anything is
						// written, so the user stays on this screen.
						if (string.IsNullOrEmpty(storeId.Text))
						{
							AlertDialog.Builder alertDialog = new AlertDialog.Builder(Activity);
							alertDialog.SetMessage(Resource.String.writeStoreIdMsg);
							alertDialog.SetPositiveButton(Resource.String.ok, (o, eventArgs) => { return; });
							alertDialog.Show();
							return;
						}
						else
						{
							userSelectedStoreId = storeId.Text;
						}
					}
					else
					{
						userSelectedStoreId = stores[storeSelectionSpinner.SelectedItemPosition].Id;
					}

					// These writes happen only once a store ID is resolved. Terminal and URL are
					// stored exactly as typed, even when empty.
					Utils.Utils.PreferenceUtils.SetString(Activity, "StoreId", userSelectedStoreId);
					Utils.Utils.PreferenceUtils.SetString(Activity, "TerminalId", terminal.Text);
                    Utils.Utils.PreferenceUtils.SetString(Activity, "Url", url.Text);

					Intent i = new Intent();
                    // Login receives FullReplication = true. ClearTop and SingleTop reuse an
                    // existing LoginActivity in the task.
                    i.PutExtra("FullReplication", true);
					i.SetClass(Activity, typeof(LoginActivity));
					i.AddFlags(ActivityFlags.ClearTop);
					i.AddFlags(ActivityFlags.SingleTop);
					StartActivity(i);
				});
				builder.SetNegativeButton(Resource.String.no, (sender, args) => { return; });
				builder.Show();
			}
        }
    }
}
