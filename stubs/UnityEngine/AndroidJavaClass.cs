// Stand-in for UnityEngine.AndroidJavaClass (Unity engine): a Java class; this device has no Java side, so calls answer default values.
namespace UnityEngine
{
    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}
