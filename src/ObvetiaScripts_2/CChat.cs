using System;
using System.Collections.Generic;

public class CChat
{
    public bool touchLongSendfinish;
    public bool isMoving;

    public void Update() { throw new NotImplementedException(); }

    public void Clear() { throw new NotImplementedException(); }

    public void OpenChat(DChatData data, bool isOpen) { throw new NotImplementedException(); }

    public bool OpenFinish() { throw new NotImplementedException(); }

    public void SendChat(DChatItem item) { throw new NotImplementedException(); }

    public bool isSkip() { throw new NotImplementedException(); }

    public bool SendFinsih() { throw new NotImplementedException(); }

    public bool IsCanMove() { throw new NotImplementedException(); }

    public void ResetItem() { throw new NotImplementedException(); }

    public List<byte> GetSaveChatByte(bool isSendBubble) { throw new NotImplementedException(); }

    public string GetSaveChatInfo() { throw new NotImplementedException(); }

    public void LoadSaveData(string chatInfo) { throw new NotImplementedException(); }
}
