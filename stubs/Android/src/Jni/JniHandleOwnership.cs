// Stand-in for Android.Runtime.JniHandleOwnership (Xamarin.Android): who owns a JNI handle given
// to a wrapper. There is no Java VM here, so the value is only passed along.
namespace Android.Runtime
{
    public enum JniHandleOwnership
    {
        DoNotTransfer = 0,
        TransferLocalRef = 1
    }
}
