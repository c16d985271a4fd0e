/*
 * Shows one order for a security check. The order number comes from the "Barcode" argument, and
 * the service is asked to check it as soon as the view is built. The service and repository are
 * created in OnCreateView and shared by both calls, so CheckOrder and OnClick rely on OnCreateView
 * having run first. Both buttons report the result through the same service call, differing only
 * in the boolean passed, and then close the activity.
 */
using Android.OS;
using Android.Views;
using Android.Widget;
using MelriVik.Omni.Domain.DataModel.Base;
using MelriVik.Omni.Domain.Services.Inventory.ScanPayGo;
using MelriVik.Omni.Infrastructure.Data.Omniservice.Inventory.ScanPayGo;
using Presentation.Activities.Base;
using Presentation.Models;
using Presentation.Utils;
using Presentation.Utils.Utils;

namespace Presentation.Activities.SpgCheck
{
    public class SpgCheckDetailFragment : InventoryFragment, View.IOnClickListener
    {
        private ScanPayGoService scanPayGoService;
        private ScanPayGoRepository scanPayGoRepository;
        /// <summary>
        /// Read from the "Barcode" argument; null if the intent had no such extra.
        /// </summary>
        private string orderNo;

        public static SpgCheckDetailFragment NewInstance()
        {
            return new SpgCheckDetailFragment();
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            scanPayGoService = new ScanPayGoService();
            scanPayGoRepository = new ScanPayGoRepository();
            orderNo = Arguments.GetString("Barcode");

            // Outside debug settings the title becomes the caption, or empty when none was passed.
            if (!AppData.UseDebugSettings(Activity))
            {
                Activity.Title = Arguments.GetString("Caption", string.Empty);
            }

            var view = ViewUtils.Inflate(inflater, Resource.Layout.spgcheck_detail_fragment, null, true);

            Button btOK = view.FindViewById<Button>(Resource.Id.btOK);
            Button btCancel = view.FindViewById<Button>(Resource.Id.btCancel);
            btOK.SetOnClickListener(this);
            btCancel.SetOnClickListener(this);

            // CheckOrder is async void, so the view is returned before the check ends; a refused
            // order can close the activity after the screen has already appeared.
            CheckOrder();

            return view;
        }

        /// <summary>
        /// An order the service refuses shows the service's error and closes the screen.
        /// </summary>
        private async void CheckOrder()
        {
            try
            {
                await scanPayGoService.ScanPayGoOrderCheckAsync(scanPayGoRepository, orderNo);
            }
            catch (LSOmniException ex)
            {
                await new BaseModel(Activity).ShowDialogAsync(ex.Message);
                Activity.Finish();
            }
        }

        /// <summary>
        /// OK logs a passed security check and Cancel a failed one, then the screen closes,
        /// returning to the search screen.
        /// </summary>
        public async void OnClick(View v)
        {
            try
            {
                // The third argument is always empty; the boolean is true only when the tapped
                // view is the OK button, so Cancel logs false.
                await scanPayGoService.ScanPayGoLogSecurityCheckResponceAsync(scanPayGoRepository, orderNo, string.Empty, v.Id == Resource.Id.btOK);
            }
            catch (LSOmniException ex)
            {
                await new BaseModel(Activity).ShowDialogAsync(ex.Message);
            }
            // Runs whether logging succeeded or threw, after any error dialog's task completes, so
            // the screen closes in both cases.
            Activity.Finish();
        }
    }
}
