/*
 * Lists the counting areas of one mask and lets the user filter them with a search query; tapping
 * an area opens the journal for that area and closes this screen. The mask id and caption come
 * from the fragment arguments, which the hosting activity fills from its launching intent. Each
 * resume, each submitted query and each clearing of the query run CountingAreaSearch. That method
 * awaits the model and passes the result to LoadCountingAreas, which switches between the list and
 * an empty-result view. A flag drops new searches while one is still awaiting.
 */
using System.Collections.Generic;
using Android.Content;
using Android.OS;
using AndroidX.Core.Content;
using AndroidX.RecyclerView.Widget;
using Android.Views;
using Android.Widget;
using SearchView = AndroidX.AppCompat.Widget.SearchView;
using MelriVik.Omni.Domain.DataModel.Inventory.Masks;
using MelriVik.Omni.GUIExtensions.Android.Dialog;
using Presentation.Activities.Base;
using Presentation.Activities.Journal;
using Presentation.Adapters;
using Presentation.Models;
using Presentation.Utils;
using Presentation.Utils.Utils;

namespace Presentation.Activities.CountingArea
{
    public class CountingAreaFragment : InventoryFragment, SearchView.IOnQueryTextListener
    {
        /// <summary>
        /// The list last handed to the adapter, kept in step with it by LoadCountingAreas.
        /// </summary>
        private List<MelriVik.Omni.Domain.DataModel.Inventory.Masks.CountingArea> countingAreas;
        private CountingAreaAdapter adapter;
        private CountingAreaModel countingAreaModel;
        /// <summary>
        /// Guards CountingAreaSearch so only one model request runs at a time; queries arriving
        /// meanwhile are ignored, not queued.
        /// </summary>
        private bool searchInProgress = false;

        private RecyclerView itemLookupRecyclerView;
        private SearchView searchView;
        private View emptyView;

        private string maskId;

        public static CountingAreaFragment NewInstance()
        {
            return new CountingAreaFragment();
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            countingAreaModel = new CountingAreaModel(Activity);
            // The mask id scopes both the full listing and the text search, and is forwarded to
            // the journal.
            maskId = Arguments.GetString("MaskId");

            // The caption replaces the activity title only when AppData.UseDebugSettings returns
            // false; a missing caption gives an empty title.
            if (!AppData.UseDebugSettings(Activity))
            {
                Activity.Title = Arguments.GetString("Caption", string.Empty);
            }

            View view = ViewUtils.Inflate(inflater, Resource.Layout.fragment_counting_area, null, true);
            itemLookupRecyclerView = view.FindViewById<RecyclerView>(Resource.Id.countingAreaRecyclerView);
            emptyView = view.FindViewById(Resource.Id.viewEmptyFilter);

            // The empty-result view gets an icon tinted with the theme's secondary colour and a
            // "no area found" message.
            ImageView ivEmptySearch = view.FindViewById<ImageView>(Resource.Id.iconEmptyFilter);
            Android.Graphics.Color tintColor = new Android.Graphics.Color(ContextCompat.GetColor(Activity, Resource.Color.theme_secondary));
            ImageUtils.TintImage(ivEmptySearch.Drawable, tintColor);
            TextView tvEmptySearch = view.FindViewById<TextView>(Resource.Id.textViewEmptyFilter);
            tvEmptySearch.Text = GetString(Resource.String.countingArea_msg_noAreaFound);

            itemLookupRecyclerView.SetLayoutManager(new LinearLayoutManager(Activity));
            // Declares that adapter content changes do not change the RecyclerView's own size, so
            // it can skip a full relayout on updates.
            itemLookupRecyclerView.HasFixedSize = true;
            itemLookupRecyclerView.AddItemDecoration(new DefaultItemDecoration(Activity));
            searchView = view.FindViewById<SearchView>(Resource.Id.countingAreaSearchView);
            // Keeps the search field expanded instead of collapsing it to an icon.
            searchView.SetIconifiedByDefault(false);
            searchView.SetOnQueryTextListener(this);

            // Row taps reach ItemClicked through this callback.
            adapter = new CountingAreaAdapter(ItemClicked);
            itemLookupRecyclerView.SetAdapter(adapter);

            return view;
        }

        public override void OnResume()
        {
            base.OnResume();
            // Submitting an empty query on each resume reloads the full list of the mask's areas.
            OnQueryTextSubmit(string.Empty);
        }

        void ItemClicked(MelriVik.Omni.Domain.DataModel.Inventory.Masks.CountingArea countingArea)
        {
            ShowJournalScreen(countingArea);
        }

        public bool OnQueryTextChange(string newText)
        {
            // Only emptying the field reloads the full list; other edits wait for a submit.
            // Returning false leaves the SearchView's default handling in place.
            if (string.IsNullOrEmpty(newText))
            {
                OnQueryTextSubmit(string.Empty);
            }

            return false;
        }

        public bool OnQueryTextSubmit(string query)
        {
            // Focus leaves the search field before the search starts.
            searchView.ClearFocus();
            CountingAreaSearch(query);

            return false;
        }

        /// <summary>
        /// Runs as async void, so listeners return at once without waiting for the result.
        /// </summary>
        private async void CountingAreaSearch(string query)
        {
            if (!searchInProgress)
            {
                searchInProgress = true;
                // A null or empty query lists all areas of the mask; any other text goes to the
                // model's search for that mask.
                if (string.IsNullOrEmpty(query))
                {
                    var items = await countingAreaModel.CountingAreasGetByMaskId(maskId);
                    LoadCountingAreas(items, true);
                }
                else
                {
                    var items = await countingAreaModel.CountingAreasSearch(maskId, query);
                    LoadCountingAreas(items, true);
                }
                searchInProgress = false;
            }
        }

        /// <summary>
        /// A null or empty list hides the RecyclerView and shows the empty view; otherwise the
        /// reverse. In both cases the list, even null, is stored and given to the adapter.
        /// </summary>
        void LoadCountingAreas(List<MelriVik.Omni.Domain.DataModel.Inventory.Masks.CountingArea> countingAreas, bool shouldSkipScreenIfEmpty = false)
        {
            if (countingAreas == null || countingAreas.Count == 0)
            {
                itemLookupRecyclerView.Visibility = ViewStates.Gone;
                emptyView.Visibility = ViewStates.Visible;
            }
            else
            {
                itemLookupRecyclerView.Visibility = ViewStates.Visible;
                emptyView.Visibility = ViewStates.Gone;
            }

            this.countingAreas = countingAreas;
            adapter.SetItems(countingAreas);
        }

        /// <summary>
        /// Starts the journal for the mask. With no area it reuses this screen's caption. With an
        /// area it adds AreaId and builds the caption from the journal_title_area format and the
        /// area name.
        /// </summary>
        void ShowJournalScreen(MelriVik.Omni.Domain.DataModel.Inventory.Masks.CountingArea area = null)
        {
            var intent = new Intent();
            intent.SetClass(Activity, typeof(JournalActivity));
            intent.PutExtra("MaskId", maskId);           
            if (area == null)
            {
                intent.PutExtra("Caption", Arguments.GetString("Caption", string.Empty));
            }
            else
            {
                intent.PutExtra("AreaId", area.Id);   
                intent.PutExtra("Caption", string.Format(GetString(Resource.String.journal_title_area), area.AreaName));
            }

            // The item and variant ids are forwarded only when both keys are present.
            if (Arguments.ContainsKey("ItemId") && Arguments.ContainsKey("VariantId"))
            {
                intent.PutExtra("ItemId", Arguments.GetString("ItemId"));
                intent.PutExtra("VariantId", Arguments.GetString("VariantId"));
            }
            StartActivity(intent);
            // Finishing this screen keeps the counting-area list out of the back stack behind the
            // journal.
            Activity.Finish();
        }
    }
}
