using System;
using System.Collections.Generic;

public class CChoiceBase
{
    public List<UButtonFont> listUBtn = new List<UButtonFont>();
    protected Dictionary<int, UButtonFont> btnDic = new Dictionary<int, UButtonFont>();
    public int iChoiceIndex = -1;
    protected bool m_bWaiting;

    public virtual void InitChoiceButton(string[] list)
    {
    }

    public bool IsFinish()
    {
        return !m_bWaiting;
    }

    public virtual void Update()
    {
    }

    public virtual void CloseChoice()
    {
        m_bWaiting = false;
        foreach (UButtonFont ub in listUBtn)
        {
            if (ub != null)
                ub.DestroyBtn();
        }
        listUBtn.Clear();
        btnDic.Clear();
    }

    public virtual void Dispose()
    {
        CloseChoice();
    }
}
