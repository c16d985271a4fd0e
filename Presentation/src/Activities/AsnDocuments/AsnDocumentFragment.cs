/*
 * Shows the ASN documents for the vendor and location given in the fragment arguments. The user
 * can filter them by text, or open one by tapping it, typing a barcode that ends in a newline, or
 * scanning with the camera. The full list is fetched on every resume and kept in asnDocuments; a
 * search filters that list and hands the result to the adapter without fetching again.
 * OpenDocument stores the chosen document in selectedDocument, so that OnOkClicked, called back
 * from OpenAsnDocumentDialog, knows what to pass to the detail activity.
 */
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.App;
using AndroidX.AppCompat.Widget;
using AndroidX.Core.Content;
using AndroidX.Core.Graphics.Drawable;
using AndroidX.RecyclerView.Widget;
using MelriVik.Omni.Domain.DataModel.Inventory.AsnDocuments;
using MelriVik.Omni.Domain.Services.Inventory.Documents;
using MelriVik.Omni.GUIExtensions.Android.Dialog;
using MelriVik.Omni.Infrastructure.Data.Omniservice.Inventory.Documents;
using Presentation.Activities.AsnDocumentDetail;
using Presentation.Activities.Base;
using Presentation.Dialogs;
using Presentation.Models;
using Presentation.Utils;
using Presentation.Utils.Utils;
using System.Collections.Generic;
using System.Linq;
using ZXing.Mobile;
using SearchView = AndroidX.AppCompat.Widget.SearchView;

namespace Presentation.Activities.AsnDocuments
{
    public class AsnDocumentFragment : InventoryFragment, SearchView.IOnQueryTextListener, Android.Views.View.IOnClickListener
    {
        private AsnDocumentAdapter adapter;
        private AsnDocumentModel asnDocumentModel;
        private string vendorId;
        private string locationCode;
        private RecyclerView documentRecyclerView;
        /// <summary>
        /// Unfiltered result of the last load. It stays null until the first load finishes; Search
        /// and HandleBarcodeScanned both check for that.
        /// </summary>
        private List<AsnDocument> asnDocuments;
        private IDocumentServerRepository remoteDocumentRepository;
        private SearchView searchView;
        /// <summary>
        /// Set by OpenDocument and cleared after a bulk receive or after the detail activity
        /// starts. OnOkClicked reads it, so it must still hold the document when the dialog's OK
        /// arrives.
        /// </summary>
        private AsnDocument selectedDocument;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            asnDocumentModel = new AsnDocumentModel(Activity);

            // While debug settings are on, the activity title keeps its current value instead of
            // taking the Caption argument.
            if (!AppData.UseDebugSettings(Activity))
            {
                Activity.Title = Arguments.GetString("Caption", string.Empty);    
            }
            vendorId = Arguments.GetString("VendorId", string.Empty);
            locationCode = Arguments.GetString("LocationCode", string.Empty);

            View root = ViewUtils.Inflate(inflater, Resource.Layout.fragment_document, null);
            documentRecyclerView = root.FindViewById<RecyclerView>(Resource.Id.document_recyclerview);
            searchView = root.FindViewById<SearchView>(Resource.Id.search_view);
            searchView.SetIconifiedByDefault(false);
            searchView.SetOnQueryTextListener(this);
            ImageView barcodeButton = root.FindViewById<ImageView>(Resource.Id.imBarcode);
            Drawable scanIconDrawable = DrawableCompat.Wrap(barcodeButton.Drawable);
            DrawableCompat.SetTint(scanIconDrawable, new Color(ContextCompat.GetColor(Activity, Resource.Color.Main_BG)));
            DrawableCompat.Unwrap(scanIconDrawable);
            barcodeButton.SetOnClickListener(this);

            documentRecyclerView.SetLayoutManager(new LinearLayoutManager(Activity));
            documentRecyclerView.HasFixedSize = true;
            documentRecyclerView.AddItemDecoration(new Adapters.DefaultItemDecoration(Activity));
            adapter = new AsnDocumentAdapter(ItemClicked);
            remoteDocumentRepository = new DocumentRepository();      
            documentRecyclerView.SetAdapter(adapter);

            return root;
        }

        public override void OnResume()
        {
            base.OnResume();
            // Reloading on each resume refreshes the list after coming back from the detail screen
            // or a bulk receive. The adapter then shows the full list again, even if the search
            // view still holds text.
            LoadDocuments(vendorId, locationCode);
        }

        /// <summary>
        /// Awaits the model's fetch for this vendor and location, then gives the adapter the
        /// complete, unfiltered list.
        /// </summary>
        private async void LoadDocuments(string vendorNo, string locationCode)
        {
            asnDocuments = await asnDocumentModel.AsnDocumentGet(vendorNo, locationCode);
            adapter.SetItems(asnDocuments);
        }

        private void ItemClicked(AsnDocument document)
        {
            OpenDocument(document);
        }

        public bool OnQueryTextChange(string newText)
        {
            // Clearing the text brings back the full list. Other typed text does not filter the
            // list until it is submitted.
            if (string.IsNullOrEmpty(newText))
            {
                Search(string.Empty);
            }
            else if (newText.EndsWith("\n"))
            {
                string barcode = newText.TrimEnd('\n');
                HandleBarcodeScanned(barcode);
                return true;
            }
            return false;
        }

        public bool OnQueryTextSubmit(string query)
        {
            // Takes focus off the search field, then filters. Returning false leaves the search
            // view's default submit handling in place.
            searchView.ClearFocus();
            Search(query);
            return false;
        }

        public async void OnClick(View v)
        {
            if (v.Id == Resource.Id.imBarcode)
            {
                // Limits the camera scan to the formats CameraBarcodeScannerUtils reports as
                // supported, and initializes the ZXing scanner with the application before
                // scanning.
                var options = new MobileBarcodeScanningOptions();
                options.PossibleFormats = CameraBarcodeScannerUtils.GetSupportedBarcodeFormats();
                MobileBarcodeScanner.Initialize(Activity.Application);

                ZXing.Result result = await new MobileBarcodeScanner().Scan(options);

                // A null result or empty text, such as when no code was read, leaves the screen as
                // it is.
                if (result != null && !string.IsNullOrEmpty(result.Text))
                {
                    HandleBarcodeScanned(result.Text);
                }
            }
        }

        private void Search(string searchString)
        {
            if (asnDocuments == null)
            {
                return;
            }
            // Case-sensitive substring match on Id or VendorName. An empty string matches every
            // document, so Search(string.Empty) shows the whole list.
            List<AsnDocument> filteredDocuments = asnDocuments
                .Where(x => x.Id.Contains(searchString) || 
                            x.VendorName.Contains(searchString))
                .ToList();

            adapter.SetItems(filteredDocuments);
        }

        private void HandleBarcodeScanned(string resultText)
        {
            // Exact, case-sensitive match on Id. An unknown code, or a list that has not loaded
            // yet, opens nothing.
            AsnDocument document = asnDocuments?.FirstOrDefault(x => x.Id == resultText);
            if (document != null)
            {
                OpenDocument(document);
            }
        }

        private async void OpenDocument(AsnDocument document)
        {
            if (document == null)
            {
                return;
            }

            selectedDocument = document;

            // ScanAsReceived documents first offer a one-step receive. OK loads the lines, sets
            // each line's EnteredQty to its RemainingQty and sends the scan. Details opens the
            // same dialog other documents get, and Cancel does nothing.
            if (document.TrustLevel == AsnTrushLevel.ScanAsReceived)
            {
                AsyncDialog dialog = new AsyncDialog (Activity);

                dialog.SetMessage(Resource.String.confirm_receive_all);
                dialog.SetPositiveButton(Resource.String.btn_ok);
                dialog.SetNegativeButton(Resource.String.cancel);
                dialog.SetNeutralButton(Resource.String.btn_details);

                AsyncDialog.PosDialogResult option =  await dialog.Show();

                if (option == AsyncDialog.PosDialogResult.Positive)
                {
                    List<AsnDocumentLine> documentLines = await asnDocumentModel.AsnDocumentLineGet(selectedDocument.Id);

                    selectedDocument.Lines = documentLines;
                    // For example, a line with RemainingQty 5 is sent with EnteredQty 5, so the
                    // whole remaining quantity is received.
                    foreach (var line in selectedDocument.Lines)
                    {
                        line.EnteredQty = line.RemainingQty;
                    }

                    await asnDocumentModel.AsnScanSend(selectedDocument);
                    selectedDocument = null;

                }
                else if (option == AsyncDialog.PosDialogResult.Neutral)
                {
                    OpenAsnDocumentDialog openDocument = new OpenAsnDocumentDialog(document, OnOkClicked);
                    openDocument.Show(Activity);
                    
                }
            }
            else
            {
                OpenAsnDocumentDialog openDocument = new OpenAsnDocumentDialog(document, OnOkClicked);
                openDocument.Show(Activity);
            }
        }

        private void OnOkClicked()
        {
            var intent = new Intent();
            intent.SetClass(Activity, typeof(AsnDocumentDetailActivity));
            // Both the id and a parcelable copy of the selected document go to
            // AsnDocumentDetailActivity.
            intent.PutExtra("DocumentId", selectedDocument.Id);
            intent.PutExtra("Document", new AsnDocumentParcelable(selectedDocument));

            StartActivity(intent);
            selectedDocument = null;

        }
    }
}
