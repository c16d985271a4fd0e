/*
 * Lists the inventory documents for the terminal's store that match the criteria passed in the
 * fragment's arguments, and lets the user open one. OnCreateView copies the arguments and the
 * saved sort order into fields and wires a DocumentAdapter to the RecyclerView. OnResume fetches
 * through DocumentModel, either the general list or, when an item was passed, the documents for
 * that item; LoadDocuments then switches between list and empty view, and SetItems sorts before
 * handing the list to the adapter. The sort menu saves the choice and re-sorts the list already
 * held without fetching again. Tapping a document shows OpenDocumentDialog, whose callback starts
 * DocumentActivity.
 */
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.Core.Content;
using AndroidX.RecyclerView.Widget;
using MelriVik.Omni.Domain.DataModel.Inventory.Documents;
using Presentation.Activities.Base;
using Presentation.Activities.Document;
using Presentation.Adapters;
using Presentation.Dialogs;
using Presentation.Models;
using Presentation.Utils;

namespace Presentation.Activities.SelectDocument
{
    using Document = MelriVik.Omni.Domain.DataModel.Inventory.Documents.Document;
    using ItemDocument = MelriVik.Omni.Domain.DataModel.Inventory.Documents.ItemDocument;
    public class SelectDocumentFragment : InventoryFragment
    {
        /// <summary>
        /// The last fetched list, replaced by its sorted copy in SetItems; null until the first
        /// OnResume fetch completes.
        /// </summary>
        private List<Document> documents;
        private DocumentAdapter adapter;
        private DocumentModel documentModel;
        private DocumentInputType inputType;
        private bool isReceivePO;
        private DocumentSortOrder sortOrder;
        private DocumentValueType valueType;
        private string value;
        private DocumentProcessType documentProcessType;
        private string locationCode;
        private DocumentType documentType;
        /// <summary>
        /// Set only when the arguments contain "ItemId"; its presence makes OnResume call
        /// GetItemDocuments instead of GetDocuments.
        /// </summary>
        private ItemDocument itemDocument;
        private RecyclerView documentRecyclerView;
        private View emptyView;
        private string itemNo;

        public static SelectDocumentFragment NewInstance()
        {
            return new SelectDocumentFragment();
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // Without this the fragment's OnCreateOptionsMenu is not called, and the sort entries
            // would not appear.
            HasOptionsMenu = true;

            documentModel = new DocumentModel(Activity);
            // SetItems treats 0 as "by Id ascending" and any other value as "by ExpectedDate
            // descending", so with no saved preference the default 1 gives the ExpectedDate order.
            sortOrder = (DocumentSortOrder) Utils.Utils.PreferenceUtils.GetInt(Activity, "DocumentSortOrder", 1);
            // Missing keys fall back to 0, an empty string or false. These values are passed
            // unchanged to the DocumentModel query.
            valueType = (DocumentValueType) Arguments.GetInt("ValueType", 0);
            value = Arguments.GetString("Value", "");
            documentProcessType = (DocumentProcessType)Arguments.GetInt("DocumentProcessType", 0);
            locationCode = Arguments.GetString("LocationCode", "");
            documentType = (DocumentType)Arguments.GetInt("DocumentType", 0);
            inputType = (DocumentInputType) Arguments.GetInt("InputType", 0);
            isReceivePO = Arguments.GetBoolean("IsReceivePO", false);
            // The Caption title is applied only when debug settings are off.
            if (!AppData.UseDebugSettings(Activity))
            {
                Activity.Title = Arguments.GetString("Caption", string.Empty);
            }
            if (Arguments.ContainsKey("ItemId"))
            {
                // Only "ItemId" is checked, so a missing ItemId2, VariantId or VariantId2 becomes
                // an empty string.
                itemDocument = new ItemDocument()
                {
                    ItemNo1 = Arguments.GetString("ItemId", string.Empty),
                    ItemNo2 = Arguments.GetString("ItemId2", string.Empty),
                    Variant1 = Arguments.GetString("VariantId", string.Empty),
                    Variant2 = Arguments.GetString("VariantId2", string.Empty)
                };
            }
            View view = Utils.Utils.ViewUtils.Inflate(inflater, Resource.Layout.DocumentList, null);
            documentRecyclerView = view.FindViewById<RecyclerView>(Resource.Id.documentRecyclerView);
            emptyView = view.FindViewById(Resource.Id.emptyLayout);
            var emptyImage = view.FindViewById<ImageView>(Resource.Id.emptyImage);
            Utils.Utils.ImageUtils.TintImage(emptyImage.Drawable, new Color(ContextCompat.GetColor(Activity, Resource.Color.primary)));
            documentRecyclerView.SetLayoutManager(new LinearLayoutManager(Activity));
            // Tells the RecyclerView that its own size does not depend on the adapter's contents,
            // so content changes do not trigger a relayout of the whole list.
            documentRecyclerView.HasFixedSize = true;
            documentRecyclerView.AddItemDecoration(new DefaultItemDecoration(Activity));
            adapter = new DocumentAdapter(ItemClicked);
            documentRecyclerView.SetAdapter(adapter);
            return view;
        }

        /// <summary>
        /// Runs on every resume, so returning from DocumentActivity refetches the list with the
        /// same criteria.
        /// </summary>
        public override async void OnResume()
        {
            base.OnResume();
            // This local shadows the field. LoadDocuments stores the result in the field.
            List<Document> documents;
            if (itemDocument == null)
            {
                documents = await documentModel.GetDocuments(AppData.Terminal.Store.Id, AppData.Terminal.Id, valueType, value, documentProcessType, locationCode, documentType, inputType, isReceivePO, itemNo);
            }
            else
            {
                documents = await documentModel.GetItemDocuments(AppData.Terminal.Store.Id, AppData.Terminal.Id, valueType, value, documentProcessType, locationCode, itemDocument, inputType, isReceivePO);
            }
            LoadDocuments(documents);
        }

        private void LoadDocuments(List<Document> documents)
        {
            // A null result and an empty result are treated the same: the list is hidden and the
            // empty layout is shown.
            if (documents == null || documents.Count == 0)
            {
                documentRecyclerView.Visibility = ViewStates.Gone;
                emptyView.Visibility = ViewStates.Visible;
            }
            else
            {
                documentRecyclerView.Visibility = ViewStates.Visible;
                emptyView.Visibility = ViewStates.Gone;
            }
            // The list is stored even when it is null; SetItems then keeps it null through the
            // null-conditional calls.
            this.documents = documents;
            SetItems();
        }

        private void SetItems()
        {
            // Example: for documents with Ids 3, 1, 2 and sortOrder 0, the adapter gets 1, 2, 3.
            // For any other sortOrder the latest ExpectedDate comes first.
            if (sortOrder == 0)
            {
                documents = documents?.OrderBy(x => x.Id).ToList();
            }
            else
            {
                documents = documents?.OrderByDescending(x => x.ExpectedDate).ToList();
            }

            // The adapter always receives the freshly sorted list, so a sort change is shown
            // without a refetch.
            adapter.SetItems(documents);
        }

        private void ItemClicked(Document document)
        {
            // DocumentActivity is started only if the dialog invokes this callback; otherwise the
            // tap does nothing more.
            OpenDocumentDialog dialog = new OpenDocumentDialog(document, () =>
            {
                var intent = new Intent();
                intent.SetClass(Activity, typeof(DocumentActivity));
                intent.PutExtra("DocumentId", document.Id);
                intent.PutExtra("DocumentNumber", document.DocumentNumber);
                // InputType, DocumentType, LocationCode and IsReceivePO come from this screen's
                // own arguments, not from the chosen document.
                intent.PutExtra("InputType", (int)inputType);
                intent.PutExtra("DocumentType", (int)documentType);
                intent.PutExtra("LocationCode", locationCode);
                intent.PutExtra("IsReceivePO", isReceivePO);
                // Forwarded straight from this fragment's arguments, with false when absent.
                intent.PutExtra("DocumentPost", Arguments.GetBoolean("DocumentPost", false));
                intent.PutExtra("Caption", document.DocumentNumber);
                StartActivity(intent);
            });
            dialog.Show(Activity);
        }

        public override void OnCreateOptionsMenu(IMenu menu, MenuInflater inflater)
        {
            inflater.Inflate(Resource.Menu.menu_sort, menu);
            base.OnCreateOptionsMenu(menu, inflater);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                case Resource.Id.action_sortDescending:
                    // The choice is saved as a preference, so the next OnCreateView starts in the
                    // same order.
                    Utils.Utils.PreferenceUtils.SetInt(Activity, "DocumentSortOrder", (int)DocumentSortOrder.Descending);
                    sortOrder = DocumentSortOrder.Descending;
                    SetItems();
                    return true;
                case Resource.Id.action_sortAscending:
                    Utils.Utils.PreferenceUtils.SetInt(Activity, "DocumentSortOrder", (int)DocumentSortOrder.Ascending);
                    sortOrder = DocumentSortOrder.Ascending;
                    SetItems();
                    return true;
                default:
                    return base.OnOptionsItemSelected(item);
            }
        }
    }
}
