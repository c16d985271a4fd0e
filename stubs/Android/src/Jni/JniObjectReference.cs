// Stand-in for Java.Interop.JniObjectReference: a JNI reference. Without a Java VM every
// reference made here is the null reference.
using System;

namespace Java.Interop
{
    public struct JniObjectReference
    {
        public JniObjectReference(IntPtr handle)
        {
            Handle = handle;
        }

        public IntPtr Handle { get; }
    }
}
