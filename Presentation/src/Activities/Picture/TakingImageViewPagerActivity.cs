/*
 * Opens the picture pager screen: on first creation it adds TakingImageViewPagerFragment and gives
 * it the launching intent's extras as arguments, which carry the PictureLineNumber and
 * PictureMaskId the fragment reads. Rotation keeps the activity, and on a full recreation the
 * fragment manager restores the fragment instead.
 */
using System;
using Android.App;
using Android.OS;
using AndroidX.Fragment.App;
using MelriVik.Omni.Domain.DataModel.Inventory.Masks;
using MelriVik.Omni.Infrastructure.Data.SQLite.Inventory.Masks;
using Presentation.Activities.Base;
using Presentation.Models;
using Presentation.Utils.Utils;

namespace Presentation.Activities.Picture
{
    [Activity(Label = "@string/TakePictures", ConfigurationChanges = Android.Content.PM.ConfigChanges.Orientation | Android.Content.PM.ConfigChanges.ScreenSize)]
    public class TakingImageViewPagerActivity : InventoryActivity
    {
        private const string TakingImageViewPagerTag = "TakingImageViewPagerTag";

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            if (savedInstanceState == null)
            {
                var fragment = TakingImageViewPagerFragment.NewInstance();
                fragment.Arguments = (Intent.Extras);

                var trans = SupportFragmentManager.BeginTransaction();
                trans.Replace(ContentId, fragment, TakingImageViewPagerTag);
                trans.Commit();
            }
        }
    }
}
