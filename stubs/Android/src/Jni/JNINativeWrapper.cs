// Stand-in for Android.Runtime.JNINativeWrapper: wraps a managed callback for Java. No Java VM
// calls it here, so the delegate is returned as it is.
using System;

namespace Android.Runtime
{
    public static class JNINativeWrapper
    {
        public static Delegate CreateDelegate(Delegate dlg)
        {
            return dlg;
        }
    }
}
