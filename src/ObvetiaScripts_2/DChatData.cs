using System;

public class DChatData
{
    public int historyID;
    public int hisOpenType;
    public int playOperate;
    public int imageOperate;
    public int backColOp;
    public int backCol;
    public int history_Ony;
    public string tmpH;

    public DChatData(int historyID, int hisOpenType, int playOperate, int imageOperate, int backColOp, int backCol, int history_Ony, string tmpH)
    {
        this.historyID = historyID;
        this.hisOpenType = hisOpenType;
        this.playOperate = playOperate;
        this.imageOperate = imageOperate;
        this.backColOp = backColOp;
        this.backCol = backCol;
        this.history_Ony = history_Ony;
        this.tmpH = tmpH;
    }

    public int GetStartX() { throw new NotImplementedException(); }

    public int GetStartY() { throw new NotImplementedException(); }

    public int GetWidth() { throw new NotImplementedException(); }

    public int GetHeight() { throw new NotImplementedException(); }

    public void AddItem(DChatItem item) { throw new NotImplementedException(); }

    public DChatItem GetNextItem(DChatItem item) { throw new NotImplementedException(); }

    public DChatItem GetLastItem(DChatItem item) { throw new NotImplementedException(); }
}
