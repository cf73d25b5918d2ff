using System;
using System.Collections;
using UnityEngine;
using Assets.A.Module.Cloud;

//The free-limit period of this user: asked of the server's /cloud/freelimit; a tip shows the time left, and in
//its last CountDown seconds the countdown screen stops the story and ends the game at zero.
public class OFreeLimit
{
    public static OFreeLimit instance = new OFreeLimit();
    public bool IsFreeLimit;

    private const int CountDown = 300;
    private int needFlower;
    private float endTime;
    private UFreeLimit view;
    private ULeftTimeTip leftTip;
    private UFreeLimitTip tip;

    public void CreateNewRequest()
    {
        NotifySystem.RemoveListening(56, RequestBack);
        NotifySystem.Listening(56, RequestBack);
        SendCloudMessage.SendToServer(56, OperationCloud.Url("freelimit"), null);
    }

    private void RequestBack(object notify)
    {
        OperationCloud cloud = OperationCloud.GetInstance();
        Hashtable h = cloud.Answer(notify);
        if (h == null)
        {
            return;
        }
        Hashtable data = (Hashtable)h["data"];
        int left = Convert.ToInt32(data["left_time"]);
        needFlower = Convert.ToInt32(data["need_flower"]);
        cloud.isOpenLock = Convert.ToInt32(data["open_lock"]) == 1;
        bool running = IsFreeLimit;
        IsFreeLimit = cloud.isTimeLimitFree = left > 0;
        endTime = Time.time + left;
        if (IsFreeLimit)
        {
            ShowLeftTime(left);
            if (!running)
            {
                OMain.GetInstance().StartCoroutine(Tick());
            }
        }
    }

    private IEnumerator Tick()
    {
        while (IsFreeLimit)
        {
            int left = (int)Math.Ceiling(endTime - Time.time);
            if (view == null && left <= CountDown && OVal.scene is SGame && !OperationCloud.GetInstance().isOpenLock)
            {
                ShowCountDown();
            }
            if (view != null)
            {
                view.SetLeftTime(left);
            }
            if (left <= 0)
            {
                IsFreeLimit = OperationCloud.GetInstance().isTimeLimitFree = false;
            }
            yield return null;
        }
    }

    //a free-limit save stays on this device only without a cloud right; else tip 5 sends it to the cloud
    public bool IsCanSaveLocal()
    {
        return OperationCloud.GetInstance().cloudState == 1;
    }

    public int GetNeedFlower()
    {
        return needFlower;
    }

    public void Dispose()
    {
        if (view != null)
        {
            view.dispose();
            view = null;
        }
        if (tip != null)
        {
            tip.Dispose();
            tip = null;
        }
        ClearLeftTime();
    }

    public void GoToBuy(int type)
    {
        if (tip == null)
        {
            tip = new UFreeLimitTip(null, "补送" + needFlower + "朵鲜花即可继续使用限免存档。", "作品限免即将结束");
        }
        tip.SetActive(true);
    }

    public void ClearLeftTime()
    {
        if (leftTip == null)
        {
            return;
        }
        leftTip.dispose();
        UnityEngine.Object.Destroy(leftTip.gameObject);
        leftTip = null;
    }

    private void ShowLeftTime(int left)
    {
        ClearLeftTime();
        GameObject g = UnityEngine.Object.Instantiate(Resources.Load("Prefab/LeftTimeTip")) as GameObject;
        g.transform.SetParent(UCanvas.UIRoot.transform, false);
        leftTip = g.GetComponent<ULeftTimeTip>();
        leftTip.SetCloseTime("作品限免剩余 " + GlobleTime.instance.GetTimeStringType(left, 1), 3);
    }

    private void ShowCountDown()
    {
        GameObject g = UnityEngine.Object.Instantiate(Resources.Load("Prefab/FreeLimit")) as GameObject;
        g.transform.SetParent(UCanvas.UIRoot.transform, false);
        view = g.GetComponent<UFreeLimit>();
        OVal.scene = new SFreeLimit();
    }
}
