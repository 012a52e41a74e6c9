// Stand-in for the Unity engine (not the real engine): AndroidJavaClass / AndroidJavaObject stand in for
// the device. Each call is logged as "java: <class>.<method>(<args>)"; nothing runs on a device.
using System;

namespace UnityEngine
{
    public class AndroidJavaObject : IDisposable
    {
        private readonly string _className;

        public AndroidJavaObject(string className, params object[] args)
        {
            _className = className;
        }

        public void Call(string methodName, params object[] args)
        {
            Log(methodName, args);
        }

        /// <summary>An AndroidJavaObject result is a new object of the same class; other results are default.</summary>
        public T CallStatic<T>(string methodName, params object[] args)
        {
            Log(methodName, args);
            if (typeof(T) == typeof(AndroidJavaObject))
                return (T)(object)new AndroidJavaObject(_className);
            return default(T);
        }

        public void Dispose()
        {
        }

        private void Log(string methodName, object[] args)
        {
            Debug.Log(string.Format("java: {0}.{1}({2})", _className, methodName, string.Join(", ", Array.ConvertAll(args, a => a == null ? "null" : a.ToString()))));
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className)
        {
        }
    }
}
