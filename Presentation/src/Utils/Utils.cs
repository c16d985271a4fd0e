/*
 * Shared helpers and constants for the app: fixed defaults, key names, broadcast actions, image
 * decoding and circular drawables, device and package queries, locale switching, a page zoom
 * animation, an error tone with vibration, supported barcode formats and an endless-scroll
 * trigger. PreferenceUtils is the hub for stored state and reads and writes one private
 * preferences file. LocaleUtils keeps the chosen language there, and Logger reads its log level
 * from it. The remaining classes are independent static helpers or small Android subclasses that
 * callers attach to views or pagers.
 */
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Media;
using Android.Provider;
using AndroidX.Core.Graphics.Drawable;
using Android.Util;
using Android.Views;
using MelriVik.Omni.Infrastructure.Data.SQLite;
using System;
using Android.OS;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using System.Threading.Tasks;
using AndroidX.ViewPager.Widget;
using ZXing;
using System.Collections.Generic;
using System.Linq;
using MelriVik.Omni.Domain.DataModel.Base;

namespace Presentation.Utils.Utils
{
        /// <summary>
        /// These are compile-time constants, so their values are inlined into each caller, and
        /// changing one requires rebuilding everything that uses it.
        /// </summary>
        public class Settings
        {
            public const string StoreId = "S0001";
            public const string TerminalId = "P0032";
            public const int UpdateFrequency = 60;
            public const int BatchSize = 10000;
            public const bool FullReplication = true;
            public const int Timeout = 60;
        }
        

        /// <summary>
        /// Shared key strings. The writer and the reader of a value must use the same constant,
        /// because only the string content is compared and never the field name.
        /// </summary>
        public class BundleUtils
        {
            public const string FullReplication = "FullReplication";
            public const string UpdateReplication = "UpdateReplication";
            public const string CustomerVendorFullReplication = "CustomerVendorFullReplication";
            public const string CustomerVendorUpdateReplication = "CustomerVendorUpdateReplication";
            public const string HasInitialized = "HasInitialized";
            public const string EntityId = "EntityId";
            public const string ItemId = "ItemId";
            public const string ShelfLocation = "ShelfLocation";
            public const string VariantId = "VariantId";
            public const string ItemId2 = "ItemId2";
            public const string VariantId2 = "VariantId2";
            public const string Document = "Document";
            public const string DocumentId = "DocumentId";
            public const string DocumentNumber = "DocumentNumber";
            public const string CardView = "CardView";
            public const string LocationCode = "LocationCode";
            public const string Barcode = "Barcode";
            public const string LookupType = "LookupType";
            public const string MaskGroup = "MaskGroup";
            public const string MaskType = "MaskType";
            public const string Caption = "Caption";
            public const string MaskId = "MaskId";
            public const string AreaId = "AreaId";
            public const string ValueType = "ValueType";
            public const string Value = "Value";
            public const string DocumentType = "DocumentType";
            public const string DocumentProcessType = "DocumentProcessType";
            public const string InputType = "InputType";
            public const string DocumentPost = "DocumentPost";
            public const string IsReceivePO = "IsReceivePO";
            public const string LocalOnly = "LocalOnly";
            public const string IsSearch = "IsSearch";
            public const string Logoff = "Logoff";
            public const string FirstTimeConfig = "FirstTimeConfig";
            public const string PictureMaskId = "PictureMaskId";
            public const string PictureLineNumber = "PictureLineNumber";
            public const string VendorId = "VendorId";
            public const string Quantity = "VendQuantityorId";
            public const string ItemScanned = "ItemScanned";
            public const string Filter = "Filter";
            public const string Ids = "Ids";
            public const string PickingArea = "PickingArea";
            public const string Url = "Url";
            public const string DoLogin = "DoLogin";
            public const string StaffId = "StaffId";
            public const string Password = "Password";
        }

        public class ImageUtils
        {
            /// <summary>
            /// Every DecodeImage call shares this lock, so only one Base64 decode runs at a time
            /// across all threads.
            /// </summary>
            private static readonly object locker = new object();

            /// <summary>
            /// This recycles the bitmap currently shown, unless it is the placeholder. It must not be
            /// drawn anywhere else afterwards. The view always ends up showing the placeholder picture.
            /// </summary>
            public static void ClearImageView(ImageView image)
            {
                var drawable = image.Drawable as BitmapDrawable;
                // Visibility is forced on first, so a view that was hidden also shows the
                // placeholder.
                image.Visibility = ViewStates.Visible;
                if (drawable != null)
                {
                    var placeholder = image.Context.GetDrawable(Resource.Drawable.itempicture) as BitmapDrawable;
                    // The placeholder's bitmap is skipped because drawables loaded from the same
                    // resource can share one bitmap instance. Recycling it would break every view
                    // still showing the placeholder. When placeholder is null, Equals returns
                    // false, so recycling goes ahead.
                    if(drawable.Bitmap != null && !drawable.Bitmap.Equals(placeholder?.Bitmap))
                    {
                        drawable.Bitmap.Recycle();
                    }
                    // Clearing the callback detaches the drawable from the view before it is
                    // disposed, so it no longer asks that view to redraw.
                    drawable.SetCallback(null);
                    drawable.InvalidateSelf();
                    image.InvalidateDrawable(drawable);
                    drawable.Dispose();
                    image.SetImageDrawable(null);
                    image.Invalidate();
                }
                image.SetImageResource(Resource.Drawable.itempicture);
            }

            public static Bitmap DecodeImage(string decodeString, bool tryAgain = true)
            {
                // The recursive retry takes this lock again on the same thread. C# locks are
                // re-entrant, so it does not block itself. Because decoding runs inside the lock,
                // concurrent callers, including those of DecodeImageAsync, wait for each other.
                lock(locker)
                {
                    try
                    {
                        if(!string.IsNullOrEmpty(decodeString))
                        {
                            // Malformed text throws here and goes to the retry path. Bytes that
                            // are not an image make DecodeByteArray return null, which is passed
                            // back as is.
                            var imageBytes = Base64.Decode(decodeString, Base64Flags.Default);
                            var imageBitmap = BitmapFactory.DecodeByteArray(imageBytes, 0, imageBytes.Length);
                            return imageBitmap;
                        }
                        else
                        {
                            return null;
                        }
                    }
                    catch(Exception)
                    {
                        // Any failure forces a collection and one more attempt with tryAgain
                        // false. If that also fails, the method returns null, so at most two
                        // attempts are made and no exception leaves it.
                        GC.Collect();
                        if(tryAgain)
                        {
                            return DecodeImage(decodeString, false);
                        }
                        return null;
                    }
                }
            }

            public static async Task<Bitmap> DecodeImageAsync(string decodeString)
            {
                // Runs the same locked decode on a thread-pool thread, which frees the caller's
                // thread. The result, possibly null, is whatever DecodeImage returned.
                return await Task.Run(() => {
                    return DecodeImage(decodeString);
                });
            }

            public static ColorFilter GetColorFilter(Android.Graphics.Color color)
            {
                // SrcAtop draws the colour only where the image already has pixels and keeps their
                // alpha. A shaped icon is recoloured without its transparent area being filled.
                var porterDuffColorFilter = new PorterDuffColorFilter(color, PorterDuff.Mode.SrcAtop);
                return porterDuffColorFilter;
            }

            public static void TintImage(Drawable drawable, Android.Graphics.Color color)
            {
                // The tint is applied through the compat wrapper, which is then unwrapped. Nothing
                // is returned, so any effect reaches the caller only through the drawable passed
                // in.
                var wrapped = DrawableCompat.Wrap(drawable);
                DrawableCompat.SetTint(wrapped, color);
                DrawableCompat.Unwrap(wrapped);
            }

            /// <summary>
            /// Paints a bitmap clipped to a circle centred in the drawable's bounds. The shader
            /// uses clamp mode, so areas beyond the bitmap repeat its edge pixels instead of
            /// staying empty. The oval is recomputed in OnBoundsChange, and Draw only fills it.
            /// </summary>
            public class CircleDrawable : Drawable
            {
                private Bitmap bmp;
                private BitmapShader bmpShader;
                private Paint paint;
                private RectF oval;

                public CircleDrawable(Bitmap bmp)
                {
                    this.bmp = bmp;

                    // create the shader and assign to the paint
                    bmpShader = new BitmapShader(bmp, Shader.TileMode.Clamp, Shader.TileMode.Clamp);
                    paint = new Paint();
                    paint.AntiAlias = true;
                    paint.SetShader(bmpShader);

                    oval = new RectF();
                }

                // called to draw the shape
                public override void Draw(Canvas canvas)
                {
                    canvas.DrawOval(oval, paint);
                }

                protected override void OnBoundsChange(Rect bounds)
                {
                    base.OnBoundsChange(bounds);

                    // bounds represents the space the Drawable must occupy
                    // if width > height, we have to offset x-coords to draw an oval at the center of the space
                    int offsetX = 0;
                    int offsetY = 0;
                    // The circle is centred along the longer side. For example, bounds 200 wide
                    // and 100 high give offsetX = (200 - 100) / 2 = 50 and an oval from 50,0 to
                    // 150,100, a circle of diameter 100. Integer division drops half pixels:
                    // 201x100 also gives offsetX 50.
                    if (bounds.Width() > bounds.Height())
                    {
                        // offset x-coord such that oval is positioned at the center
                        offsetX = (bounds.Width() - bounds.Height()) / 2;
                    }
                    else
                    {
                        // offset y-coord such that oval is positioned at the center
                        offsetY = (bounds.Height() - bounds.Width()) / 2;
                    }
                    // must set the bounds of the oval to match with the drawable's
                    oval.Set(
                        offsetX,
                        offsetY,
                        bounds.Width() - offsetX,
                        bounds.Height() - offsetY
                    );
                }

                /// <summary>
                /// Reporting the bitmap's size lets views that wrap their content size this
                /// drawable like the bitmap itself.
                /// </summary>
                public override int IntrinsicWidth
                {
                    get
                    {
                        return bmp.Width;
                    }
                }

                public override int IntrinsicHeight
                {
                    get
                    {
                        return bmp.Height;
                    }
                }

                public override void SetAlpha(int alpha)
                {
                    // not used in this particular case
                }

                public override int Opacity
                {
                    get
                    {
                        return -1;
                    }
                }

                public override void SetColorFilter(ColorFilter cf)
                {
                    // no need to provide an implementation
                }
            }
        }

        public class DeviceUtils
        {
            public static string GetUniqueId(ContentResolver contentResolver, string terminalId)
            {
                // Builds "INV", the device's Android ID, a plus sign and the terminal id into one
                // string and passes it through Encryption.Encrypt. The result is capped at 80
                // characters below.
                var uniqueId = Encryption.Encrypt("INV" + GetDeviceId(contentResolver) + "+" + terminalId);

                // Longer output keeps only its first 80 characters; for example, a 120-character
                // result keeps characters 0 to 79. Shorter output is returned unchanged.
                if (uniqueId.Length > 80)
                    return uniqueId.Substring(0, 80);
                else
                    return uniqueId;
            }

            public static string GetDeviceId(ContentResolver contentResolver)
            {
                // Reads the ANDROID_ID value from secure settings through the given resolver.
                var deviceId = Android.Provider.Settings.Secure.GetString(contentResolver, Android.Provider.Settings.Secure.AndroidId);
                return deviceId;
            }
        }

        public class AppUtils
        {
            public static bool IsPackageInstalled(string packagename, Context context)
            {
                PackageManager pm = context.PackageManager;
                try
                {
                    // GetPackageInfo throws when the package is not installed. Every exception,
                    // whatever its cause, is reported as false.
                    pm.GetPackageInfo(packagename, PackageInfoFlags.Activities);
                    return true;
                }
                catch (Exception)
                {
                    return false;
                }
            }
        }

        // testing / logging 
        public class LogUtils
        {
            public static void Log(string text)
            {
            }
        }

        public class ViewUtils
        {
            /// <summary>
            /// In Low Memory Situations, this can sometimes throw.
            /// THe fix is to try to Inflate the view again.
            /// This is also used when the Memory is running low.
            /// </summary>    
            /// <returns>
            /// The inflated view
            /// </returns>
            /// <param name='inflater'>
            /// The inflater used to create the view.
            /// This throws the OutOfMemoryError.
            /// </param>
            /// <param name='resourceId'>
            /// The resource identifier of the View.
            /// </param>
            /// <param name='root'>
            /// The parent view.
            /// The view to hold the inflated view from
            /// its resource type attribute.
            /// </param>
            /// <param name='tryAgain'>
            /// The boolean parameter to determine if retry
            /// should be attempted.
            /// </param>
            public static View Inflate(LayoutInflater inflater,
                                       int resourceId,
                                       ViewGroup root = null,
                                       bool tryAgain = true)
            {
                try
                {
                    // attachToRoot is false, so root only supplies layout parameters. The caller
                    // must add the returned view to a parent itself.
                    return inflater.Inflate(resourceId, root, false);
                }
                catch(Exception)
                {
                    // Only the first failure is retried, after a forced garbage collection. The
                    // retry passes tryAgain false, so a second failure rethrows with its original
                    // stack trace.
                    if (tryAgain)
                    {
                        System.GC.Collect();
                        return Inflate(inflater,
                                       resourceId,
                                       root,
                                       tryAgain: false);
                    }
                    else
                    {
                        throw;
                    }

                }
            }
        }

        public class PreferenceUtils
        {
            /// <summary>
            /// Every getter and setter opens this single private preferences file, so all the keys
            /// below share one namespace and must differ from each other.
            /// </summary>
            private const string myPrefs = "LsAndroidLibraryPrefs";

            public const string TrainingMode = "TrainingMode";
            public const string ContinuousScanning = "ContinuousScanning";
            public const string StoreId = "StoreId";
            public const string TerminalId = "TerminalId";

            public const string UpdateFrequency = "UpdateFrequency";
            public const string BatchSize = "BatchSize";
            public const string FullReplication = "FullReplication";
            public const string Url = "Url";
            public const string Timeout = "Timeout";
            public const string SettingsAreShown = "SettingsAreShown";
            public const string LsKey = "LsKey";
            public const string DebugSettingsEnabled = "DebugSettingsEnabled";
            public const string DebugSettings = "DebugSettings";
            public const string LastReplication = "LastReplication";

            public const string LogLevelDisplay = "LogLevelDisplay";
            public const string LogLevelLog = "LogLevelLog";
            public const string SavedLocale = "SavedLocale";

            public const string ReplicationGuid = "ReplicationGuid";

            public const string DocumentSortOrder = "DocumentSortOrder";
            public const string CustomerOrderSortOrder = "CustomerOrderSortOrder";

            public const string FendaTixUsername = "FendaTixUsername";
            public const string FendaTixPassword = "FendaTixPassword";

            public static bool GetBool(Context context, string key, bool defaultValue = false)
            {
                var prefs = context.GetSharedPreferences(myPrefs, FileCreationMode.Private);
                return prefs.GetBoolean(key, defaultValue);
            }


            public static void SetBool(Context context, string key, bool value)
            {
                var prefs = context.GetSharedPreferences(myPrefs, FileCreationMode.Private);
                var editor = prefs.Edit();
                editor.PutBoolean(key, value);
                // Commit writes synchronously and returns a success flag, which is ignored here.
                // The other setters and Remove follow the same edit, put, commit steps.
                editor.Commit();
            }

            public static string GetString(Context context, string key, string defaultValue = "")
            {
                var prefs = context.GetSharedPreferences(myPrefs, FileCreationMode.Private);
                // A missing key returns defaultValue, which is an empty string unless the caller
                // passes another.
                return prefs.GetString(key, defaultValue);
            }

            public static void SetString(Context context, string key, string value)
            {
                var prefs = context.GetSharedPreferences(myPrefs, FileCreationMode.Private);
                var editor = prefs.Edit();
                editor.PutString(key, value);
                editor.Commit();
            }

            public static int GetInt(Context context, string key, int defaultValue = 0)
            {
                var prefs = context.GetSharedPreferences(myPrefs, FileCreationMode.Private);
                return prefs.GetInt(key, defaultValue);
            }

            public static void SetInt(Context context, string key, int value)
            {
                var prefs = context.GetSharedPreferences(myPrefs, FileCreationMode.Private);
                var editor = prefs.Edit();
                editor.PutInt(key, value);
                editor.Commit();
            }

            public static long GetLong(Context context, string key, long defaultValue = 0)
            {
                var prefs = context.GetSharedPreferences(myPrefs, FileCreationMode.Private);
                return prefs.GetLong(key, defaultValue);
            }

            public static void SetLong(Context context, string key, long value)
            {
                var prefs = context.GetSharedPreferences(myPrefs, FileCreationMode.Private);
                var editor = prefs.Edit();
                editor.PutLong(key, value);
                editor.Commit();
            }

            public static void Remove(Context context, string key)
            {
                var prefs = context.GetSharedPreferences(myPrefs, FileCreationMode.Private);
                var editor = prefs.Edit();
                editor.Remove(key);
                editor.Commit();
            }
        }

        public class LocaleUtils
        {
            public class Language
            {
                public string Code { get; set; }
                public string Name { get; set; }
            }

            private static List<Language> supportedLanguages;
            public static List<Language> SupportedLanguages
            {
                get
                {
                    if(supportedLanguages == null)
                    {
                        // The list is built on first access, unless the setter assigned one
                        // earlier. The same instance is returned every time, so a caller's changes
                        // are seen by all. English comes first, and DefaultLanguage depends on
                        // that order.
                        supportedLanguages = new List<Language>()
                        {
                            new Language(){Code = "en", Name = "English"},
                            new Language(){Code = "de", Name = "Deutsch"}
                        };
                    }
                    return supportedLanguages;
                }
                set
                {
                    supportedLanguages = value;
                }
            }

            public static Language DefaultLanguage
            {
                // This is the first entry of SupportedLanguages. If an empty list was assigned
                // through the setter, this throws.
                get { return SupportedLanguages[0]; }
            }

            public static void OnCreate(Context context)
            {
                // Reads the saved language, falling back to the current default locale's language,
                // and applies it through SetLocale, which also saves it. After the first OnCreate,
                // IsLanguageSet is true whenever that language code was non-empty.
                string lang = GetPersistedData(context, Java.Util.Locale.Default.Language);
                SetLocale(context, lang);
            }

            public static void OnCreate(Context context, string defaultLanguage)
            {
                string lang = GetPersistedData(context, defaultLanguage);
                SetLocale(context, lang);
            }

            public static bool IsLanguageSet(Context context)
            {
                // True only when a non-empty language has been saved. A key removed by ClearLocale
                // counts as unset.
                return !String.IsNullOrEmpty(PreferenceUtils.GetString(context, PreferenceUtils.SavedLocale, String.Empty));
            }

            public static string GetLanguage(Context context)
            {
                // Uses the same lookup and fallback as OnCreate, but saves and applies nothing.
                return GetPersistedData(context, Java.Util.Locale.Default.Language);
            }

            public static void SetLocale(Context context, string language)
            {
                // The choice is saved before the resources are updated, so it stays stored even if
                // the update throws.
                Persist(context, language);
                UpdateResources(context, language);
            }

            public static void ClearLocale(Context context)
            {
                // Only the stored key is removed. The locale already applied to the resources and
                // to the process default stays in effect until SetLocale runs again.
                PreferenceUtils.Remove(context, PreferenceUtils.SavedLocale);
            }

            private static string GetPersistedData(Context context, string defaultLanguage)
            {
                return PreferenceUtils.GetString(context, PreferenceUtils.SavedLocale, defaultLanguage);
            }

            private static void Persist(Context context, string language)
            {
                PreferenceUtils.SetString(context, PreferenceUtils.SavedLocale, language);
            }

            private static void UpdateResources(Context context, string language)
            {
                var locale = new Java.Util.Locale(language);
                // This replaces the process-wide default locale, which also changes what the
                // one-argument OnCreate and GetLanguage fall back to on later calls.
                Java.Util.Locale.Default = locale;
                var res = context.Resources;
                var conf = res.Configuration;
                conf.Locale = locale;
                res.UpdateConfiguration(conf, res.DisplayMetrics);
            }
        }

        public class ViewPagerUtils
        {
            public class ZoomOutPageTransformer : Java.Lang.Object, ViewPager.IPageTransformer
            {
                private const float MIN_SCALE = 0.85f;
                private const float MIN_ALPHA = 0.5f;

                public void TransformPage(View page, float position)
                {
                    int pageWidth = page.Width;
                    int pageHeight = page.Height;

                    if (position < -1)
                    {
                        // [-Infinity,-1)
                        // This page is way off-screen to the left.
                        page.Alpha = 0;

                    }
                    else if (position <= 1)
                    {
                        // [-1,1]
                        // Modify the default slide transition to shrink the page as well
                        float scaleFactor = Math.Max(MIN_SCALE, 1 - Math.Abs(position));
                        // For example, at position 0.1 on a 1000x2000 page: scaleFactor =
                        // max(0.85, 0.9) = 0.9, vertMargin = 2000 * 0.1 / 2 = 100 and horzMargin =
                        // 1000 * 0.1 / 2 = 50.
                        float vertMargin = pageHeight * (1 - scaleFactor) / 2;
                        float horzMargin = pageWidth * (1 - scaleFactor) / 2;
                        // The sign of position chooses the direction of the shift, pulling a
                        // shrunk page back toward the centre from either side. In the position 0.1
                        // example, TranslationX = -50 + 100 / 2 = 0.
                        if (position < 0)
                        {
                            page.TranslationX = (horzMargin - vertMargin / 2);
                        }
                        else
                        {
                            page.TranslationX = (-horzMargin + vertMargin / 2);
                        }

                        // Scale the page down (between MIN_SCALE and 1)
                        page.ScaleX = scaleFactor;
                        // Alpha rises linearly from 0.5 at scale 0.85 to 1 at scale 1. At scale
                        // 0.9 it is 0.5 + 0.05 / 0.15 * 0.5 ≈ 0.67. Pages at |position| of 0.15 or
                        // more stay at the minimum scale and alpha.
                        page.ScaleY = scaleFactor;

                        // Fade the page relative to its size.
                        page.Alpha = MIN_ALPHA +
                                (scaleFactor - MIN_SCALE) /
                                (1 - MIN_SCALE) * (1 - MIN_ALPHA);

                    }
                    else
                    {
                        // (1,+Infinity]
                        // This page is way off-screen to the right.
                        page.Alpha = 0;

                    }
                }
            }
        }

        public class BroadcastUtils
        {         

            public const string MessageExtra = "MessageExtra";

            public const string TransactionUpdated = "Com.Melrivik.Omni.Pos.TransactionUpdated";
            public const string RetailItemAddedToTransaction = "Com.Melrivik.Omni.Pos.RetailItemAddedToTransaction";

            public const string Logoff = "Com.Melrivik.Omni.Pos.Logoff";


            public const string ReplicationStarted = "Com.Melrivik.Omni.Pos.ReplicationStarted";
            public const string ReplicationStatusUpdated = "Com.Melrivik.Omni.Pos.ReplicationStatusUpdated";
            public const string ReplicationEnded = "Com.Melrivik.Omni.Pos.ReplicationEnded";
            public const string ReplicationError = "ReplicationError";

            public const string PictureWasDeleted = "Com.Melrivik.Omni.Pos.UpdateTPictureTable";
            public const string TakingAPicture = "Com.Melrivik.Omni.Pos.TakingAPicture";

            public const string FinishActivity = "Com.Melrivik.Omni.Pos.FinishActivity";
            public const string Motorola_TC55_Scanner = "MelriVik.Moto.TC55";

            /// <summary>
            /// A new array is built on each access, so changing a returned array does not affect
            /// later reads. It contains every action constant in this class. MessageExtra is not
            /// included because it names an extra, not an action.
            /// </summary>
            public static string[] BroadcastActions => new string[] { TransactionUpdated, RetailItemAddedToTransaction, Logoff, ReplicationStarted, ReplicationStatusUpdated,
                ReplicationEnded, ReplicationError,FinishActivity, PictureWasDeleted, TakingAPicture,Motorola_TC55_Scanner};

            public static void SendBroadcast(Context context, string action)
            {
                // A null context makes the call do nothing instead of throwing. The intent carries
                // only the action, so receivers are matched on the action alone.
                if (context == null) return;
                var broadcastMessage = new Intent();
                broadcastMessage.SetAction(action);
                context.SendBroadcast(broadcastMessage);
            }

            public static void SendBroadcast(Context context, string action, string message)
            {
                if (context == null) return;
                var broadcastMessage = new Intent();
                broadcastMessage.SetAction(action);
                // The text travels under the MessageExtra key, which receivers read with the same
                // constant.
                broadcastMessage.PutExtra(MessageExtra, message);
                context.SendBroadcast(broadcastMessage);
            }
        }

        public class ErrorToneGenerator
        {
            /// <summary>
            /// At 0.3 seconds and 8000 samples per second, the tone has 2400 samples. Each sample
            /// becomes two bytes of 16-bit PCM, so generatedSnd holds 4800 bytes. Duration
            /// expresses the same length as 300 milliseconds for the playback wait.
            /// </summary>
            private const double duration = 0.3;
            private const int sampleRate = 8000;
            private const int numSamples = (int)(duration * sampleRate);
            public int Duration { get { return (int)(duration * 1000); } }
            public int Delay { get { return 100; } }

            private double[] sample = new double[numSamples];
            private double freqOfTone = 1900; // hz
            private byte[] generatedSnd = new byte[(int)(duration * 2 * sampleRate)];

            public ErrorToneGenerator()
            {
                // The tone is computed once per instance, and each playback reuses the same bytes.
                GenTone();
            }

            public void Vibrate(Context context)
            {
                // API level 26 introduced VibrationEffect, and older systems use the millisecond
                // overload. Both paths vibrate for 1000 ms.
                if ((int)Build.VERSION.SdkInt >= 26) //os.Build.VERSION_CODES.O
                {
                    var v = (Vibrator)context.GetSystemService(Context.VibratorService);
                    v.Vibrate(VibrationEffect.CreateOneShot(1000, VibrationEffect.DefaultAmplitude));
                }
                else
                {
                    var v = (Vibrator)context.GetSystemService(Context.VibratorService);
                    v.Vibrate(1000);
                }
            }

            void GenTone()
            {
                // Fill out the array
                for (var i = 0; i < numSamples; ++i)
                {
                    // sampleRate / freqOfTone is 8000 / 1900 ≈ 4.21 samples per cycle. The 2400
                    // samples therefore hold about 570 cycles of a sine between -1 and 1.
                    sample[i] = Math.Sin(2 * Math.PI * i / (sampleRate / freqOfTone));
                }

                // convert to 16 bit pcm sound array
                // assumes the sample buffer is normalised.
                var idx = 0;
                foreach (var dVal in sample)
                {
                    // scale to maximum amplitude
                    var val = (short)((dVal * 32767));
                    // in 16 bit wav PCM, first byte is the low order byte
                    generatedSnd[idx++] = (byte)(val & 0x00ff);
                    // The low byte is written first. For example, 1000 (0x03E8) is stored as 0xE8
                    // then 0x03, and -1 (0xFFFF) as 0xFF, 0xFF.
                    generatedSnd[idx++] = (byte)((val & 0xff00) >> 8);
                }
            }

            public async Task PlaySoundAsync()
            {
                // Static mode needs the whole clip written before Play. The buffer size equals the
                // clip length, so one Write fills it.
                AudioTrack audioTrack = new AudioTrack(
                    // Stream type
                    Android.Media.Stream.System,
                    // Frequency
                    sampleRate,
                    // Mono or stereo
                    ChannelOut.Mono,
                    // Audio encoding
                    Android.Media.Encoding.Pcm16bit,
                    // Length of the audio clip.
                    generatedSnd.Length,
                    // Mode. Stream or static.
                    AudioTrackMode.Static);

                audioTrack.Write(generatedSnd, 0, generatedSnd.Length);
                audioTrack.SetVolume(80);
                audioTrack.Play();
                // Waiting for the clip's length lets the tone finish before Stop and Release.
                // Release frees the native track, so each call creates a new one.
                await Task.Delay(Duration);
                audioTrack.Stop();
                audioTrack.Release();
            }

            public void Cleanup()
            {
            }
        }

        public class CameraBarcodeScannerUtils
        {
            /// <summary>
            /// A new list is built on each call, so a caller can add or remove formats without
            /// affecting other callers. The nine formats cover EAN, UPC, three Code families, RSS
            /// Expanded and QR.
            /// </summary>
            public static List<BarcodeFormat> GetSupportedBarcodeFormats()
            {
                var barcodeFormats = new List<BarcodeFormat>();
                
                barcodeFormats.Add(BarcodeFormat.EAN_8);
                barcodeFormats.Add(BarcodeFormat.EAN_13);
                barcodeFormats.Add(BarcodeFormat.CODE_39);
                barcodeFormats.Add(BarcodeFormat.CODE_93);
                barcodeFormats.Add(BarcodeFormat.CODE_128);
                barcodeFormats.Add(BarcodeFormat.UPC_A);
                barcodeFormats.Add(BarcodeFormat.UPC_E);
                barcodeFormats.Add(BarcodeFormat.RSS_EXPANDED);
                barcodeFormats.Add(BarcodeFormat.QR_CODE);

                return barcodeFormats;
            }
        }

        /// <summary>
        /// Calls the given action when the list is scrolled so its last item is fully visible and
        /// that item's index is a multiple of AppData.PageSize.
        /// </summary>
        public class ScrollListener : RecyclerView.OnScrollListener
        {
            private readonly Action loadMore;
            public ScrollListener(Action loadMore)
            {
                this.loadMore = loadMore;
            }
            public override void OnScrolled(RecyclerView recyclerView, int dx, int dy)
            {
                base.OnScrolled(recyclerView, dx, dy);
                // The direct cast expects a LinearLayoutManager or a subclass, and any other
                // manager type throws. Only a missing manager is skipped.
                var layoutManager = (LinearLayoutManager)recyclerView.GetLayoutManager();
                if (layoutManager != null)
                {
                    int pastVisiblesItems = layoutManager.FindLastCompletelyVisibleItemPosition();
                    // This is null when no adapter is set, and the comparison below is then false,
                    // so nothing loads.
                    var totalItemCount = recyclerView.GetAdapter()?.ItemCount - 1;

                    // For example, with a page size of 20, 41 items put the last index at 40, and
                    // 40 % 20 == 0, so loadMore runs. With 40 items the last index is 39, which
                    // gives 19, so nothing runs. An empty list reports -1 against a total of -1,
                    // but -1 % 20 is -1, so it does not trigger.
                    if (pastVisiblesItems == totalItemCount && layoutManager.FindLastCompletelyVisibleItemPosition() % AppData.PageSize == 0)
                    {
                        loadMore?.Invoke();
                    }
                }
            }
        }
}
