/*
 * Shows the masks of the terminal's store, filtered by the group and type from the fragment
 * arguments, and reloads them on every resume. Tapping a mask opens either the counting-area
 * screen or the journal, depending on the mask's UseArea flag. The mask's id and description, and
 * any item and variant pair, go along. A row's overflow button fetches the mask by id into
 * selectedMask and then shows a popup. The popup's clear and post actions use that stored mask and
 * reload the list when the model reports success.
 */
using System;
using Android.Content;
using Android.OS;
using Android.Views;
using AndroidX.RecyclerView.Widget;
using MelriVik.Omni.Domain.DataModel.Inventory.Masks;
using MelriVik.Omni.GUIExtensions.Android.Dialog;
using Presentation.Activities.Base;
using Presentation.Activities.CountingArea;
using Presentation.Activities.Journal;
using Presentation.Adapters;
using Presentation.Models;
using Presentation.Utils;
using Presentation.Utils.Utils;

namespace Presentation.Activities.MaskList
{
    public class MaskListFragment : InventoryFragment, AndroidX.AppCompat.Widget.PopupMenu.IOnMenuItemClickListener
    {
        private MaskType maskType;
        private string maskGroup;
        /// <summary>
        /// Set by OverflowClicked and read by the popup actions, which both reset it to null.
        /// </summary>
        private Mask selectedMask = null;

        private MaskModel maskModel;
        private MaskListAdapter adapter;

        private RecyclerView maskRecyclerView;
        public static MaskListFragment NewInstance()
        {
            return new MaskListFragment();
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            maskModel = new MaskModel(Activity);

            var caption = Arguments.GetString("Caption");
            // Bundle.GetInt returns 0 for a missing key, so without a "MaskType" argument the enum
            // value 0 is used.
            maskType = (MaskType)Arguments.GetInt("MaskType");
            // The group stays an empty string unless a "MaskGroup" argument is present.
            maskGroup = string.Empty;
            if (!AppData.UseDebugSettings(Activity))
            {
                Activity.Title = caption;
            }

            if (Arguments.ContainsKey("MaskGroup"))
            {
                maskGroup = Arguments.GetString("MaskGroup");
            }

            View view = ViewUtils.Inflate(inflater, Resource.Layout.fragment_mask_new, null, true);
            maskRecyclerView = view.FindViewById<RecyclerView>(Resource.Id.maskRecyclerView);
            maskRecyclerView.SetLayoutManager(new LinearLayoutManager(Activity));
            maskRecyclerView.HasFixedSize = true;
            maskRecyclerView.AddItemDecoration(new DefaultItemDecoration(Activity));
            adapter = new MaskListAdapter(ItemClicked, OverflowClicked);
            maskRecyclerView.SetAdapter(adapter);

            return view;
        }

        public override void OnResume()
        {
            base.OnResume();
            LoadMasks();
        }

        private async void OverflowClicked(View view, Mask mask)
        {
            // The popup is shown only after this fetch completes, so selectedMask is set before
            // any menu item can be clicked.
            selectedMask = await maskModel.MaskGetById(mask.Id, "", false);

            var popup = new AndroidX.AppCompat.Widget.PopupMenu(Activity, view);
            popup.Inflate(Resource.Menu.mask_overflow_menu);
            popup.SetOnMenuItemClickListener(this);
            popup.Show();
        }

        public bool OnMenuItemClick(IMenuItem item)
        {
            switch (item.ItemId)
            {
                case Resource.Id.maskClearMenuItem:
                    // The mask is copied into a local before the field is cleared, so the dialog's
                    // Yes handler still acts on the chosen mask.
                    Mask mask = selectedMask;
                    selectedMask = null;
                    var builder = new Android.App.AlertDialog.Builder(Activity);
                    builder.SetMessage(Resource.String.mask_dialog_message_clear);
                    builder.SetPositiveButton(Resource.String.dialog_yes, async delegate (object sender, DialogClickEventArgs args)
                    {
                        // The list reloads only when ClearWorksheet reports success; the break
                        // then leads to returning false.
                        if (await maskModel.ClearWorksheet(mask))
                        {
                            LoadMasks();
                        }
                    });
                    builder.SetNegativeButton(Resource.String.dialog_no, delegate { });
                    builder.Show();
                    break;

                case Resource.Id.maskPostMenuItem:
                    // SendWorkSheet reads selectedMask as the argument of its first call, before
                    // it yields at the await, so clearing the field on the next line does not
                    // affect it.
                    SendWorkSheet();
                    selectedMask = null;
                    return true;
            }
            return false;
        }

        private void ItemClicked(Mask mask)
        {
            var intent = new Intent();
            // Masks that use areas go through the counting-area screen first; the others open the
            // journal directly.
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
            // The item and variant ids are forwarded only when both keys are present.
            if (Arguments.ContainsKey("ItemId") && Arguments.ContainsKey("VariantId"))
            {
                intent.PutExtra("ItemId", Arguments.GetString("ItemId"));
                intent.PutExtra("VariantId", Arguments.GetString("VariantId"));
            }

            StartActivity(intent);
        }

        private async void SendWorkSheet()
        {
            // The worksheet is sent with the current terminal's store, terminal and staff ids; the
            // list reloads only on a true result.
            var result = await maskModel.SendWorksheet(selectedMask, AppData.Terminal.Store.Id, AppData.Terminal.Id, AppData.Terminal.Staff.Id);
            if (result)
            {
                LoadMasks();
            }
        }

        /// <summary>
        /// Runs on every resume and after a successful clear or post.
        /// </summary>
        private async void LoadMasks()
        {
            ProgressDialog progressDialog = new ProgressDialog(Activity);
            progressDialog.SetMessage(Resource.String.dialog_message_loading);
            progressDialog.Show();
            var masks = await maskModel.GetMasks(AppData.Terminal.Store.Id, maskGroup, maskType);
            // A null result leaves the adapter's current masks unchanged, and the progress dialog
            // is dismissed in either case.
            if (masks != null)
            {
                adapter.SetMasks(masks);
            }
            progressDialog.Dismiss();
        }
    }
}
