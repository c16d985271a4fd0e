// Stand-in for the smaller Mono.Android namespaces the app calls: Android.Text, Android.Util, Android.Net, Android.Provider (with the device's camera app), Android.Media, Android.Manifest and the framework's Android.Resource ids.
using System;
using System.IO;
using System.Text;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Stub;

namespace Android.OS
{
    public interface IBinder
    {
    }

    internal sealed class Binder : Java.Lang.Object, IBinder
    {
    }
}

namespace Android.Content
{
    public enum DialogButtonType
    {
        Positive = -1,
        Negative = -2,
        Neutral = -3
    }
}

namespace Android.Text
{
    public interface IEditable : Java.Lang.ICharSequence
    {
    }

    public interface ITextWatcher
    {
        void AfterTextChanged(IEditable s);
        void BeforeTextChanged(Java.Lang.ICharSequence s, int start, int count, int after);
        void OnTextChanged(Java.Lang.ICharSequence s, int start, int before, int count);
    }

    [Flags]
    public enum InputTypes
    {
        ClassNumber = 2
    }

    public enum SpanTypes
    {
        ExclusiveExclusive = 33
    }

    // Text with spans (kept, not drawn).
    public class SpannableStringBuilder : Java.Lang.Object, IEditable
    {
        readonly StringBuilder text = new StringBuilder();

        public SpannableStringBuilder()
        {
        }

        public SpannableStringBuilder(string text)
        {
            this.text.Append(text);
        }

        public SpannableStringBuilder Append(string value)
        {
            text.Append(value);
            return this;
        }

        public int Length()
        {
            return text.Length;
        }

        /// <summary>
        /// Only the range is checked and the span is not stored; out of range, Android throws
        /// Java's IndexOutOfBoundsException, while this throws .NET's IndexOutOfRangeException.
        /// </summary>
        public void SetSpan(Java.Lang.Object what, int start, int end, SpanTypes flags)
        {
            if (start < 0 || end > text.Length || start > end)
                throw new IndexOutOfRangeException("setSpan (" + start + " ... " + end + ") ends beyond length " + text.Length);
        }

        public override string ToString()
        {
            return text.ToString();
        }
    }
}

namespace Android.Text.Style
{
    public class ForegroundColorSpan : Java.Lang.Object
    {
        public ForegroundColorSpan(Color color)
        {
        }
    }
}

namespace Android.Util
{
    public interface IAttributeSet
    {
        string GetAttributeValue(string namespaceUri, string name);
    }

    [Flags]
    public enum Base64Flags
    {
        Default = 0
    }

    public static class Base64
    {
        /// <summary>
        /// The flags are ignored; bad input raises a FormatException from Convert.FromBase64String,
        /// where Android throws IllegalArgumentException.
        /// </summary>
        public static byte[] Decode(string str, Base64Flags flags)
        {
            return Convert.FromBase64String(str);
        }
    }

    // The device's screen: 720 x 1280 pixels at 320 dpi (density 2).
    public class DisplayMetrics : Java.Lang.Object
    {
        internal const int DensityDpi = 320;

        public int WidthPixels { get; set; } = 720;
        public int HeightPixels { get; set; } = 1280;
        public float Density { get; set; } = DensityDpi / 160f;
    }
}

namespace Android.Net
{
    public class Uri : Java.Lang.Object, IParcelable
    {
        readonly string text;

        Uri(string text, string path)
        {
            this.text = text;
            Path = path;
        }

        public string Path { get; }

        public static Uri FromFile(Java.IO.File file)
        {
            return new Uri("file://" + file.AbsolutePath, file.AbsolutePath);
        }

        /// <summary>
        /// Android's fromParts encodes the scheme-specific part and the fragment, but here they are
        /// joined as given, so a fragment "a b" stays "#a b".
        /// </summary>
        public static Uri FromParts(string scheme, string ssp, string fragment)
        {
            return new Uri(scheme + ":" + ssp + (fragment == null ? "" : "#" + fragment), null);
        }

        // A content uri of a file provider, resolving to the file's path on the device.
        internal static Uri Content(string authority, Java.IO.File file)
        {
            return new Uri("content://" + authority + file.AbsolutePath, file.AbsolutePath);
        }

        public int DescribeContents()
        {
            return 0;
        }

        public void WriteToParcel(Parcel dest, ParcelableWriteFlags flags)
        {
            dest.WriteString(text);
        }

        public override string ToString()
        {
            return text;
        }
    }
}

namespace Android.Provider
{
    public static class Settings
    {
        public const string ActionApplicationDetailsSettings = "android.settings.APPLICATION_DETAILS_SETTINGS";

        public static class Secure
        {
            public const string AndroidId = "android_id";

            // The device's secure settings; its id is made once, at its first start.
            public static string GetString(ContentResolver resolver, string name)
            {
                // The resolver is ignored; only the Android id name gives a value, and every other
                // name gives null.
                return name == AndroidId ? Device.AndroidId : null;
            }
        }
    }

    public static class MediaStore
    {
        public const string ActionImageCapture = "android.media.action.IMAGE_CAPTURE";
        public const string ExtraOutput = "output";
    }
}

namespace Android.Stub
{
    // The device's camera app: it takes a 640 x 480 picture into the file the intent names and returns Ok.
    internal static class Camera
    {
        internal static void Capture(Intent intent, Activity caller, int requestCode, AndroidX.Fragment.App.Fragment fragment)
        {
            if (caller.LifecycleState == Activity.State.Resumed)
                caller.PerformPause();
            caller.PerformStop();
            var output = intent.Extras?.GetParcelable(Android.Provider.MediaStore.ExtraOutput) as Android.Net.Uri;
            Result result = Result.Canceled;
            if (output?.Path != null)
            {
                // Each shot is a new scene: a picture of its own colour.
                var photo = new byte[640 * 480 * 4];
                System.Runtime.InteropServices.MemoryMarshal.Cast<byte, int>(photo.AsSpan()).Fill(Random.Shared.Next() | unchecked((int)0xFF000000));
                using (FileStream file = File.Create(output.Path))
                    Png.Write(file, 640, 480, photo);
                result = Result.Ok;
            }
            Looper.MainLooper.Post(() =>
            {
                if (caller.IsDestroyed)
                    return;
                caller.PerformStart();
                if (requestCode >= 0)
                    Device.Deliver(caller, requestCode, fragment, result, null);
                Device.Resume(caller);
            });
        }
    }
}

namespace Android.Media
{
    public enum Stream
    {
        System = 1
    }

    public enum Encoding
    {
        Pcm16bit = 2
    }

    public enum ChannelOut
    {
        Mono = 4
    }

    public enum AudioTrackMode
    {
        Static = 0
    }

    // The device has no speaker: a track takes its samples and plays them to no one.
    public class AudioTrack : Java.Lang.Object
    {
        public AudioTrack(Stream streamType, int sampleRateInHz, ChannelOut channelConfig, Encoding audioFormat, int bufferSizeInBytes, AudioTrackMode mode)
        {
        }

        /// <summary>
        /// No samples are kept or played; the full size is reported back as written.
        /// </summary>
        public int Write(byte[] audioData, int offsetInBytes, int sizeInBytes)
        {
            return sizeInBytes;
        }

        public int SetVolume(float gain)
        {
            return 0;
        }

        public void Play()
        {
        }

        public void Stop()
        {
        }

        public void Release()
        {
        }
    }
}

namespace Android
{
    public static class Manifest
    {
        public static class Permission
        {
            public const string Camera = "android.permission.CAMERA";
            public const string ReadExternalStorage = "android.permission.READ_EXTERNAL_STORAGE";
            public const string ReadPhoneState = "android.permission.READ_PHONE_STATE";
            public const string WriteExternalStorage = "android.permission.WRITE_EXTERNAL_STORAGE";
        }
    }

    // The framework's resource ids (android.R) that the app and the alert dialogs use.
    public static class Resource
    {
        public static class Id
        {
            public const int Message = 16908299;
            public const int List = 16908298;
            public const int Text1 = 16908308;
            public const int Title = 16908310;
            public const int Button1 = 16908313;
            public const int Button2 = 16908314;
            public const int Button3 = 16908315;
            public const int Home = 16908332;
        }

        public static class Layout
        {
            public const int SimpleSpinnerItem = 17367048;
            public const int SimpleSpinnerDropDownItem = 17367049;
        }

        public static class Style
        {
            public const int AnimationToast = 16973828;
        }
    }
}
