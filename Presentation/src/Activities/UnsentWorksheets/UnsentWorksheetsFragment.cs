/*
 * Lists the worksheets (masks) whose journal has at least one line, and lets the user open, delete
 * or send them. LoadMasks fetches the masks through MaskModel, filters them, and gives the result
 * to both the masks field and the adapter; it runs on every resume and after each successful
 * change. A row's overflow button loads that mask into selectedMask before showing a popup, and
 * OnMenuItemClick consumes selectedMask for delete, after confirmation, or for send. The send-all
 * button sends the masks list and finishes the activity once that list is empty.
 */
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using MelriVik.Omni.Domain.DataModel.Inventory.Masks;
using Presentation.Activities.Base;
using Presentation.Activities.CountingArea;
using Presentation.Activities.Journal;
using Presentation.Adapters;
using Presentation.Models;
using Presentation.Utils;

namespace Presentation.Activities.UnsentWorksheets
{
    public class UnsentWorksheetsFragment : InventoryFragment, PopupMenu.IOnMenuItemClickListener, View.IOnClickListener
    {
        private List<Mask> masks;
        /// <summary>
        /// Shared between OverflowClicked, which sets it, and OnMenuItemClick, which reads it and
        /// resets it to null.
        /// </summary>
        private Mask selectedMask;
        private MaskModel maskModel;
        private MaskListAdapter adapter;
        private RecyclerView maskRecyclerView;

        public static UnsentWorksheetsFragment NewInstance()
        {
            return new UnsentWorksheetsFragment();
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            maskModel = new MaskModel(Activity);
            string caption = Arguments.GetString("Caption", string.Empty);
            if (!AppData.UseDebugSettings(Activity))
            {
                Activity.Title = caption;
            }

            View view = Utils.Utils.ViewUtils.Inflate(inflater, Resource.Layout.MaskList, null);
            maskRecyclerView = view.FindViewById<RecyclerView>(Resource.Id.maskRecyclerView);
            maskRecyclerView.SetLayoutManager(new LinearLayoutManager(Activity));
            maskRecyclerView.HasFixedSize = true;
            maskRecyclerView.AddItemDecoration(new DefaultItemDecoration(Activity));
            adapter = new MaskListAdapter(ItemClicked, OverflowClicked);
            maskRecyclerView.SetAdapter(adapter);

            Button sendMasksButton = view.FindViewById<Button>(Resource.Id.sendMasksButton);
            sendMasksButton.SetOnClickListener(this);
            return view;
        }

        public override void OnResume()
        {
            base.OnResume();
            LoadMasks();
        }

        private async void OverflowClicked(View view, Mask mask)
        {
            // The mask is fetched by id before the popup is built, so the menu appears only after
            // the fetch and acts on the fetched mask rather than on the row's instance.
            selectedMask = await maskModel.MaskGetById(mask.Id);
            PopupMenu popup = new PopupMenu(Activity, view);
            popup.Inflate(Resource.Menu.menu_mask_ws);
            popup.SetOnMenuItemClickListener(this);
            popup.Show();
        }

        public bool OnMenuItemClick(IMenuItem item)
        {
            switch (item.ItemId)
            {
                case Resource.Id.action_delete:
                    // Copied into a local because the field is cleared at once, while the
                    // confirmation lambda runs later.
                    Mask mask = selectedMask;
                    selectedMask = null;
                    AlertDialog.Builder confirmPopup = new AlertDialog.Builder(Activity);
                    confirmPopup.SetMessage(Resource.String.Are_you_sure_delete_worksheet);
                    confirmPopup.SetPositiveButton(Resource.String.Yes, async (sender, args) =>
                    {
                            // The list is reloaded only when ClearWorksheet reports success;
                            // otherwise the row stays as it is.
                            if (await maskModel.ClearWorksheet(mask))
                            {
                                LoadMasks();
                            }
                    });
                    confirmPopup.SetNegativeButton(Resource.String.No, (sender, args) => { });
                    confirmPopup.Show();
                    break;
                case Resource.Id.action_send_ws:
                    // SendWorkSheet reads selectedMask when it starts, before its first await, so
                    // clearing the field on the next line does not change what is sent.
                    SendWorkSheet();
                    selectedMask = null;
                    return true;
            }
            return false;
        }

        private void ItemClicked(Mask mask)
        {
            var intent = new Intent();
            // UseArea picks the screen: masks with areas open CountingAreaActivity, and all others
            // open JournalActivity directly.
            if (mask.UseArea)
            {
                intent.SetClass(Activity, typeof(CountingAreaActivity));
            }
            else
            {
                intent.SetClass(Activity, typeof(JournalActivity));
            }
            intent.PutExtra("MaskId", mask.Id);
            intent.PutExtra("Caption", mask.Description);
            StartActivity(intent);
        }

        private async void LoadMasks()
        {
            var m = await maskModel.GetMasks();
            // A null result leaves the previous list and adapter contents unchanged.
            if (m != null)
            {
                // Example: of three masks with 0, 2 and 5 journal lines, only the last two are
                // shown, so a worksheet drops out once its journal is empty.
                var jMasks = m.Where(mask => mask.Journal.NumberOfJournalLines > 0).ToList();
                masks = jMasks;
                adapter.SetMasks(jMasks);
            }
        }

        private async void SendWorkSheet()
        {
            var result = await maskModel.SendWorksheet(selectedMask, AppData.Terminal.Store.Id, AppData.Terminal.Id, AppData.Terminal.Staff.Id);
            // The list is refreshed only when the send succeeds, which is when the sent worksheet
            // can drop out of it.
            if (result)
            {
                LoadMasks();
            }
        }

        public async void OnClick(View v)
        {
            switch (v.Id)
            {
                case Resource.Id.sendMasksButton:
                    // Nothing is sent while the list has not loaded yet.
                    if (masks == null)
                        break;
                    // Every currently listed worksheet is sent in one awaited call before the list
                    // is reloaded.
                    await maskModel.SendWorksheets(masks, AppData.Terminal.Store.Id, AppData.Terminal.Id,
                        AppData.Terminal.Staff.Id, 1);
                    LoadMasks();
                    // LoadMasks is async void and is not awaited, so this count reads the list
                    // from before the send, from which SendWorksheets removed each sent worksheet.
                    if (masks.Count == 0)
                    {
                        Activity.Finish();
                    }
                    break;
            }
        }
    }
}
