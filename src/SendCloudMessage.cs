using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

//Any code: the url (its host replaced by serverAddress) with the form (null: GET, else POST); the answer's text,
//or null when the server is not reached, is raised through NotifySystem with the same code on a later frame.
//15: url is a thumbnail's file name, asked of the server's /cloud/thumbnail; the payload is a Texture.
public class SendCloudMessage
{
    public static void SendToServer(int code, string url, Dictionary<string, string> form)
    {
        if (code == 15)
        {
            url = Assets.A.Module.Cloud.OperationCloud.Url("thumbnail") + "&name=" + Uri.EscapeDataString(url);
        }
        OMain.GetInstance().Request(url, form, (b, e) =>
        {
            object reply = b;
            if (b != null && code == 15)
            {
                Texture2D t = new Texture2D(2, 2);
                t.LoadImage(b);
                reply = t;
            }
            else if (b != null)
            {
                reply = Encoding.UTF8.GetString(b);
            }
            NotifySystem.Notify(code, reply);
        });
    }
}
