/*
 * Gates story progress behind a stamina check. SetHpLockId stores the event id, then either pays
 * the cost from locally stored stamina or asks the server to unlock the event. On success
 * isHpLocked becomes true and dispose clears the state. Otherwise SetHpLimit hides the game menus
 * and shows a lock panel, from which the player can go to saving or to the shop and return through
 * the callbacks. A server reply counts only if its md5 field matches GetMd5, and an error code of
 * 1 or an unparseable reply shows a retry tip.
 */
using System;
using System.Collections;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

public class SHpLock : SBase
{
    public UHpLock uHpLock;

    /// <summary>
    /// Sent as lock_id and included in GetMd5; dispose resets it to empty, so SetHpLockId must run
    /// again before another request.
    /// </summary>
    private string hpEventId;
    private int costhp;

    private UFailTip failTip;

    public static string InitUrl = "/HpSys/engine/v1/user/init_user_hp";
    public static string HpLockUrl = "/HpSys/engine/v1/user/un_lock";

    /// <summary>
    /// Set true after a local payment, an owned stamina item or a verified server reply; set false
    /// when stamina is short or a reply fails.
    /// </summary>
    private bool _isHpLocked;
    public bool isHpLocked
    {
        get
        {
            return _isHpLocked;
        }
        set
        {
            _isHpLocked = value;
        }
    }

    public override void Init()
    {
        isHpLocked = false;
    }

    /// <summary>
    /// Keeps the script logic running while this scene is current, for example while the lock panel
    /// is shown.
    /// </summary>
    public override void update()
    {
        if (OVal.logic != null)
        {
            OVal.logic.Update();
        }
    }

    /// <summary>
    /// The stamina cost is used only on the local path; the server path sends just the id.
    /// </summary>
    public void SetHpLockId(string id, int hp = -1)
    {
        if (!OVal.isNormalGame)
        {
            hpEventId = id;
            costhp = hp;
            InitLocalHp();          
        }
        else
        {
            hpEventId = id;
            CreatHpLockUrl();
        }
    }
    /// <summary>
    /// 如果是本地
    /// </summary>
    private void InitLocalHp()
    {
        //已经购买了体力道具
        if(OVal.mall.IsBuyHpItem())
        {
            // Owning a purchased stamina item skips the deduction entirely and only shows a
            // notice.
            isHpLocked = true;
            DMall.ShopItem item = OVal.mall.GetBuyHpItem();
            UHpLoseTip tip = new UHpLoseTip(null, "已购买" + item.Name + "，体力全免！");
            dispose();

        }

        else
        {
            int localHp = DlocalManager.GetHp();
            // Example: with 10 stored and a cost of 3, 7 is saved along with the current time and
            // the event id, and the story continues.
            if (localHp >= costhp)
            {
                localHp = localHp - costhp;
                DlocalManager.SetHp(localHp);
                DlocalManager.SetTime(TimeService.Instance.GetNowTime());
                DlocalManager.SetHpID(hpEventId);

                UHpLoseTip uHpLostTip = new UHpLoseTip(null, string.Format("成功扣除体力{0}，继续剧情", costhp.ToString()));
                isHpLocked = true;
                dispose();
            }
            else
            {
                isHpLocked = false;
                // Not enough stamina leaves the story blocked and shows the lock panel.
                SetHpLimit();
            }
        }
    }

    /// <summary>
    /// 初始化
    /// </summary>
    public static void CreatInitUrl()
    {
        // Builds the init GET request from gindex, token, pmode=0, a sign from SMall.makeAuth and
        // the client version; InitCallBack only logs the reply.
        string url = OVal.BaseUrl + InitUrl;
        url = url + "?gindex=" + OVal.gindex.ToString() + "&token=" + OVal.token + "&pmode=0";
        string auth = SMall.makeAuth(OVal.token, 4, 9);
        url = url + "&sign=" + auth;
        url = url + "&ios_cur_ver=" + OVal.version;
        OMain.GetInstance().WWWGetRequest(url, InitCallBack, false, true);
    }

    public static void InitCallBack(string info, int error)
    {
        Debug.Log("==========InitCallBack==========" + info + " " + error);
    }

    public void CreateFailTip()
    {
        // An existing tip is shown again instead of a second one being created.
        if (failTip != null)
        {
            failTip.SetActive(true);
            return;
        }
        string strMessage = "网络连接错误，请重试";
        failTip = new UFailTip(null, strMessage, Retry);
    }

    public void Retry()
    {
        // Retry resends the unlock request with the current hpEventId, so that id must still be
        // set.
        CreatHpLockUrl();
    }

    /// <summary>
    /// 跳转存档系统
    /// </summary>
    public void GotoSave()
    {
        //按钮音效
        OVal.data.system.SEClick.Play();
        //关闭菜单按钮
        SetMenuDisplay();

        //关闭文字选择框
        for (int i = 0; i < OVal.canvas.TextChoice.listUBtn.Count; i++)
        {
            OVal.canvas.TextChoice.listUBtn[i].SetDisplay(false);
        }
        // The lock panel is hidden while the save screen is open and shown again in SaveCallBack.
        if(uHpLock!= null)
        {
            uHpLock.gameObject.SetActive(false);
        }
        OVal.scene = new SFile(false, true, SaveCallBack);
    }

    /// <summary>
    /// 存档回调
    /// </summary>
    public void SaveCallBack()
    {
        // When the game has ended during saving, the lock state is cleared instead of returning to
        // this scene.
        if (OVal.isEnd)
        {
            dispose();            
        }
        else
        {
            OVal.scene = this;
            if (uHpLock != null)
            {
                uHpLock.gameObject.SetActive(true);
            }            
        }
    }

    /// <summary>
    /// 跳转商店系统
    /// </summary>
    public void GotoShop()
    {
        // A custom UI scene is disposed first, and a second shop is not opened if one is already
        // current.
        if (OVal.scene is SCUI)
        {
            OVal.scene.dispose();
        }
        if (!(OVal.scene is SMall))
        {
            OVal.scene = new SMall(ShopCallBack);
        }
    }

    /// <summary>
    /// 返回调用
    /// </summary>
    public void ShopCallBack()
    {
        // After the shop, stamina is checked again on the matching path, because a purchase may
        // now let the story continue.
        OVal.scene = this;
        if (OVal.isNormalGame)
        {
            CreatHpLockUrl();
        }
        else
        {            
            InitLocalHp();
        }
    }

    public void CreatHpLockUrl()
    {
        string url = OVal.BaseUrl + HpLockUrl;
        url = url + "?gindex=" + OVal.gindex.ToString() + "&token=" + OVal.token + "&pmode=0";
        string auth = SMall.makeAuth(OVal.token, 4, 9);
        url = url + "&sign=" + auth;
        url = url + "&ios_cur_ver=" + OVal.version;
        url = url + "&lock_id=" + hpEventId;
        // The reply goes to HpLockCallBack.
        OMain.GetInstance().WWWGetRequest(url, HpLockCallBack, false, false);
    }

    public delegate void WWWCallBack(string info, int errorcode);

    /// <summary>
    /// 体力解锁回调
    /// </summary>
    public void HpLockCallBack(string info, int error)
    {
        Debug.Log("========HpLockCallBack============" + info + " " + error);
        // An error code of 1 only shows the retry tip; the lock state is left unchanged.
        if (error == 1)
        {
            CreateFailTip();
        }
        else
        { 
            try
            {

                // Any earlier retry tip is hidden before the reply is parsed.
                if (failTip != null)
                {
                    failTip.SetActive(false);
                }
                Hashtable hash = XUPorterJSON.MiniJsonExtensions.hashtableFromJson(info);
                string strStatus = hash["status"].ToString();
                if (strStatus == "1")
                {
                    //当剧情跳转时，可能返回的数据为空
                    string datainfo = hash["data"].ToString();
                    
                    // An empty data field leaves isHpLocked unchanged, and no panel is shown.
                    if (datainfo != string.Empty)
                    {
                        Hashtable hashtable = hash["data"] as Hashtable;
                        long expire_time = Convert.ToInt64( hashtable["expire_time"]);
                        string resMd5 = hashtable["md5"].ToString();
                        Debug.Log("xxxxxxxxxxxxxxxxxxxxxxxxxx" + resMd5);
                        // The reply is accepted only when its md5 matches the hash built locally
                        // from its expire_time; a mismatch keeps the story locked without showing
                        // the panel.
                        if (resMd5.Equals(GetMd5(expire_time)))
                        {
                            isHpLocked = true;
                            dispose();
                            Debug.Log("@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@");
                        }
                        else
                        {
                            isHpLocked = false;
                        }
                    }
                }
                else
                {
                    Debug.Log("xxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxx" + strStatus);

                    // Any status other than "1" shows the lock panel.
                    SetHpLimit();
                    isHpLocked = false;

                }
            }
            catch
            {
                isHpLocked = false;
                // dispose clears hpEventId and the tip, so the id is saved and restored to let the
                // new tip's Retry resend the same request.
                string id = hpEventId;
                dispose();
                hpEventId = id;
                CreateFailTip();
            }

        }
    }

    /// <summary>
    /// Concatenates expire_time, gindex, uid, hpEventId and a trailing 0 with no separators, then
    /// hashes the result as UTF-8 with EncryptFile.MDFiveEncryptNormal. Example: 500, 12, "u" and
    /// "a" give "50012ua0".
    /// </summary>
    public string GetMd5(long expire_time)
    {
        string strMd5 = string.Empty;
        strMd5 += expire_time;
        strMd5 += OVal.gindex.ToString();
        strMd5 += OVal.uid;
        strMd5 += hpEventId;
        strMd5 += 0;
        string md5 =  EncryptFile.MDFiveEncryptNormal(strMd5, Encoding.UTF8);
        Debug.Log("=======================md5==" + strMd5 + "    " + md5);
        return md5;
    }

    private void SetMenuDisplay()
    {
        OVal.canvas.menu.SetDisplay(false);
        //隐藏原来的菜单按钮
        if (!OVal.isNormalGame && OVal.haveOrgMenu == 1) OVal.canvas.orgMenu.SetDisplay(false);
        if (OVal.DataVersion >= 104)
        {
            OVal.canvas.sFloatButton.SetDisplay(false);        
        }
        for (int i = 0; i < OVal.canvas.TextChoice.listUBtn.Count; i++)
        {
            OVal.canvas.TextChoice.listUBtn[i].SetDisplay(false);
        }
    }
    /// <summary>
    /// 设置体力锁
    /// </summary>
    public void SetHpLimit(GameObject parent = null)
    {
        SetMenuDisplay();
               
        if (uHpLock == null)
        {
            GameObject go_Lock;
            //判断横竖屏
            if(OVal.iosToUnityGameWidth>OVal.iosToUnityGameHeight)
            {
                 // A landscape screen uses the HpLock prefab; square or portrait screens use
                 // HpLock1.
                 go_Lock = UnityEngine.Object.Instantiate(Resources.Load("Prefab/HpLock")) as GameObject;
            }else
            {
                 go_Lock = UnityEngine.Object.Instantiate(Resources.Load("Prefab/HpLock1")) as GameObject;
            }
            
            if (parent != null)
            {
                // Attached without keeping world position, then centered and reset to unit scale
                // below.
                go_Lock.transform.SetParent(parent.transform,false);
            }
            else
            {
                go_Lock.transform.SetParent(UCanvas.UIRoot.transform);
            }
            go_Lock.GetComponent<RectTransform>().anchoredPosition3D = Vector3.zero;
            go_Lock.transform.localScale = Vector3.one;

            uHpLock = go_Lock.GetComponent<UHpLock>();
        }
        else
        {
            // An existing panel is only reactivated rather than instantiated again.
            uHpLock.gameObject.SetActive(true);
        }

        if (uHpLock != null)
        {
            //设置体力道具物品
            int index = OVal.mall.IsHaveHpItem();
            // The shop button is shown only when IsHaveHpItem finds an item, that is, when it
            // returns something other than -1.
            if (index != -1)
            {
                uHpLock.SetBtnMallActive(true);
            }
            else
            {
                uHpLock.SetBtnMallActive(false);
            }
        }

    }

    public bool IsOpenBigBag()
    {
        if (OVal.mall != null)
        {
            for (int i = 0; i < OVal.mall.ShopItemList.Count; i++)
            {
                DMall.ShopItem item = OVal.mall.ShopItemList[i];
                // True as soon as any shop item has type 3 and ItemState 1; otherwise, or without
                // a mall, the result is false.
                if (item.type == 3 && item.ItemState == 1)
                {
                    return true;
                }

            }
        }
        return false;
    }

    /// <summary>
    /// Destroys the panel and the retry tip and clears the id and cost, but leaves OVal.scene and
    /// isHpLocked as they are.
    /// </summary>
    public override void dispose()
    {
        if (uHpLock != null)
        {
            UnityEngine.Object.Destroy(uHpLock.gameObject);
            uHpLock = null;
        }
        costhp = 0;
        hpEventId = string.Empty;
        if (failTip != null)
        {
            failTip.Dispose();
            failTip = null;
        }

    }
}
