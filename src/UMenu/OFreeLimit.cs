using System;

public class OFreeLimit
{
    public static OFreeLimit instance = new OFreeLimit();
    public bool IsFreeLimit;

    public void CreateNewRequest() { throw new NotImplementedException(); }

    public bool IsCanSaveLocal() { throw new NotImplementedException(); }

    public int GetNeedFlower() { throw new NotImplementedException(); }

    public void Dispose() { throw new NotImplementedException(); }

    public void GoToBuy(int type) { throw new NotImplementedException(); }

    public void ClearLeftTime() { throw new NotImplementedException(); }
}
