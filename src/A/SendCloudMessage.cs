using System;
using System.Collections.Generic;

public class SendCloudMessage
{
    public static void SendToServer(int code, string url, Dictionary<string, string> form) { throw new NotImplementedException(); }
}
