using System;
using System.Collections.Generic;
using UnityEngine;

public class CChat
{
    public bool touchLongSendfinish;
    public bool isMoving;

    private GameObject window;
    private UChat uchat;
    private DChatData data;
    private DChatItem waiting;
    private int delay;
    private int shown;
    private const char Rec = '\u001e';
    private const char Unit = '\u001f';

    //sends the waiting item once its delay (1/60 s, as the wait event) is over
    public void Update()
    {
        if (waiting == null)
        {
            shown++;
            return;
        }
        if (--delay >= 0)
            return;
        DChatItem item = waiting;
        waiting = null;
        shown = 0;
        uchat.AddChatItemAtEnd(item, data);
        data.AddItem(item);
        if (item.voicepath != string.Empty)
            OAudio.PlayVoice(item.voicepath, item.voicevolume);
        if (item.incorrectsw == "1")
            OAudio.PlaySE(item.inc_sePath, 100);
    }

    public void Clear()
    {
        if (window != null)
            UnityEngine.Object.Destroy(window);
        window = null;
        uchat = null;
        data = null;
        waiting = null;
        isMoving = touchLongSendfinish = false;
    }

    public void OpenChat(DChatData data, bool isOpen)
    {
        OVal.isOpenChat = true;
        if (window == null)
        {
            window = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("Prefab/Chat"));
            window.transform.SetParent(UCanvas.ChatLayer.transform);
            uchat = window.GetComponent<UChat>();
            uchat.Init(data);
        }
        else
        {
            this.data.items.ForEach(data.AddItem);
            uchat.Fresh(data);
        }
        this.data = data;
    }

    public bool OpenFinish()
    {
        return window != null;
    }

    public void SendChat(DChatItem item)
    {
        if (window == null)
            return;
        waiting = item;
        delay = item.senddelaytime / 2;
    }

    public bool isSkip()
    {
        return window == null;
    }

    //sent, and shown for a frame
    public bool SendFinish()
    {
        return waiting == null && shown > 0;
    }

    public bool IsCanMove()
    {
        return window != null && waiting == null;
    }

    public void ResetItem()
    {
        foreach (UChatItem item in window.GetComponentsInChildren<UChatItem>())
            item.isClicked = false;
    }

    public List<byte> GetSaveChatByte(bool isSendBubble)
    {
        List<byte> list = new List<byte>();
        OWriteData.writeString(list, GetInfo(isSendBubble));
        return list;
    }

    public string GetSaveChatInfo()
    {
        return GetInfo(OVal.logic.IsCurSendBubble());
    }

    //window arguments, then each item's; a bubble the current event has sent is left out, the event sends it again
    private string GetInfo(bool isSendBubble)
    {
        if (data == null)
            return string.Empty;
        List<string> r = new List<string>();
        r.Add(Join(data.historyID, data.hisOpenType, data.playOperate, data.imageOperate, data.backColOp, data.backCol, data.history_Ony, data.windowRect));
        int n = data.items.Count - (isSendBubble && waiting == null ? 1 : 0);
        for (int i = 0; i < n; i++)
        {
            DChatItem t = data.items[i];
            r.Add(Join(t.chatcontent, t.chatpos, t.voicepath, t.voicevolume, t.incorrectsw, t.inc_sePath, t.incorrect, t.senddelaytime, t.bubbleVal, t.fieldStay, t.clickEffectPath));
        }
        return string.Join(Rec.ToString(), r);
    }

    private static string Join(params object[] v)
    {
        return string.Join(Unit.ToString(), v);
    }

    public void LoadSaveData(string chatInfo)
    {
        Clear();
        if (string.IsNullOrEmpty(chatInfo))
            return;
        string[] r = chatInfo.Split(Rec);
        string[] d = r[0].Split(Unit);
        OpenChat(new DChatData(int.Parse(d[0]), int.Parse(d[1]), int.Parse(d[2]), int.Parse(d[3]), int.Parse(d[4]), int.Parse(d[5]), int.Parse(d[6]), d[7]), true);
        List<DChatItem> items = new List<DChatItem>();
        for (int i = 1; i < r.Length; i++)
        {
            string[] s = r[i].Split(Unit);
            items.Add(new DChatItem(int.Parse(s[0]), int.Parse(s[1]), s[2], int.Parse(s[3]), s[4], s[5], s[6], int.Parse(s[7]), s[8], int.Parse(s[9]), s[10]));
        }
        uchat.AddAllChatItemAtEnd(items, data);
    }
}
