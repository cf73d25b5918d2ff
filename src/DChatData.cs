using System;
using System.Collections.Generic;

public class DChatData
{
    public int historyID;
    public int hisOpenType;
    public int playOperate;
    public int imageOperate;
    public int backColOp;
    public int backCol;
    public int history_Ony;
    public string windowRect;
    public List<DChatItem> items = new List<DChatItem>();
    private int[] rect;

    public DChatData(int historyID, int hisOpenType, int playOperate, int imageOperate, int backColOp, int backCol, int history_Ony, string windowRect)
    {
        this.historyID = historyID;
        this.hisOpenType = hisOpenType;
        this.playOperate = playOperate;
        this.imageOperate = imageOperate;
        this.backColOp = backColOp;
        this.backCol = backCol;
        this.history_Ony = history_Ony;
        this.windowRect = windowRect;
        //windowRect: window "x,y,width,height", else the whole game
        string[] r = windowRect.Split(',');
        rect = r.Length >= 4 ? Array.ConvertAll(r, int.Parse) : new int[] { 0, 0, OVal.GameWidth, OVal.GameHeight };
    }

    public int GetStartX() { return rect[0]; }

    public int GetStartY() { return rect[1]; }

    public int GetWidth() { return rect[2]; }

    public int GetHeight() { return rect[3]; }

    public void AddItem(DChatItem item)
    {
        items.Add(item);
    }

    public DChatItem GetNextItem(DChatItem item)
    {
        int i = items.IndexOf(item);
        return i >= 0 && i + 1 < items.Count ? items[i + 1] : null;
    }

    public DChatItem GetLastItem(DChatItem item)
    {
        int i = items.IndexOf(item);
        return i > 0 ? items[i - 1] : null;
    }
}
