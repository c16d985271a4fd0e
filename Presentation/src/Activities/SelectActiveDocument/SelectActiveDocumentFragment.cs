/*
 * Lists the active documents that match a filter and opens the document selection screen for the
 * one tapped. The filter values arrive as fragment arguments and are read once in OnCreateView
 * into fields. LoadDocuments uses them for the query, and ItemClicked forwards them as extras to
 * the next screen. The list is reloaded on every resume, and a null or empty result swaps the list
 * for an empty-state view.
 */
using System.Collections.Generic;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.Core.Content;
using AndroidX.RecyclerView.Widget;
using MelriVik.Omni.Domain.DataModel.Inventory.Documents;
using Presentation.Activities.Base;
using Presentation.Activities.Menu;
using Presentation.Adapters;
using Presentation.Models;
using Presentation.Utils;
using ZXing.Mobile;
using Activity = Android.App.Activity;


namespace Presentation.Activities.SelectActiveDocument
{
    public class SelectActiveDocumentFragment : InventoryFragment
    {
        /// <summary>
        /// Holds the last loaded result; each load replaces it wholesale.
        /// </summary>
        private List<ActiveDocumentValue> activeDocuments;
        private ActiveDocumentAdapter adapter;
        private DocumentModel documentModel;
        /// <summary>
        /// inputType and isReceivePO play no part in the query; they are only forwarded to the next
        /// screen in ItemClicked.
        /// </summary>
        private DocumentInputType inputType;
        private bool isReceivePO;
        private DocumentValueType valueType;
        private string value;
        private DocumentProcessType documentProcessType;
        private string locationCode;
        private DocumentType documentType;

        private RecyclerView documentRecyclerView;
        private View emptyView;

        public static SelectActiveDocumentFragment NewInstance()
        {
            return new SelectActiveDocumentFragment();
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            documentModel = new DocumentModel(Activity);

            // Each missing argument falls back to 0 or an empty string, so a missing enum argument
            // becomes that enum's zero value.
            valueType = (DocumentValueType)Arguments.GetInt("ValueType", 0);
            value = Arguments.GetString("Value", "");
            documentProcessType = (DocumentProcessType)Arguments.GetInt("DocumentProcessType", 0);
            locationCode = Arguments.GetString("LocationCode", "");
            documentType = (DocumentType)Arguments.GetInt("DocumentType", 0);
            inputType = (DocumentInputType)Arguments.GetInt("InputType", 0);
            isReceivePO = Arguments.GetBoolean("IsReceivePO", false);

            // The activity title comes from the Caption argument only when debug settings are off;
            // otherwise the existing title is kept.
            if (!Utils.AppData.UseDebugSettings(Activity))
            {
                Activity.Title = Arguments.GetString("Caption", string.Empty);
            }

            View view = Utils.Utils.ViewUtils.Inflate(inflater, Resource.Layout.activeDocument_main, null);

            documentRecyclerView = view.FindViewById<RecyclerView>(Resource.Id.documentRecyclerView);
            emptyView = view.FindViewById(Resource.Id.emptyView);

            ImageView emptyViewLogo = view.FindViewById<ImageView>(Resource.Id.emptyViewLogo);
            TextView emptyViewTextView = view.FindViewById<TextView>(Resource.Id.emptyViewTextView);

            Utils.Utils.ImageUtils.TintImage(emptyViewLogo.Drawable, new Color(ContextCompat.GetColor(Activity, Resource.Color.colorPrimary)));
            emptyViewTextView.Text = GetString(Resource.String.activeDocument_emptyListLine2);

            documentRecyclerView.SetLayoutManager(new LinearLayoutManager(Activity));
            // HasFixedSize tells the RecyclerView that adapter changes never alter its own size,
            // so it can skip a relayout when the items are replaced.
            documentRecyclerView.HasFixedSize = true;
            documentRecyclerView.AddItemDecoration(new DefaultItemDecoration(Activity));
            // Adapter
            adapter = new ActiveDocumentAdapter(ItemClicked);
            documentRecyclerView.SetAdapter(adapter);

            return view;
        }

        /// <summary>
        /// Loading here rather than in OnCreateView refreshes the list every time the screen
        /// returns to the front, for example after coming back from SelectDocumentActivity.
        /// </summary>
        public override void OnResume()
        {
            base.OnResume();
            LoadDocuments();
        }

        /// <summary>
        /// The method is async void, so OnResume does not wait for it and the views are updated
        /// when the query completes. The query combines the terminal's store id and terminal id
        /// from AppData with five of the fragment's filters.
        /// </summary>
        private async void LoadDocuments()
        {
            var result = await documentModel.GetActiveDocuments(Utils.AppData.Terminal.Store.Id,
                                                                Utils.AppData.Terminal.Id, 
                                                                valueType, 
                                                                value, 
                                                                documentProcessType,
                                                                locationCode,
                                                                documentType);

            // Null and empty results are treated alike: the list is hidden and the empty-state
            // view is shown.
            if (result == null || result.Count == 0)
            {
                documentRecyclerView.Visibility = ViewStates.Gone;
                emptyView.Visibility = ViewStates.Visible;
            }
            else
            {
                documentRecyclerView.Visibility = ViewStates.Visible;
                emptyView.Visibility = ViewStates.Gone;
            }

            // The adapter receives the result in both branches, so an empty load also replaces any
            // items that were shown before.
            activeDocuments = result;
            adapter.SetItems(activeDocuments);
        }


        private void ItemClicked(ActiveDocumentValue activeDocument)
        {
            // The same filters are forwarded unchanged, except that Value becomes the tapped
            // document's Id and Caption becomes its Name. For example, the location code and
            // document type from this screen reach SelectDocumentActivity as they are, while the
            // chosen document's Id narrows the value.
            var intent = new Intent();
            intent.SetClass(Activity, typeof(Presentation.Activities.SelectDocument.SelectDocumentActivity));
            intent.PutExtra("LocationCode", locationCode);
            intent.PutExtra("ValueType", (int)valueType);
            intent.PutExtra("Value", activeDocument.Id);
            intent.PutExtra("DocumentProcessType", (int)documentProcessType);
            intent.PutExtra("DocumentType", (int)documentType);
            intent.PutExtra("InputType", (int)inputType);
            intent.PutExtra("IsReceivePO", isReceivePO);

            intent.PutExtra("Caption", activeDocument.Name);

            StartActivity(intent);

        }


    }
}
