/*
 * Runs the capture flow for one worksheet line: a pager of TakingImageFragment pages over
 * SharedImage.PictureInfos, a dots indicator, and a button that launches the camera. A capture
 * writes to a temp file recorded in SharedImage.ImageFile. When the camera returns, the image is
 * loaded at screen size, shrunk by a size-based factor, Base64-encoded, appended to the shared
 * list, shown as the last page and saved through PictureInfoRepository. Deletions made on a page
 * come back as a broadcast, which rebuilds the adapter while this fragment is resumed.
 */
using Android.Content;
using Android.OS;
using Android.Views;
using AndroidX.Core.Content;
using AndroidX.Fragment.App;
using AndroidX.ViewPager.Widget;
using Com.Solnerex.Viewpagerdotsindicator;
using MelriVik.Omni.Domain.DataModel.Inventory.Masks;
using MelriVik.Omni.Infrastructure.Data.SQLite.Inventory.Masks;
using Presentation.Activities.Base;
using Presentation.Models;
using Presentation.Utils;
using Presentation.Utils.Utils;
using System;
using System.Linq;

namespace Presentation.Activities.Picture
{
    public class TakingImageViewPagerFragment : InventoryFragment, Android.Views.View.IOnClickListener, IBroadcastObserver
    {
        public AndroidX.ViewPager.Widget.ViewPager pictureViewPager;
        private WormDotsIndicator viewPagerIndicator;
        private Android.Widget.Button buttonTakeImage;
        private MaskModel maskModel;
        /// <summary>
        /// Both ids come from the arguments; the line id is set on each saved picture and the mask
        /// id is passed to the repository.
        /// </summary>
        private string pictureLineId, pictureMaskId; 

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            maskModel = new MaskModel(Activity);
            pictureLineId = Arguments.GetString("PictureLineNumber");
            pictureMaskId = Arguments.GetString("PictureMaskId");

            View view = ViewUtils.Inflate(inflater, Resource.Layout.viewpager_take_image, null, true);
            pictureViewPager = view.FindViewById<AndroidX.ViewPager.Widget.ViewPager>(Resource.Id.viewpager_viewpager);
            viewPagerIndicator = view.FindViewById<WormDotsIndicator>(Resource.Id.viewpager_viewpagerIndicator);
            buttonTakeImage = view.FindViewById<Android.Widget.Button>(Resource.Id.viewpager_BtnTakePhoto);

            pictureViewPager.Adapter = new PictureAdapter(ChildFragmentManager);
            // Asking for the item at Count, one past the last index, lands on the last page
            // because ViewPager clamps the index; with three pictures the pager opens on page 2.
            pictureViewPager.SetCurrentItem(SharedImage.PictureInfos.Count, true);
            viewPagerIndicator.SetViewPager(pictureViewPager);
            CheckViewPagerIndicatorVisability();
            
            buttonTakeImage.SetOnClickListener(this);
            
            return view;
        }

        public static TakingImageViewPagerFragment NewInstance()
        {
            return new TakingImageViewPagerFragment() { };
        }

        public void CheckViewPagerIndicatorVisability()
        {
            // The dots appear only with two or more pictures; with one picture or none they are
            // removed from the layout.
            if (SharedImage.PictureInfos.Count > 1) 
                viewPagerIndicator.Visibility = Android.Views.ViewStates.Visible;
            else 
                viewPagerIndicator.Visibility = Android.Views.ViewStates.Gone;
        }

        public void OnClick(View v)
        {
            if (v.Id == Resource.Id.viewpager_BtnTakePhoto)
            {
                TakePicture();
            }
        }

        private void TakePicture()
        {
            try
            {
                var intent = new Intent(Android.Provider.MediaStore.ActionImageCapture);
                // The file is kept in SharedImage so that OnActivityResult can find the file the
                // camera wrote into.
                SharedImage.ImageFile = createImageFile();

                Android.Net.Uri imageUri = null;
                if ((int)Build.VERSION.SdkInt >= 24)
                {
                    imageUri = FileProvider.GetUriForFile(Activity, "com.melrivik.inventory.android", SharedImage.ImageFile);
                }
                else //When using 23 or below
                {
                    imageUri = Android.Net.Uri.FromFile(SharedImage.ImageFile);
                }
                    
                intent.PutExtra(Android.Provider.MediaStore.ExtraOutput, imageUri);
                // OnActivityResult does not check this request code and treats any result that is
                // not cancelled as a capture.
                StartActivityForResult(intent, 0);
            }
            catch (Exception ex)
            {
                BaseModel.LogException(ex);
            }
        }

        public override void OnResume()
        {
            base.OnResume();
            // The observer is registered only while the fragment is resumed, so update broadcasts
            // that arrive while it is paused are not handled.
            if (Activity is InventoryActivity)
            {
                (Activity as InventoryActivity).AddObserver(this);
            }
        }

        public override void OnPause()
        {
            base.OnPause();
            if (Activity is InventoryActivity)
            {
                (Activity as InventoryActivity).RemoveObserver(this);
            }
        }

        public override void OnStop()
        {
            base.OnStop();
        }

        private Java.IO.File createImageFile()
        {
            string timeStamp = DateTime.Now.ToString("yyyyMMdd-HHmmss");
            Java.IO.File storageDir = new Java.IO.File(Android.App.Application.Context.GetExternalFilesDir(Android.OS.Environment.DirectoryPictures).ToString());
            Java.IO.File Pictures = new Java.IO.File(Android.OS.Environment.GetExternalStoragePublicDirectory(Android.OS.Environment.DirectoryPictures).ToString());
            // CreateTempFile puts a generated number between the timestamp prefix and the .png
            // suffix, so two captures in the same second still get separate files in the app's own
            // external Pictures folder.
            return Java.IO.File.CreateTempFile(timeStamp, ".png", storageDir);
        }

        public override void OnActivityResult(int requestCode, int resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);
            if (resultCode == (int)Android.App.Result.Canceled)
                return;

            try
            {
                Intent mediaScanIntent = new Intent("android.intent.action.MEDIA_SCANNER_SCAN_FILE");
                Android.Net.Uri contentUri = null;
                if ((int)Build.VERSION.SdkInt >= 24)
                {
                    contentUri = FileProvider.GetUriForFile(Activity, "com.melrivik.inventory.android", SharedImage.ImageFile);
                }
                else //When using 23 or below
                {
                    contentUri = Android.Net.Uri.FromFile(SharedImage.ImageFile);
                }
                mediaScanIntent.SetData(contentUri);

                int height = Resources.DisplayMetrics.HeightPixels;
                int width = Resources.DisplayMetrics.WidthPixels;
                // The first pass reads the file at the display's pixel size, and the second pass
                // shrinks it further by the factor from GetWeightFromByteCount.
                SharedImage.Bitmap = BitmapHelpers.LoadAndResizeBitmap(SharedImage.ImageFile.Path, width, height);
                if (SharedImage.Bitmap != null)
                {
                    decimal weight = GetWeightFromByteCount();
                    // For example, a 2000 by 1500 bitmap with a byte count of 12,000,000 gets 0.45
                    // and becomes 900 by 675.
                    SharedImage.Bitmap = BitmapHelpers.GetResizedBitmap(SharedImage.Bitmap, Convert.ToInt32(SharedImage.Bitmap.Width * weight), Convert.ToInt32(SharedImage.Bitmap.Height * weight));       

                    PictureInfo pictureInfo = new PictureInfo();
                    pictureInfo.Base64 = BitmapHelpers.GetBase64StringFromBitmap(SharedImage.Bitmap, 1000000);
                    pictureInfo.FileName = SharedImage.ImageFile.Name;
                    SharedImage.PictureInfos.Add(pictureInfo);

                    pictureViewPager.Adapter.NotifyDataSetChanged();
                    // The list already holds the new picture, so Count points past it and the
                    // clamped index moves the pager to that picture as the last page.
                    pictureViewPager.SetCurrentItem(SharedImage.PictureInfos.Count, true);

                    PictureInfoRepository pictureInfoRepository = new PictureInfoRepository();
                    pictureInfo.TransactionLineId = pictureLineId;
                    // The picture is saved only after it is shown; a failure here is caught below,
                    // shown in a toast and logged, and the entry stays in the list.
                    pictureInfoRepository.PictureInfoSave(pictureInfo, pictureMaskId);

                    CheckViewPagerIndicatorVisability();
                }
            }
            catch (Exception ex)
            {
                Android.Widget.Toast.MakeText(Activity, "OnActivityResult: " + ex.Message, Android.Widget.ToastLength.Short).Show();
                BaseModel.LogException(ex);
            }
            GC.Collect();
        }

        /// <summary>
        /// Larger bitmaps get smaller factors, from 0.8 above 1,000,000 bytes down to 0.17 above
        /// 35,000,000, and anything at or below 1,000,000 bytes gets 0.5; the starting 0.1 is
        /// always replaced by one of the branches.
        /// </summary>
        private decimal GetWeightFromByteCount()
        {
            decimal weight = 0.1m;
            if (SharedImage.Bitmap.ByteCount > 50000000)
                weight = 0.17m;
            else if (SharedImage.Bitmap.ByteCount > 40000000)
                weight = 0.17m;
            else if (SharedImage.Bitmap.ByteCount > 35000000)
                weight = 0.17m;
            else if (SharedImage.Bitmap.ByteCount > 30000000)
                weight = 0.18m;
            else if (SharedImage.Bitmap.ByteCount > 25000000)
                weight = 0.2m;
            else if (SharedImage.Bitmap.ByteCount > 20000000)
                weight = 0.25m;
            else if (SharedImage.Bitmap.ByteCount > 10000000)
                weight = 0.45m;
            else if (SharedImage.Bitmap.ByteCount > 8000000)
                weight = 0.5m;
            else if (SharedImage.Bitmap.ByteCount > 5000000)
                weight = 0.6m;
            else if (SharedImage.Bitmap.ByteCount > 3000000)
                weight = 0.7m;
            else if (SharedImage.Bitmap.ByteCount > 1000000)
                weight = 0.8m;
            else 
                weight = 0.5m;

            return weight;
        }

        public void BroadcastReceived(Intent intent)
        {
            // A page sends this after a successful deletion; binding a new adapter and reattaching
            // the indicator makes both reflect the shorter list, and the pager then moves to the
            // last page.
            if (intent.Action == "Com.Melrivik.Omni.Pos.UpdateTPictureTable")
            {
                pictureViewPager.Adapter.NotifyDataSetChanged(); 
                pictureViewPager.Adapter = new PictureAdapter(ChildFragmentManager);
                pictureViewPager.SetCurrentItem(SharedImage.PictureInfos.Count, true);
                viewPagerIndicator.SetViewPager(pictureViewPager);
                CheckViewPagerIndicatorVisability();
            }
        }

    }
}
