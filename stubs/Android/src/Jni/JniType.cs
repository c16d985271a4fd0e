// Stand-in for Java.Interop.JniType: a Java class by its JNI name. There is no Java VM to load it
// from, so its reference is the null reference.
namespace Java.Interop
{
    public class JniType
    {
        public JniType(string name)
        {
            Name = name;
        }

        public string Name { get; }
        public JniObjectReference PeerReference { get; }
    }
}
