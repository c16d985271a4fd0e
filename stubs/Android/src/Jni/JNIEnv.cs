// Stand-in for Android.Runtime.JNIEnv: the JNI calls of generated bindings. There is no Java VM:
// every call does nothing and returns the default value (a null handle, zero, false, null).
using System;

namespace Android.Runtime
{
    public static unsafe class JNIEnv
    {
        public static IntPtr NewString(string text)
        {
            return IntPtr.Zero;
        }

        public static IntPtr ToLocalJniHandle(IJavaObject value)
        {
            return IntPtr.Zero;
        }

        public static void DeleteLocalRef(IntPtr handle)
        {
        }

        public static IntPtr NewGlobalRef(IntPtr handle)
        {
            return IntPtr.Zero;
        }

        public static void DeleteGlobalRef(IntPtr handle)
        {
        }

        public static IntPtr GetObjectClass(IntPtr handle)
        {
            return IntPtr.Zero;
        }

        public static bool IsInstanceOf(IntPtr handle, IntPtr classRef)
        {
            return false;
        }

        public static string GetClassNameFromInstance(IntPtr handle)
        {
            return null;
        }

        public static IntPtr GetMethodID(IntPtr classRef, string name, string signature)
        {
            return IntPtr.Zero;
        }

        public static IntPtr GetStaticFieldID(IntPtr classRef, string name, string signature)
        {
            return IntPtr.Zero;
        }

        public static IntPtr GetStaticObjectField(IntPtr classRef, IntPtr fieldId)
        {
            return IntPtr.Zero;
        }

        public static int CallIntMethod(IntPtr handle, IntPtr methodId)
        {
            return 0;
        }

        public static bool CallBooleanMethod(IntPtr handle, IntPtr methodId)
        {
            return false;
        }

        public static void CallVoidMethod(IntPtr handle, IntPtr methodId)
        {
        }

        public static void CallVoidMethod(IntPtr handle, IntPtr methodId, JValue* parameters)
        {
        }

        public static Array GetArray(IntPtr handle, JniHandleOwnership transfer, Type elementType)
        {
            return null;
        }
    }
}
