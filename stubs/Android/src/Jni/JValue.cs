// Stand-in for Android.Runtime.JValue: one argument of a JNIEnv call. There is no Java VM to
// receive it, so it carries nothing.
using System;

namespace Android.Runtime
{
    public struct JValue
    {
        public JValue(IntPtr value)
        {
        }

        public JValue(int value)
        {
        }

        public JValue(bool value)
        {
        }
    }
}
