// Stand-in for Android.Runtime's managed side (Mono.Android) that the app calls: IJavaObject, GeneratedEnum, AndroidEnvironment's unhandled-exception event, ResourceIdManager; and Java.Interop's ExportField.
using System;

namespace Android.Runtime
{
    public interface IJavaObject : IDisposable
    {
        IntPtr Handle { get; }
    }

    [AttributeUsage(AttributeTargets.Parameter | AttributeTargets.ReturnValue)]
    public sealed class GeneratedEnumAttribute : Attribute
    {
    }

    public class RaiseThrowableEventArgs : EventArgs
    {
        public RaiseThrowableEventArgs(Exception exception)
        {
            Exception = exception;
        }

        public Exception Exception { get; }
        public bool Handled { get; set; }
    }

    public static class AndroidEnvironment
    {
        public static event EventHandler<RaiseThrowableEventArgs> UnhandledExceptionRaiser;

        // An exception no code caught on the UI thread: the app's handlers see it, then the device reports it.
        internal static void Raise(Exception exception)
        {
            var args = new RaiseThrowableEventArgs(exception);
            UnhandledExceptionRaiser?.Invoke(null, args);
            if (!args.Handled)
                Android.Stub.Device.ReportCrash(exception);
        }
    }

    public static class ResourceIdManager
    {
        // The app's resource ids are final when it is built; no library ids need updating at run time.
        public static void UpdateIdValues()
        {
        }
    }
}

namespace Java.Interop
{
    [AttributeUsage(AttributeTargets.Method)]
    public sealed class ExportFieldAttribute : Attribute
    {
        public ExportFieldAttribute(string name)
        {
            Name = name;
        }

        public string Name { get; }
    }
}
