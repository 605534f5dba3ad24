// Stand-in for the Unity engine's Android bridge (AndroidJavaObject, AndroidJavaClass): there is no
// Java side, so calls do nothing; a static field read of an object type gives a blank object.
namespace UnityEngine
{
    public class AndroidJavaObject
    {
        internal AndroidJavaObject() { }

        public void Call(string methodName, params object[] args) { }

        public T GetStatic<T>(string fieldName)
        {
            if (typeof(T) == typeof(AndroidJavaObject)) return (T)(object)new AndroidJavaObject();
            return default(T);
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) { }
    }
}
