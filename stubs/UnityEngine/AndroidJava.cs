// Stand-in for Unity's Android Java bridge and the Android host app behind it (engine not available here)
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
    public class AndroidJavaObject
    {
        public static readonly List<(string Target, string Method, object[] Args)> Calls = new List<(string, string, object[])>();

        // Test-only: the host's billing answers the next pay request as paid (it answers unpaid otherwise).
        public static bool NextPayPaid;

        protected readonly string target;

        public AndroidJavaObject(string className, params object[] args) { target = className; }

        public void Call(string methodName, params object[] args)
        {
            Calls.Add((target, methodName, args));
            if (target == "com.unity3d.player.UnityPlayer.currentActivity" && methodName == "userGoToPayBuyUnity")
            {
                string answer = NextPayPaid ? (string)args[0] : "-1";
                NextPayPaid = false;
                UnitySendMessage("OMain", "AndroidBuyCallBack", answer);
            }
        }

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

        // The host app's UnitySendMessage: the named object's components get the call on a later frame.
        static void UnitySendMessage(string objectName, string method, string arg)
        {
            var all = new List<GameObject>();
            foreach (var r in Engine.roots.ToArray()) Engine.Walk(r, all);
            var g = all.Find(x => x.name == objectName && !x.destroyed && x.activeInHierarchy);
            var owner = g == null ? null : (MonoBehaviour)g.Find(typeof(MonoBehaviour));
            if (owner == null) Debug.Log("SendMessage: object " + objectName + " not found");
            else owner.StartCoroutine(Later(g, method, arg, Engine.FrameCount));
        }

        static IEnumerator Later(GameObject g, string method, string arg, int frame)
        {
            while (Engine.FrameCount == frame) yield return null;
            foreach (var c in g.components.ToArray())
            {
                var m = c.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, new[] { typeof(string) }, null);
                try { if (m != null) m.Invoke(c, new object[] { arg }); }
                catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
            }
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}
