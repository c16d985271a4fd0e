// Stand-in for Java.Interop.JniPeerMembers: a bound class's table of Java fields and methods.
// There is no Java VM: every call does nothing and returns the default value.
using System;
using Android.Runtime;

namespace Java.Interop
{
    public class JniPeerMembers
    {
        public JniPeerMembers(string jniPeerTypeName, Type managedPeerType)
        {
            JniPeerType = new JniType(jniPeerTypeName);
            ManagedPeerType = managedPeerType;
            InstanceFields = new JniInstanceFields();
            InstanceMethods = new JniInstanceMethods();
            StaticMethods = new JniStaticMethods();
        }

        public JniType JniPeerType { get; }
        public Type ManagedPeerType { get; }
        public JniInstanceFields InstanceFields { get; }
        public JniInstanceMethods InstanceMethods { get; }
        public JniStaticMethods StaticMethods { get; }

        public sealed class JniInstanceFields
        {
            public JniObjectReference GetObjectValue(string encodedMember, IJavaObject self)
            {
                return default(JniObjectReference);
            }

            public void SetValue(string encodedMember, IJavaObject self, JniObjectReference value)
            {
            }
        }

        public sealed unsafe class JniInstanceMethods
        {
            public JniObjectReference StartCreateInstance(string constructorSignature, Type declaringType, JniArgumentValue* parameters)
            {
                return default(JniObjectReference);
            }

            public void FinishCreateInstance(string constructorSignature, IJavaObject self, JniArgumentValue* parameters)
            {
            }

            public void InvokeNonvirtualVoidMethod(string encodedMember, IJavaObject self, JniArgumentValue* parameters)
            {
            }

            public bool InvokeNonvirtualBooleanMethod(string encodedMember, IJavaObject self, JniArgumentValue* parameters)
            {
                return false;
            }

            public int InvokeNonvirtualInt32Method(string encodedMember, IJavaObject self, JniArgumentValue* parameters)
            {
                return 0;
            }

            public float InvokeNonvirtualSingleMethod(string encodedMember, IJavaObject self, JniArgumentValue* parameters)
            {
                return 0f;
            }

            public JniObjectReference InvokeNonvirtualObjectMethod(string encodedMember, IJavaObject self, JniArgumentValue* parameters)
            {
                return default(JniObjectReference);
            }
        }

        public sealed unsafe class JniStaticMethods
        {
            public JniObjectReference InvokeObjectMethod(string encodedMember, JniArgumentValue* parameters)
            {
                return default(JniObjectReference);
            }
        }
    }
}
