// Stand-in for Unity's Android Java bridge (engine not available here)
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public class AndroidJavaObject
    {
        public static readonly List<(string Target, string Method, object[] Args)> Calls = new List<(string, string, object[])>();

        protected readonly string target;

        public AndroidJavaObject(string className, params object[] args) { target = className; }

        public void Call(string methodName, params object[] args) { Calls.Add((target, methodName, args)); }

        public T Call<T>(string methodName, params object[] args)
        {
            if (methodName == "getFileBytes" && typeof(T) == typeof(byte[]))
                return (T)(object)(File.Exists((string)args[0]) ? File.ReadAllBytes((string)args[0]) : null);
            Calls.Add((target, methodName, args));
            return default(T);
        }

        public T GetStatic<T>(string fieldName)
        {
            return typeof(T) == typeof(AndroidJavaObject) ? (T)(object)new AndroidJavaObject(target + "." + fieldName) : default(T);
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}

namespace UnityEngine.SceneManagement
{
    static class NamespaceAnchor { }
}
