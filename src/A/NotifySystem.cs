using System;

public class NotifySystem
{
    public static void Listening(int code, Action<object> callBack) { throw new NotImplementedException(); }

    public static void RemoveListening(int code, Action<object> callBack) { throw new NotImplementedException(); }
}
