// Stand-in for Java.Interop.JniArgumentValue: one argument of a JNI call. There is no Java VM to
// receive it, so it carries nothing.
using System;

namespace Java.Interop
{
    public struct JniArgumentValue
    {
        public JniArgumentValue(IntPtr value)
        {
        }

        public JniArgumentValue(int value)
        {
        }

        public JniArgumentValue(float value)
        {
        }

        public JniArgumentValue(bool value)
        {
        }
    }
}
