using System;
using System.Collections.Generic;

public class CChoiceBase
{
    public List<UButtonFont> listUBtn = new List<UButtonFont>();
    protected Dictionary<int, UButtonFont> btnDic = new Dictionary<int, UButtonFont>();
    public int iChoiceIndex;
    protected bool m_bWaiting;

    public virtual void InitChoiceButton(string[] list) { throw new NotImplementedException(); }

    public bool IsFinish() { throw new NotImplementedException(); }

    public virtual void Update() { throw new NotImplementedException(); }

    public virtual void CloseChoice() { throw new NotImplementedException(); }

    public virtual void Dispose() { throw new NotImplementedException(); }
}
