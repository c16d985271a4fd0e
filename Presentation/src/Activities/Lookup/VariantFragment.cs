/*
 * Lists the variants of the item whose id arrives in the arguments and returns the tapped
 * variant's id to the screen that opened it. The list starts empty and is filled when the
 * asynchronous load completes; a tap sets an OK result carrying VariantId on the hosting activity
 * and finishes it.
 */
using Android.App;
using Android.OS;
using Android.Views;
using AndroidX.RecyclerView.Widget;
using Presentation.Activities.Base;
using Presentation.Adapters;
using Presentation.Models;
using Presentation.Utils.Utils;
using MelriVik.Omni.Domain.DataModel.Base.Retail;

namespace Presentation.Activities.Lookup
{
    public class VariantFragment : InventoryFragment
    {
        private VariantAdapter adapter;
        private ItemModel itemModel;

        private RecyclerView itemLookupRecyclerView;

        public static VariantFragment NewInstance()
        {
            return new VariantFragment();
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            itemModel = new ItemModel(Activity);

            // Set by the item lookup when it opens the variant screen for an item that has
            // variants.
            string itemId = Arguments.GetString("ItemId");

            View layout = ViewUtils.Inflate(inflater, Resource.Layout.layout_variant_lookup, null, true);
            itemLookupRecyclerView = layout.FindViewById<RecyclerView>(Resource.Id.variantLookupRecyclerView);

            itemLookupRecyclerView.SetLayoutManager(new LinearLayoutManager(Activity));
            itemLookupRecyclerView.HasFixedSize = true;
            itemLookupRecyclerView.AddItemDecoration(new DefaultItemDecoration(Activity));
            adapter = new VariantAdapter(ItemClicked);
            itemLookupRecyclerView.SetAdapter(adapter);

            LoadVariants(itemId);
            return layout;
        }

        private async void LoadVariants(string itemId)
        {
            var variants = await itemModel.VariantsGetByItemId(itemId);
            adapter.SetItems(variants); 
        }

        private void ItemClicked(VariantRegistration variant)
        {
            var intent = new Android.Content.Intent();
            // ItemLookupFragment.OnActivityResult reads this VariantId extra and looks the variant
            // up again for its stored item.
            intent.PutExtra("VariantId", variant.Id);
            Activity.SetResult(Result.Ok, intent);
            Activity.Finish();
        }
    }
}
