// Stand-in for Android.Runtime.JavaList's JNI conversions: a java.util.List by handle. There is no
// Java VM, so no handle names a list and no list gets a handle.
using System;
using System.Collections;

namespace Android.Runtime
{
    public static class JavaList
    {
        public static IList FromJniHandle(IntPtr handle, JniHandleOwnership transfer)
        {
            return null;
        }

        public static IntPtr ToLocalJniHandle(IList items)
        {
            return IntPtr.Zero;
        }
    }
}
