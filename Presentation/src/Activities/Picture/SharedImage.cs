/*
 * Process-wide holder for the picture list and the last captured file and bitmap, read and written
 * by the pager fragment, its adapter and the page fragments.
 */
using Android.Graphics;
using MelriVik.Omni.Domain.DataModel.Inventory.Masks;
using System.Collections.Generic;
using Java.IO;

namespace Presentation.Activities.Picture
{
    public static class SharedImage
    {
        public static File ImageFile;
        public static Bitmap Bitmap;
        public static List<PictureInfo> PictureInfos;
        public static int TableItemPosition;

        /// <summary>
        /// Clear leaves ImageFile as it is.
        /// </summary>
        public static void Clear()
        {
            Bitmap = null;
            PictureInfos = null;
            TableItemPosition = 0;
        }
    }
}
