// Stand-in for the java.lang, java.io, java.nio and java.util types of Mono.Android that the app calls: plain .NET objects, no Java VM.
using System;
using System.IO;
using Android.Runtime;
using Java.Interop;

namespace Java.Lang
{
    public interface ICharSequence
    {
        int Length();
    }

    public class Object : IJavaObject, IDisposable
    {
        public Object()
        {
        }

        public Object(IntPtr handle, JniHandleOwnership transfer)
        {
            Handle = handle;
        }

        public IntPtr Handle { get; private set; }

        public virtual JniPeerMembers JniPeerMembers
        {
            get { return null; }
        }

        protected virtual IntPtr ThresholdClass
        {
            get { return IntPtr.Zero; }
        }

        protected virtual System.Type ThresholdType
        {
            get { return null; }
        }

        protected void SetHandle(IntPtr value, JniHandleOwnership transfer)
        {
            Handle = value;
        }

        // A handle names a Java object; without a Java VM no handle names one.
        public static T GetObject<T>(IntPtr jnienv, IntPtr handle, JniHandleOwnership transfer) where T : class, IJavaObject
        {
            return null;
        }

        public static T GetObject<T>(IntPtr handle, JniHandleOwnership transfer) where T : class, IJavaObject
        {
            return null;
        }

        public void Dispose()
        {
            Dispose(true);
        }

        public static implicit operator Object(string value)
        {
            return value == null ? null : new String(value);
        }

        protected virtual void Dispose(bool disposing)
        {
        }
    }

    public sealed class String : Object, ICharSequence
    {
        readonly string value;

        public String(string value)
        {
            this.value = value ?? "";
        }

        public int Length()
        {
            return value.Length;
        }

        public override string ToString()
        {
            return value;
        }
    }

    public abstract class Enum : Object
    {
        protected Enum(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer)
        {
        }
    }

    public interface IRunnable
    {
        void Run();
    }

    public sealed class Runnable : Object, IRunnable
    {
        readonly Action action;

        public Runnable(Action action)
        {
            this.action = action;
        }

        public void Run()
        {
            action();
        }
    }
}

namespace Java.IO
{
    public class File : Java.Lang.Object
    {
        public File(string path)
        {
            Path = path;
        }

        public File(File parent, string name) : this(System.IO.Path.Combine(parent.Path, name))
        {
        }

        public string Path { get; }
        public string AbsolutePath { get { return System.IO.Path.GetFullPath(Path); } }
        public string Name { get { return System.IO.Path.GetFileName(Path); } }

        public bool Exists()
        {
            return System.IO.File.Exists(Path) || Directory.Exists(Path);
        }

        /// <summary>
        /// Java's delete returns false for a directory that still holds entries, but
        /// Directory.Delete throws an IOException for one.
        /// </summary>
        public bool Delete()
        {
            if (System.IO.File.Exists(Path))
                System.IO.File.Delete(Path);
            else if (Directory.Exists(Path))
                Directory.Delete(Path);
            else
                return false;
            return true;
        }

        public bool Mkdirs()
        {
            if (Directory.Exists(Path))
                return false;
            Directory.CreateDirectory(Path);
            return true;
        }

        /// <summary>
        /// Only existence is checked, so an existing read-only file gives true, where Java also
        /// checks write permission.
        /// </summary>
        public bool CanWrite()
        {
            return Exists();
        }

        /// <summary>
        /// Both arguments are ignored and no permission changes; the result only says whether the
        /// path exists.
        /// </summary>
        public bool SetReadable(bool readable, bool ownerOnly)
        {
            return Exists();
        }

        /// <summary>
        /// Java needs a prefix of at least three characters and puts a random number in the name,
        /// but here any prefix works and the first free name is taken: "img" with ".png" gives
        /// img.png, then img1.png, img2.png.
        /// </summary>
        public static File CreateTempFile(string prefix, string suffix, File directory)
        {
            Directory.CreateDirectory(directory.Path);
            for (int i = 0; ; i++)
            {
                string path = System.IO.Path.Combine(directory.Path, prefix + (i == 0 ? "" : i.ToString()) + suffix);
                if (!System.IO.File.Exists(path))
                {
                    System.IO.File.WriteAllBytes(path, new byte[0]);
                    return new File(path);
                }
            }
        }

        public override string ToString()
        {
            return Path;
        }
    }

    public class FileNotFoundException : IOException
    {
        public FileNotFoundException(string message) : base(message)
        {
        }
    }

    public sealed class FileDescriptor : Java.Lang.Object
    {
        internal FileDescriptor(string path)
        {
            Path = path;
        }

        internal string Path { get; }
    }

    public class FileReader : Java.Lang.Object
    {
        internal readonly StreamReader Reader;

        public FileReader(FileDescriptor fd)
        {
            Reader = new StreamReader(fd.Path);
        }

        protected override void Dispose(bool disposing)
        {
            Reader.Dispose();
        }
    }

    public class BufferedReader : Java.Lang.Object
    {
        readonly FileReader reader;

        public BufferedReader(FileReader reader)
        {
            this.reader = reader;
        }

        public string ReadLine()
        {
            return reader.Reader.ReadLine();
        }

        protected override void Dispose(bool disposing)
        {
            reader.Dispose();
        }
    }

    public class FileInputStream : Java.Lang.Object
    {
        public FileInputStream(File file)
        {
            Channel = new Java.Nio.Channels.FileChannel(new FileStream(file.Path, FileMode.Open, FileAccess.Read));
        }

        public Java.Nio.Channels.FileChannel Channel { get; }
    }

    public class FileOutputStream : Java.Lang.Object
    {
        public FileOutputStream(File file)
        {
            Channel = new Java.Nio.Channels.FileChannel(new FileStream(file.Path, FileMode.Create, FileAccess.Write));
        }

        public Java.Nio.Channels.FileChannel Channel { get; }
    }
}

namespace Java.Nio.Channels
{
    public class FileChannel : Java.Lang.Object
    {
        readonly FileStream stream;

        internal FileChannel(FileStream stream)
        {
            this.stream = stream;
        }

        public long Size()
        {
            return stream.Length;
        }

        /// <summary>
        /// count is ignored, so everything from src's position to its end is copied, where Java
        /// copies at most count bytes.
        /// </summary>
        public long TransferFrom(FileChannel src, long position, long count)
        {
            stream.Position = position;
            long before = src.stream.Position;
            src.stream.CopyTo(stream);
            stream.Flush();
            return src.stream.Position - before;
        }

        public void Close()
        {
            stream.Dispose();
        }
    }
}

namespace Java.Util
{
    public class Locale : Java.Lang.Object
    {
        public Locale(string language)
        {
            Language = language;
        }

        public string Language { get; }

        // The device is set to English.
        public static Locale Default { get; set; } = new Locale("en");
    }
}
