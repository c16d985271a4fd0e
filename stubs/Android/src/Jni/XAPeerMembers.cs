// Stand-in for Android.Runtime.XAPeerMembers: Xamarin.Android's JniPeerMembers for a bound class.
// There is no Java VM: it behaves as JniPeerMembers does.
using System;
using Java.Interop;

namespace Android.Runtime
{
    public class XAPeerMembers : JniPeerMembers
    {
        public XAPeerMembers(string jniPeerTypeName, Type managedPeerType) : base(jniPeerTypeName, managedPeerType)
        {
        }
    }
}
