using System;
using UnityEngine;

public class OMain : MonoBehaviour
{
    public static OMain GetInstance() { throw new NotImplementedException(); }

    public void ShopGetFlowers(string url, SMall.MallCallBack callBack) { throw new NotImplementedException(); }

    public void WWWGetRequest(string url, SHpLock.WWWCallBack callBack, bool arg1, bool arg2) { throw new NotImplementedException(); }

    public void UnityToAndroidShareTip(string type) { throw new NotImplementedException(); }

    public void LogCallBack(string condition, string stackTrace, LogType type) { throw new NotImplementedException(); }

    public string GetExData() { throw new NotImplementedException(); }

    public void GetServertime() { throw new NotImplementedException(); }

    public void UnityToAndroidADTip() { throw new NotImplementedException(); }

    public void UnityToiOSADTip() { throw new NotImplementedException(); }

    public void EndGame() { throw new NotImplementedException(); }

    public void SendFlower(int num) { throw new NotImplementedException(); }
}
