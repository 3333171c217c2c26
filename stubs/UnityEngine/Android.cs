// Stand-in for Unity's Android bridge (AndroidJavaObject, AndroidJavaClass). There is no device here:
// calls that answer an object get a plain stand-in AndroidJavaObject, the rest get null/default.
namespace UnityEngine
{
    public partial class AndroidJavaObject
    {
        public AndroidJavaObject(string className, params object[] args) { }

        static T Answer<T>()
        {
            if (typeof(T) == typeof(AndroidJavaObject)) return (T)(object)new AndroidJavaObject("java.lang.Object");
            return default(T);
        }

        public T Call<T>(string methodName, params object[] args) { return Answer<T>(); }
        public T CallStatic<T>(string methodName, params object[] args) { return Answer<T>(); }
        public T GetStatic<T>(string fieldName) { return Answer<T>(); }
    }

    public partial class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}
