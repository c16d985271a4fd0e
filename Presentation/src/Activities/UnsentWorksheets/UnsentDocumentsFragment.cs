/*
 * Shows the documents held locally on the device and sends them together on request. Each resume
 * reloads them through DocumentModel.GetLocalDocuments into the adapter. Tapping a document opens
 * DocumentActivity in local-only mode, with the input type and receive flag taken from that
 * document. The send button asks for confirmation, passes the loaded list to SendDocuments, and
 * then reloads with closeIfEmpty set. Once nothing is left after a send, the activity finishes.
 */
using System.Collections.Generic;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using MelriVik.Omni.Domain.DataModel.Inventory.Documents;
using Presentation.Activities.Base;
using Presentation.Activities.Document;
using Presentation.Adapters;
using Presentation.Dialogs;
using Presentation.Models;
using Presentation.Utils;

namespace Presentation.Activities.UnsentWorksheets
{
    using Document = MelriVik.Omni.Domain.DataModel.Inventory.Documents.Document;
    public class UnsentDocumentsFragment : InventoryFragment, View.IOnClickListener
    {
        /// <summary>
        /// The list last loaded; the send button passes it as a whole to SendDocuments.
        /// </summary>
        private List<Document> documents;
        private DocumentModel documentModel;
        private DocumentAdapter adapter;
        private RecyclerView documentRecyclerView;

        public static UnsentDocumentsFragment NewInstance()
        {
            return new UnsentDocumentsFragment();
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            documentModel = new DocumentModel(Activity);
            string caption = Arguments.GetString("Caption", string.Empty);
            if (!AppData.UseDebugSettings(Activity))
            {
                Activity.Title = caption;
            }

            View view = Utils.Utils.ViewUtils.Inflate(inflater, Resource.Layout.UnsentDocumentList, null);
            documentRecyclerView = view.FindViewById<RecyclerView>(Resource.Id.unsentDocumentRecyclerView);
            documentRecyclerView.SetLayoutManager(new LinearLayoutManager(Activity));
            documentRecyclerView.HasFixedSize = true;
            documentRecyclerView.AddItemDecoration(new DefaultItemDecoration(Activity));
            adapter = new DocumentAdapter(ItemClicked);
            documentRecyclerView.SetAdapter(adapter);

            Button sendDocumentsButton = view.FindViewById<Button>(Resource.Id.sendDocumentsButton);
            sendDocumentsButton.SetOnClickListener(this);
            return view;
        }

        public override void OnResume()
        {
            base.OnResume();
            LoadDocuments();
        }

        private void ItemClicked(Document document)
        {
            var intent = new Intent();
            intent.SetClass(Activity, typeof(DocumentActivity));
            intent.PutExtra("DocumentId", document.Id);
            intent.PutExtra("DocumentNumber", document.DocumentNumber);
            // Unlike the selection screen, these values come from the stored document itself,
            // because this screen has no filter arguments to forward.
            intent.PutExtra("InputType", (int)document.InputType);
            intent.PutExtra("IsReceivePO", document.IsReceivePO);
            intent.PutExtra("LocalOnly", true);
            intent.PutExtra("Caption", document.DocumentNumber);
            StartActivity(intent);
        }

        /// <summary>
        /// closeIfEmpty is true only after the send button, so a resume that finds no documents
        /// leaves the empty screen open.
        /// </summary>
        private async void LoadDocuments(bool closeIfEmpty = false)
        {
            documents = await documentModel.GetLocalDocuments();
            adapter.SetItems(documents);
            if (closeIfEmpty && documents.Count == 0)
            {
                Activity.Finish();
            }
        }

        public async void OnClick(View v)
        {
            switch (v.Id)
            {
                case Resource.Id.sendDocumentsButton:
                    //show send dialog
                    var dialog = new InventoryDialog(Activity);
                    dialog.SetMessage(Resource.String.Are_you_sure_send_documents).SetPositiveButton(Resource.String.Yes).SetNegativeButton(Resource.String.No);
                    // The dialog's result is awaited, so the send starts only after the user
                    // answers.
                    var result = await dialog.Show();
                    if (result == InventoryDialog.PosDialogResult.Positive)
                    {
                        // Every loaded document is passed in one call, and the reload waits for
                        // the send to complete.
                        await documentModel.SendDocuments(documents, 1, false);
                    }
                    // This runs even after "No", so declining also closes the screen if the list
                    // is already empty.
                    LoadDocuments(true);
                    break;
            }
        }
    }
}
