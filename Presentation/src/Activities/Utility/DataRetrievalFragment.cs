/*
 * Lists every data sync. OnCreateView builds the model, sets the title unless debug settings are
 * on, and wires the recycler view to an empty adapter before it starts LoadData. LoadData awaits
 * all syncs from the model and gives them to that adapter, so the model and adapter must both
 * exist first.
 */
using Android.OS;
using Android.Views;

using AndroidX.RecyclerView.Widget;

using Presentation.Activities.Base;
using Presentation.Adapters;
using Presentation.Models;
using Presentation.Utils.Utils;

using MelriVik.Omni.Domain.DataModel.Inventory.DataSyncs;

namespace Presentation.Activities.Utility
{
    /// <summary>
    /// Shows the synchronisation status of every data sync in a single list.
    /// </summary>
    public class DataRetrievalFragment : InventoryFragment
    {
        private DataSyncModel dataSyncModel;

		private RecyclerView recyclerView;
		private DataRetrievalAdapter adapter;

		public static DataRetrievalFragment NewInstance()
        {
            return new DataRetrievalFragment();
        }

		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			// Needs the attached Activity as context, so it is built here; LoadData reads it.
			dataSyncModel = new DataSyncModel(Activity);
            if (!Presentation.Utils.AppData.UseDebugSettings(Activity))
            {
                Activity.Title = Arguments.GetString("Caption", string.Empty);
            }

            View view = ViewUtils.Inflate(inflater, Resource.Layout.DataRetrievalLayout, null);

			recyclerView = view.FindViewById<RecyclerView>(Resource.Id.dataSyncRecyclerView);
			recyclerView.SetLayoutManager(new LinearLayoutManager(Activity));
			// Tells the recycler that adapter changes never resize the view itself.
			recyclerView.HasFixedSize = true;
			recyclerView.AddItemDecoration(new DefaultItemDecoration(Activity));

			adapter = new DataRetrievalAdapter();
			recyclerView.SetAdapter(adapter);

			// Loads asynchronously; the list stays empty until the syncs arrive.
			LoadData();

			return view;
		}

		private async void LoadData()
		{
			var syncs = await dataSyncModel.DataSyncGetAll();
			// Runs after the await on the UI context, so the adapter can update the list directly.
			adapter.SetDataSyncs(syncs);
		}
	}
}
