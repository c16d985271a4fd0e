/*
 * Static Android bitmap helpers: scaling a bitmap with a matrix, turning Base64 text into a
 * bitmap, decoding an image file at a reduced sample size, and encoding a bitmap as Base64 PNG
 * text under a length limit. GetBase64StringFromBitmap calls GetResizedBitmap once for each
 * shrinking pass. The other methods stand alone and share no state. DecodeImage returns null on
 * failure instead of throwing.
 */
using System;
using System.Linq;
using Android.Content.Res;
using Android.Graphics;
using System.IO;

namespace Presentation.Utils
{
    public static class BitmapHelpers
    {
        /// <summary>
        /// Resize the bitmap by setting new width and height.
        /// </summary>
        /// <returns>The resized bitmap.</returns>
        /// <param name="bm">Bm.</param>
        /// <param name="newHeight">New height.</param>
        /// <param name="newWidth">New width.</param>
        public static Bitmap GetResizedBitmap(Bitmap bm, int newWidth, int newHeight)
        {
            var width = bm.Width;
            var height = bm.Height;
            // Each axis is scaled on its own, so the output takes the requested aspect ratio. For
            // example, a 200x100 bitmap asked for 100x100 gets scaleWidth 0.5 and scaleHeight 1.0
            // and comes out square. The source must have non-zero size.
            var scaleWidth = ((float)newWidth) / width;
            var scaleHeight = ((float)newHeight) / height;
            var matrix = new Matrix();
            matrix.PostScale(scaleWidth, scaleHeight);
            var resizedBitmap = Bitmap.CreateBitmap(bm, 0, 0, width, height, matrix, false);
            return resizedBitmap;
        }

        /// <summary>
        /// Null or empty input returns null without decoding. Any exception, such as malformed
        /// Base64 or running out of memory, forces one garbage collection and one retry with
        /// tryAgain false. The method therefore recurses at most once and then returns null.
        /// </summary>
        public static Bitmap DecodeImage(string base64String, bool tryAgain = true)
        {
            try
            {
                if (!string.IsNullOrEmpty(base64String))
                {
                    var imageBytes = Android.Util.Base64.Decode(base64String, Android.Util.Base64Flags.Default);
                    var imageBitmap = BitmapFactory.DecodeByteArray(imageBytes, 0, imageBytes.Length);
                    return imageBitmap;
                }
                else
                {
                    return null;
                }
            }
            catch (Exception)
            {
                GC.Collect();
                if (tryAgain)
                {
                    return DecodeImage(base64String, false);
                }
                return null;
            }
        }

        public static Bitmap LoadAndResizeBitmap(this string fileName, int width, int height)
        {
            // First we get the the dimensions of the file on disk
            BitmapFactory.Options options = new BitmapFactory.Options { InJustDecodeBounds = true };
            BitmapFactory.DecodeFile(fileName, options);

            // Next we calculate the ratio that we need to resize the image by
            // in order to fit the requested dimensions.
            int outHeight = options.OutHeight;
            int outWidth = options.OutWidth;
            int inSampleSize = 1;

            if (outHeight > height || outWidth > width)
            {
                // The shorter stored side is divided by the requested size on that same axis. For
                // example, a 4000x3000 file with a 1000x1000 request has outWidth > outHeight, so
                // inSampleSize = 3000 / 1000 = 3. Files that already fit both bounds keep 1.
                inSampleSize = outWidth > outHeight
                                   ? outHeight / height
                                   : outWidth / width;
            }

            // Now we will load the image and have BitmapFactory resize it for us.
            options.InSampleSize = inSampleSize;
            // The flag must be cleared before the second call. Otherwise DecodeFile again fills in
            // only the bounds and returns no bitmap.
            options.InJustDecodeBounds = false;
            Bitmap resizedBitmap = BitmapFactory.DecodeFile(fileName, options);

            return resizedBitmap;
        }

        /// <summary>
        /// Aims to keep the Base64 text at or below stringLength characters, one million by
        /// default. PNG is lossless, so the quality argument does not shorten the data, and only
        /// the 90% rescaling passes do. The caller's bitmap is not recycled here.
        /// </summary>
        public static string GetBase64StringFromBitmap(Bitmap bitmap, int stringLength = 1000000)
        {
            string encodedStr = string.Empty;

            using (MemoryStream memStream = new MemoryStream())
            {
                decimal percent = 0.5M;
                bitmap.Compress(Bitmap.CompressFormat.Png, 0, memStream);
                encodedStr = Convert.ToBase64String(memStream.ToArray());

                if (encodedStr.Length > stringLength)
                {
                    percent = 0.9M;
                    // For example, a 1000x800 bitmap becomes 900x720. Later passes, if needed,
                    // give 810x648 and then 729x583, because Convert.ToInt32 rounds 583.2 down.
                    bitmap = GetResizedBitmap(bitmap, Convert.ToInt32(bitmap.Width * percent), Convert.ToInt32(bitmap.Height * percent));
                    using (MemoryStream memStream3 = new MemoryStream())
                    {
                        bitmap.Compress(Bitmap.CompressFormat.Png, 0, memStream3);
                        encodedStr = Convert.ToBase64String(memStream3.ToArray());
                    }
                }
                if (encodedStr.Length > stringLength)
                {
                    percent = 0.9M;
                    bitmap = GetResizedBitmap(bitmap, Convert.ToInt32(bitmap.Width * percent), Convert.ToInt32(bitmap.Height * percent));
                    using (MemoryStream memStream2 = new MemoryStream())
                    {
                        bitmap.Compress(Bitmap.CompressFormat.Png, 0, memStream2);
                        encodedStr = Convert.ToBase64String(memStream2.ToArray());
                    }
                    if (encodedStr.Length > stringLength)
                    {
                        percent = 0.9M;
                        bitmap = GetResizedBitmap(bitmap, Convert.ToInt32(bitmap.Width * percent), Convert.ToInt32(bitmap.Height * percent));
                        using (MemoryStream memStream1 = new MemoryStream())
                        {
                            bitmap.Compress(Bitmap.CompressFormat.Png, 0, memStream1);
                            encodedStr = Convert.ToBase64String(memStream1.ToArray());
                        }
                    }
                }

                // After at most three passes, to about 73% of each original side, the text is
                // returned even if it is still longer than stringLength.
                return encodedStr;
            }
        }
    }
}
