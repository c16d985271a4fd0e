using Android.OS;
using Android.Views;
using Android.Widget;
using Presentation.Activities.Base;
using Presentation.Utils;
using Presentation.Utils.Utils;

namespace Presentation.Activities.SpgCheck
{
    public class SpgCheckDetailFragment : InventoryFragment, View.IOnClickListener
    {
        public static SpgCheckDetailFragment NewInstance()
        {
            return new SpgCheckDetailFragment();
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // In debug settings the activity keeps its default title instead of the scanned code.
            if (!AppData.UseDebugSettings(Activity))
            {
                // Arguments must be set before this runs, or the lookup fails; a missing caption
                // yields an empty title.
                Activity.Title = Arguments.GetString("Caption", string.Empty);
            }

            var view = ViewUtils.Inflate(inflater, Resource.Layout.spgcheck_detail_fragment, null, true);

            Button btOK = view.FindViewById<Button>(Resource.Id.btOK);
            Button btCancel = view.FindViewById<Button>(Resource.Id.btCancel);
            btOK.SetOnClickListener(this);
            btCancel.SetOnClickListener(this);

            return view;
        }

        /// <summary>
        /// OK and Cancel share this handler and both just close the screen, returning to the search
        /// screen.
        /// </summary>
        public void OnClick(View v)
        {
            Activity.Finish();
        }
    }
}
