using System;
using System.Collections.Generic;

public class NotifySystem
{
    private static Dictionary<int, Action<object>> listeners = new Dictionary<int, Action<object>>();

    public static void Listening(int code, Action<object> callBack)
    {
        Action<object> a;
        listeners.TryGetValue(code, out a);
        listeners[code] = a + callBack;
    }

    public static void RemoveListening(int code, Action<object> callBack)
    {
        Action<object> a;
        if (listeners.TryGetValue(code, out a)) listeners[code] = a - callBack;
    }

    public static void Notify(int code, object data)
    {
        Action<object> a;
        if (listeners.TryGetValue(code, out a) && a != null) a(data);
    }
}
