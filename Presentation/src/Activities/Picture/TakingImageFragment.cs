/*
 * Shows one captured picture with an editable comment and a delete button, as a page of the
 * picture pager. The page reads its picture from SharedImage.PictureInfos at its position, rotated
 * by 90 degrees, and writes comment edits straight back into that entry. Deleting asks for
 * confirmation, removes the picture through MaskModel, drops it from the shared list and
 * broadcasts the picture-table update that makes the pager rebuild its pages.
 */
using Android.OS;
using Android.Views;
using AndroidX.Fragment.App;
using Android.Widget;
using System;
using System.Collections.Generic;
using Presentation.Models;
using Android.Content;
using Android.Content.PM;
using Java.IO;
using Android.Text;
using Android.Provider;
using MelriVik.Omni.GUIExtensions.Android.Dialog;
using Presentation.Utils;
using Presentation.Utils.Utils;

namespace Presentation.Activities.Picture
{
    public class TakingImageFragment : Presentation.Activities.Base.InventoryFragment, ITextWatcher, Android.Views.View.IOnClickListener
    {
        const string ImageFolderName = "Inventory";
        private ImageView imageView;
        private EditText editText;
        /// <summary>
        /// Index into SharedImage.PictureInfos, and it must stay valid while the page lives because
        /// every handler indexes the list with it.
        /// </summary>
        private int position;
        private ImageButton buttonCancel;
        private MaskModel maskModel;

        /// <summary>
        /// The system rebuilds fragments through the empty constructor, so the position is also
        /// kept in the arguments and read back from there.
        /// </summary>
        public TakingImageFragment(int position)
        {
            this.position = position;
            Arguments = new Bundle();
            Arguments.PutInt("position", position);
        }

        public TakingImageFragment() { }

        public static TakingImageFragment NewInstance()
        {
            return new TakingImageFragment() { };
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            View view = ViewUtils.Inflate(inflater, Resource.Layout.viewpager_take_image2, null, true);
            maskModel = new MaskModel(Activity);
            // Prefers the value saved in the arguments, because after a system rebuild only the
            // empty constructor has run and the field is zero; with no arguments the field keeps
            // its value.
            position = Arguments?.GetInt("position", position) ?? position;
            // Without a camera app the layout is returned unbound, so editText, imageView and
            // buttonCancel stay null, which OnDestroy allows for with a null-conditional call.
            if (IsThereAnAppToTakePictures())
            {
                CreateDirectoryForPictures();

                editText = view.FindViewById<EditText>(Resource.Id.TakingPicture_Comment);
                buttonCancel = view.FindViewById<ImageButton>(Resource.Id.details_ImgBtnCancel);
                imageView = view.FindViewById<ImageView>(Resource.Id.TakingPicture_ImageView);
                imageView.SetImageResource(0);

                buttonCancel.SetOnClickListener(this);
                editText.Text = SharedImage.PictureInfos[position].TextComment ?? "";
                if (SharedImage.PictureInfos != null)
                {
                    // A 90-degree rotation with filtering turns, for example, a 1600 by 1200
                    // decoded image into a 1200 by 1600 bitmap for display.
                    Android.Graphics.Matrix matrix = new Android.Graphics.Matrix();
                    matrix.PostRotate(90);
                    Android.Graphics.Bitmap rotatedBitmap = Android.Graphics.Bitmap.CreateBitmap(
                        BitmapHelpers.DecodeImage(SharedImage.PictureInfos[position].Base64, true), 
                        0  , 
                        0, 
                        (BitmapHelpers.DecodeImage(SharedImage.PictureInfos[position].Base64, true)).Width, 
                        (BitmapHelpers.DecodeImage(SharedImage.PictureInfos[position].Base64, true)).Height, 
                        matrix, 
                        true);
                    imageView.SetImageBitmap(rotatedBitmap);
                }
                else
                {
                    imageView.SetImageResource(Resource.Drawable.no_image);
                }

                // The listener is attached after the initial text is set, so filling the box does
                // not count as an edit.
                editText.AddTextChangedListener(this);
            }
            
            return view;
        }

        private bool IsThereAnAppToTakePictures()
        {
            try
            {
                Intent intent = new Intent(MediaStore.ActionImageCapture);
                // MatchDefaultOnly limits the query to activities that accept implicit intents,
                // which are the ones the capture intent could launch; any exception counts as no
                // app.
                IList<Android.Content.PM.ResolveInfo> availableActivities = Activity.PackageManager.QueryIntentActivities(intent, PackageInfoFlags.MatchDefaultOnly);
                return availableActivities != null && availableActivities.Count > 0;
            }
            catch (Exception ex)
            {
                BaseModel.LogException(ex);
                return false;
            }
        }

        private void CreateDirectoryForPictures()
        {
            try
            {
                // The folder sits under the public Pictures directory; a failure is shown in a
                // toast, logged and then thrown on to the caller.
                File dir = new File(Android.OS.Environment.GetExternalStoragePublicDirectory(Android.OS.Environment.DirectoryPictures), ImageFolderName);
                if (!dir.Exists())
                {
                    dir.Mkdirs();
                }
            }
            catch (Exception ex)
            {
                Android.Widget.Toast.MakeText(Activity, "CreateDirectoryForPictures: " + ex.Message, Android.Widget.ToastLength.Short).Show();
                BaseModel.LogException(ex);
                throw ex;
            }
        }

        /// <summary>
        /// When the button with id cancel is pressed
        /// </summary>
        /// <param name="v">View v</param>
        public void OnClick(View v)
        {
            if (v.Id == Resource.Id.details_ImgBtnCancel)
            {
                DeletePictureInWorksheet();
            }
        }

        /// <summary>
        /// Because this is async void, OnClick returns at once and the deletion finishes later; the
        /// shared list changes only when MaskModel reports success, so a failed delete leaves the
        /// page and its index as they were.
        /// </summary>
        private async void DeletePictureInWorksheet()
        {
            AsyncDialog dialog = new AsyncDialog(Activity);
            dialog.SetMessage(string.Format(GetString(Resource.String.DeleteLinePicture)));
            dialog.SetPositiveButton(Resource.String.Yes);
            dialog.SetNegativeButton(Resource.String.No);

            var result = await dialog.Show();
            if (result == AsyncDialog.PosDialogResult.Positive)
            {
                var deletePicture = await maskModel.DeletePictureInWorksheet(SharedImage.PictureInfos[position]);
                if (deletePicture)
                {
                    SharedImage.PictureInfos.RemoveAt(position);
                    BroadcastUtils.SendBroadcast(Activity, "Com.Melrivik.Omni.Pos.UpdateTPictureTable");
                }
            }
        }

        public override void OnDestroy()
        {
            base.OnDestroy();
            SharedImage.Bitmap = null;
            imageView?.SetImageBitmap(null);
        }

        public void AfterTextChanged(IEditable s)
        {
            // Comment edits are stored only in the shared list entry; this class does not persist
            // them anywhere else.
            SharedImage.PictureInfos[position].TextComment = editText.Text ?? "";
        }

        public void BeforeTextChanged(Java.Lang.ICharSequence s, int start, int count, int after)
        {

        }

        public void OnTextChanged(Java.Lang.ICharSequence s, int start, int before, int count)
        {

        }
    }
}
