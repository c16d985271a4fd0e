/*
 * Search screen for the order check. An order number typed into the search view or read by the
 * camera scanner opens the detail activity, with the same text sent as both its title and its
 * order number. Submitting clears the box first, so it is empty when the user comes back. The
 * magnifier and barcode icons are tinted with the primary colour, and tapping the barcode icon
 * starts the scanner.
 */
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.Core.Content;
using AndroidX.Core.Graphics.Drawable;
using Presentation.Activities.Base;
using Presentation.Utils;
using Presentation.Utils.Utils;
using ZXing.Mobile;
using SearchView = AndroidX.AppCompat.Widget.SearchView;

namespace Presentation.Activities.SpgCheck
{
    public class SpgCheckFragment : InventoryFragment, SearchView.IOnQueryTextListener, View.IOnClickListener
    {
        SearchView searchView;

        public static SpgCheckFragment NewInstance()
        {
            return new SpgCheckFragment();
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            if (!AppData.UseDebugSettings(Activity))
            {
                Activity.Title = Arguments.GetString("Caption", string.Empty);
            }

            var view = ViewUtils.Inflate(inflater, Resource.Layout.spgcheck_fragment, null, true);

            //set the searchview
            this.searchView = view.FindViewById<SearchView>(Resource.Id.searchView);
            // Keeps the search field always open as a text box instead of collapsing it to an
            // icon.
            searchView.SetIconifiedByDefault(false);
            searchView.SetOnQueryTextListener(this);

            //change color of the search icon
            ImageView searchMag = view.FindViewById<ImageView>(Resource.Id.search_mag_icon);
            // The compat wrapper gives a drawable that accepts a tint; the same steps are repeated
            // for the barcode icon below.
            Drawable searchDrawable = DrawableCompat.Wrap(searchMag.Drawable);
            DrawableCompat.SetTint(searchDrawable, new Color(ContextCompat.GetColor(Activity, Resource.Color.Primary)));
            DrawableCompat.Unwrap(searchDrawable);

            //change color of the BARCODE icon
            ImageView barcodeIcon = view.FindViewById<ImageView>(Resource.Id.search_barcode);
            Drawable barcodeDrawable = DrawableCompat.Wrap(barcodeIcon.Drawable);
            DrawableCompat.SetTint(barcodeDrawable, new Color(ContextCompat.GetColor(Activity, Resource.Color.Primary)));
            DrawableCompat.Unwrap(barcodeDrawable);

            //set icon listener
            barcodeIcon.SetOnClickListener(this);

            return view;
        }

        public bool OnQueryTextChange(string newText)
        {
            // False leaves text changes to the search view's default handling; nothing is searched
            // while typing.
            return false;
        }

        public bool OnQueryTextSubmit(string query) //user pressed Enter on the keyboard -> start detail intent
        {
            // False clears the text without firing another submit, so this method does not run
            // again.
            searchView.SetQuery(string.Empty, false);

            var intent = new Intent();
            intent.SetClass(Activity, typeof(SpgCheckDetailActivity));
            // The query serves as both title and order number; the detail fragment reads them as
            // "Caption" and "Barcode".
            intent.PutExtra("Caption", query);
            intent.PutExtra("Barcode", query);
            StartActivity(intent);

            // True marks the submit as handled, so the search view takes no default action.
            return true;
        }

        public async void OnClick(View v)
        {
            var options = new MobileBarcodeScanningOptions();
            // Limits scanning to the formats the shared helper reports as supported.
            options.PossibleFormats = CameraBarcodeScannerUtils.GetSupportedBarcodeFormats();

            // The scanner library is initialised with the application before a scanner is created.
            MobileBarcodeScanner.Initialize(Activity.Application);

            var scanner = new MobileBarcodeScanner();
            var result = await scanner.Scan(options);
            // A null result or empty text opens nothing; otherwise the scanned text is used
            // exactly like a typed query.
            if (result != null && !string.IsNullOrEmpty(result.Text))
            {
                var intent = new Intent();
                intent.SetClass(Activity, typeof(SpgCheckDetailActivity));
                intent.PutExtra("Caption", result.Text);
                intent.PutExtra("Barcode", result.Text);
                StartActivity(intent);
            }
        }
    }
}
