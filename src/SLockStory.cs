/*
 * Shows a story-lock overlay that blocks play until the locked item, OVal.lockItemid, is owned, or
 * until a time-limited free pass is confirmed. In a normal game, Init picks server endpoints, asks
 * the server for the item's free-limit status, and only builds the overlay when that reply, an
 * error or a bad reply calls for it. Otherwise the overlay appears when the local count is below
 * one. Once the overlay is up, the full inventory is fetched and buttons lead to the shop, the
 * save screen or a purchase. Item counts are written into the static SMall.useItemList and
 * SMall.currentItemList dictionaries, and the static xclick and isIfevent flags are shared with
 * other scenes.
 */
using System;
using System.Collections;

using System.Text;

using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using XUPorterJSON;

public class SLockStory : SBase
{

    /// <summary>
    /// Converts the mouse position to world space and then into lockstoryobj's local space, then
    /// tests it against a box of twice btX's size on each side of btX's local position. Example:
    /// btX at (300,200) sized 40x40 accepts local x in 220..380 and y in 120..280. btX and
    /// lockstoryobj are set only by InitSence, so call this only after the overlay is built.
    /// </summary>
    public bool BtXIsInRange()
    {
        float x, y;
        x = Input.mousePosition.x;
        y = Input.mousePosition.y;
        Vector3 mouseWorldPosition = Camera.main.ScreenToWorldPoint(new Vector3(x, y, Input.mousePosition.z));
        Vector3 localPoint = this.lockstoryobj.transform.InverseTransformPoint(mouseWorldPosition);
        float btxwidth = btX.image.rectTransform.sizeDelta.x;
        float btxheight = btX.image.rectTransform.sizeDelta.y;

        if (localPoint.x < (btX.image.transform.localPosition.x - btxwidth * 2) || localPoint.x > (btX.image.transform.localPosition.x + btxwidth * 2) || localPoint.y < (btX.image.transform.localPosition.y - btxheight * 2) || localPoint.y > (btX.image.transform.localPosition.y + btxheight * 2))
        {
            return false;
        }
        else
        {
            return true;
        }
    }

    /// <summary>
    /// Static, so it survives scene changes; BtX sets it, InitSence sets it instead of building the
    /// overlay while isIfevent is true, and dispose clears it.
    /// </summary>
    public static bool xclick = false;
    public GameObject lockstoryobj;
    public RawImage bg;
    public Button btSave;
    public Button btShop;
    public Button btUnlock;
    public GameObject tipInfo;
    public GameObject tipInfo1;
    /// <summary>
    /// Private, unlike the other controls; found by name under bg when the overlay is built.
    /// </summary>
    Button  btX;
    public UTip tip;

    /// <summary>
    /// When true, InitSence skips building the overlay and only raises xclick; dispose resets it.
    /// </summary>
    public static bool isIfevent = false;

    /// <summary>
    /// These defaults are overwritten by SetPath, which Init calls only for a normal game.
    /// </summary>
    string InitUrl = "https://www.prop-shop.example/PropShop/engine/v1/user/getUserHaveAllPropNum";
    string CreatOrderUrl = "https://www.prop-shop.example/PropShop/engine/v1/PropOrder/createBuyOrder";
    string FreeLimitUrl = "https://www.prop-shop.example/PropShop/engine/v2/user/getUserHavePropNum";

    /// <summary>
    /// Chooses the test endpoints for any environment other than Online, and the live ones for
    /// Online.
    /// </summary>
    private void SetPath()
    {
        if (OVal.environment!=GameEnvironment.Online)
        {
            InitUrl = "https://test-www.prop-shop.example/PropShop/engine/v1/user/getUserHaveAllPropNum";
            CreatOrderUrl = "https://test-www.prop-shop.example/PropShop/engine/v1/PropOrder/createBuyOrder";
            FreeLimitUrl = "https://test-www.prop-shop.example/PropShop/engine/v2/user/getUserHavePropNum";
        }
        else
        {
            InitUrl = "https://www.prop-shop.example/PropShop/engine/v1/user/getUserHaveAllPropNum";
            CreatOrderUrl = "https://www.prop-shop.example/PropShop/engine/v1/PropOrder/createBuyOrder";
            FreeLimitUrl = "https://www.prop-shop.example/PropShop/engine/v2/user/getUserHavePropNum";
        }

    }

    /// <summary>
    /// The normal-game path waits for the server reply before deciding to show anything; the other
    /// path decides right away from local mall data.
    /// </summary>
    public override void Init()
    {
        
        if (OVal.isNormalGame == true)
        {
            SetPath();
            OFreeLimit.instance.CreateNewRequest();
            // Resolves to the static GetLimitInfo(string, MallCallBack); the instance
            // GetLimitInfo(string, int) is passed as the callback that handles the reply.
            GetLimitInfo(FreeLimitUrl, GetLimitInfo);       
        }
        else
        {
            InitItemData();

        }
       
    }


    void InitItemData()
    {
        // Refreshes the local record for the locked item first. The overlay is shown only when the
        // item has an entry and its count is below one, so a missing entry shows nothing.
        SMall.UpdateLocalMall(OVal.lockItemid);
        if (SMall.useItemList.ContainsKey(OVal.lockItemid) && SMall.useItemList[OVal.lockItemid] < 1)
        {           
            InitSence();
        }
    }




    /// <summary>
    /// Handles the free-limit reply. errorCode 1, a status other than "1", or any parse exception
    /// shows the purchase prompt (type 1). A using_num of at least 1 stores that count in both item
    /// dictionaries and shows no overlay.
    /// </summary>
    public void GetLimitInfo(string info, int errorCode)
    {
        // The reply can arrive after the player has left, so it is dropped unless the current
        // scene is still this lock or SCUI.
        if(!(OVal.scene is SLockStory) && !(OVal.scene is SCUI))
        {
            return;
        }
        Debug.Log("xxxxxxxxxxxxxxxxxxxxx"+info+" "+ errorCode);
        if (errorCode == 1)
        {
            InitSence(1);
        }
        else
        {          
            try
            {
                var jsonObject = MiniJsonExtensions.hashtableFromJson(info);
                string status = jsonObject["status"].ToString();
                if (status.Equals("1"))
                {
                    var data = (Hashtable)jsonObject["data"];


                    int expire_time = 0;
                    int usingnum = 0;
                    if (data.ContainsKey("using_num"))
                    {
                        usingnum = Convert.ToInt32(data["using_num"].ToString());
                    }
                    


                    if (usingnum >= 1)
                    {
                        if (!SMall.useItemList.ContainsKey(OVal.lockItemid))
                        {
                            SMall.useItemList.Add(OVal.lockItemid, usingnum);
                        }                           
                        else
                        {
                            SMall.useItemList[OVal.lockItemid] = usingnum;
                        }
                            
                        if (!SMall.currentItemList.ContainsKey(OVal.lockItemid))
                        {
                            SMall.currentItemList.Add(OVal.lockItemid, usingnum);
                        }
                        else
                        {
                            SMall.currentItemList[OVal.lockItemid] = usingnum;
                        }
                    }
                    else
                    {
                        // With no expire_time the prompt is shown at once, and expire_time stays 0
                        // for the hash check below.
                        if (data.ContainsKey("expire_time"))
                        {
                            expire_time = Convert.ToInt32(data["expire_time"].ToString());
                        }
                        else
                        {
                            InitSence(1);
                        }
                        if (data.ContainsKey("md5"))
                        {
                            string md5 = data["md5"].ToString();
                            // The server's md5 must equal GetMd5 for this item and expire time. A
                            // match with a positive expire_time shows the timed notice (type 2);
                            // any other match shows the purchase prompt. A mismatch or a missing
                            // md5 shows nothing here.
                            if (md5.Equals(GetMd5(OVal.lockItemid, expire_time)))
                            {
                                if (expire_time > 0)
                                    InitSence(2);
                                else
                                    InitSence(1);
                            }
                        }                        
                    }
                }
                else
                {
                    InitSence(1);
                }
            }
            catch
            {
                InitSence(1);
            }
            

        }
        
    }

    /// <summary>
    /// type 1 shows the purchase text in "info"; any other value shows "info1" instead. Each call
    /// instantiates a new prefab and adds new button listeners.
    /// </summary>
    public void InitSence(int type = 1)
    {
        if(isIfevent == true)
        {
            xclick = true;
            return;
        }
        // The game menu buttons are hidden while the lock is shown.
        OVal.canvas.menu.btn.gameObject.SetActive(false);
        if (OVal.haveOrgMenu == 1)
        {
            OVal.canvas.orgMenu.btn.gameObject.SetActive(false);
        }
        // The first prefab is chosen when the reported game height exceeds its width, meaning
        // portrait.
        if (OVal.iosToUnityGameHeight > OVal.iosToUnityGameWidth)
        {
            this.lockstoryobj = UnityEngine.Object.Instantiate(Resources.Load("Prefab/StoryLock1")) as GameObject;
        }
        else
        {
            this.lockstoryobj = UnityEngine.Object.Instantiate(Resources.Load("Prefab/StoryLock")) as GameObject;
        }
        
        // After reparenting under the UI root, the scale is reset to 1 and local z to 0 so the
        // prefab sits flat in the canvas.
        this.lockstoryobj.transform.SetParent(UCanvas.UIRoot.transform);
        this.lockstoryobj.transform.localScale = new Vector3(1,1,1);
        bg = this.lockstoryobj.GetComponent<RawImage>();
        
        this.lockstoryobj.gameObject.SetActive(true);
        OVal.IsLockStory = true;

        this.lockstoryobj.transform.localPosition = new Vector3(this.lockstoryobj.transform.localPosition.x, this.lockstoryobj.transform.localPosition.y,0);

        btSave = bg.transform.Find("BtSave").GetComponent<Button>();
        btSave.onClick.AddListener(() => { BtSaveClick(); });
        btShop = bg.transform.Find("BtShop").GetComponent<Button>();
        btShop.onClick.AddListener(() => { BtShopClick(); });
        btX = bg.transform.Find("BtX").GetComponent<Button>();
        btX.gameObject.SetActive(true);
        btX.onClick.AddListener(() => { BtX(); });
        tipInfo = bg.transform.Find("info").gameObject;
        tipInfo1 = bg.transform.Find("info1").gameObject;
        if (type ==1)
        {
            tipInfo.gameObject.SetActive(true);
            // An id of -1 leaves the prefab's own text in place; otherwise the item's name from
            // OVal.mall is appended on a new line.
            if (OVal.lockItemid != -1)
            {
                tipInfo.GetComponent<Text>().text = ("遇到剧情锁需要购买\n"+OVal.mall.GetItemName(OVal.lockItemid));
            }
            tipInfo1.gameObject.SetActive(false);
        }
        else
        {
            tipInfo.gameObject.SetActive(false);
            tipInfo1.gameObject.SetActive(true);
        }
        // The tip starts hidden and is shown later by the purchase and inventory callbacks to
        // report errors or a lack of currency.
        tip = new UTip(this.lockstoryobj, "");
        tip.SetActive(false);
        tip.SetBtnLocation(0, 0);


        if (OVal.isNormalGame == true)
        {
            // Once the overlay is up, the player's full item inventory is requested, and SetInit
            // handles the reply.
            CreatInit(InitUrl, SetInit);
        }
    }

    /// <summary>
    /// Keeps the game logic ticking every frame while this scene is current.
    /// </summary>
    public override void update()
    {
        if (OVal.logic != null)
        {
            OVal.logic.Update();
            if (OVal.canvas != null)
            {
                

            }
        }
    }

    /// <summary>
    /// Clears both static flags so that the next lock starts fresh, then destroys the overlay
    /// instance and drops the references to its controls.
    /// </summary>
    public override void dispose()
    {
        xclick = false;
        isIfevent = false;
        UnityEngine.Object.Destroy(this.lockstoryobj);
        lockstoryobj = null;
        bg = null;
        btSave = null;
        btShop = null;
        btUnlock = null;
        btX = null;
        tipInfo =null;
        tipInfo1 = null;
    }

    

    /// <summary>
    /// Builds the inventory query from gindex, token and pmode, then appends a sign made from the
    /// token alone and the client version, and sends it with callback a.
    /// </summary>
    public static void CreatInit(string url, SMall.MallCallBack a)
    {
       

        url = url + "?gindex=" + OVal.gindex.ToString() + "&token=" + OVal.token + "&pmode=0";

        string sign = SMall.makeAuth(OVal.token, 4, 9);
        url = url + "&sign=" + sign;
        url = url + "&ios_cur_ver=" + OVal.version;
        

        OMain.GetInstance().ShopGetFlowers(url, a);


    }
    /// <summary>
    /// Same request shape as CreatInit, with goods_id set to the locked item. Only the part of the
    /// URL before '?' is logged.
    /// </summary>
    public static void GetLimitInfo(string url, SMall.MallCallBack a)
    {
        url = url + "?gindex=" + OVal.gindex.ToString() + "&token=" + OVal.token + "&goods_id=" + OVal.lockItemid.ToString()  + "&pmode=0";

        string sign = SMall.makeAuth(OVal.token, 4, 9);
        url = url + "&sign=" + sign;
        url = url + "&ios_cur_ver=" + OVal.version;
        Debug.Log("xxxxxxxxxxxxxxxxxxx"+url.Split('?')[0]);
        OMain.GetInstance().ShopGetFlowers(url, a);


    }



    /// <summary>
    /// Leaving through the shop disposes an SCUI scene first. It switches to a new SMall unless one
    /// is already current, then tears down this overlay.
    /// </summary>
    public void BtShopClick()
    {
        if(OVal.scene is SCUI)
        {
            OVal.scene.dispose();
        }

        if (!(OVal.scene is SMall))
        {
            OVal.scene = new SMall();
        }
            

        dispose();
    }
    public void BtSaveClick()
    {
        OVal.scene = new SFile(false, true);
        dispose();
    }

    /// <summary>
    /// A normal game places a server order for one unit. Otherwise the item is bought locally, and
    /// a false result shows the not-enough-currency tip.
    /// </summary>
    public void BtUnlock()
    {

        if (OVal.isNormalGame == true)
        {
            CreatOrder(CreatOrderUrl, SetOrder);
        }
        else
        {
            bool flag = SMall.LocalBuyItem(OVal.lockItemid);
            if (!flag)
            {
                tip.SetActive(true);
                tip.SetText("鲜花不足请充值鲜花");
            }
        }


    }

    /// <summary>
    /// Only raises the static flag; this method closes nothing by itself.
    /// </summary>
    public void BtX()
    {
        xclick = true;
    }

    private void CreatOrder(string url, SMall.MallCallBack a)
    {

        url = url + "?gindex=" + OVal.gindex.ToString() + "&goods_id=" + OVal.lockItemid.ToString() + "&buy_num=1&plat_id=0"+"&device=3" + "&engine=4" + "&token=" +OVal.token + "&pmode=0";
        // Prints the endpoint before the query is signed, so the token and sign are left out of
        // the output.
        OVal.print(url.Split('?')[0]);
        string sign = SMall.makeAuth(OVal.token, 4, 9);
        url = url + "&sign=" + sign;
        url = url + "&ios_cur_ver=" + OVal.version;
        OMain.GetInstance().ShopGetFlowers(url, a);


    }

    /// <summary>
    /// A successful order overwrites, rather than adds to, both stored counts for the returned
    /// goods_id with buy_num. A failure status shows the server's msg, and an exception shows a
    /// generic server-error tip. The overlay stays open either way.
    /// </summary>
    private void SetOrder(string info, int errorCode)
    {
        if (!(OVal.scene is SLockStory))
        {
            return;
        }

        if (errorCode == 1)
        {
            tip.SetActive(true);
            tip.SetText("网络连接错误");
            return;
        }
        try
        {
            var jsonObject = MiniJsonExtensions.hashtableFromJson(info);
            var status = jsonObject["status"].ToString();
            if (status.Equals("1"))
            {
                int item_id = int.Parse(((Hashtable)jsonObject["data"])["goods_id"].ToString());
                int value = int.Parse(((Hashtable)jsonObject["data"])["buy_num"].ToString());
                if (!SMall.useItemList.ContainsKey(item_id))
                    SMall.useItemList.Add(item_id, value);
                else
                    SMall.useItemList[item_id] = value;

                if (!SMall.currentItemList.ContainsKey(item_id))
                    SMall.currentItemList.Add(item_id, value);
                else
                    SMall.currentItemList[item_id] = value;
            }
            else
            {
                tip.SetActive(true);
                tip.SetText(jsonObject["msg"].ToString());
            }
        }
        catch
        {
            tip.SetActive(true);
            tip.SetText("服务器出错");
        }


    }

    /// <summary>
    /// useItemList is cleared and rebuilt from the reply, but currentItemList only gains ids it
    /// lacks. Example: currentItemList {5:2} and a reply {5:3, 7:1} give useItemList {5:3, 7:1} and
    /// currentItemList {5:2, 7:1}. A repeated goods_id keeps its first using_num.
    /// </summary>
    private void SetInit(string info, int errorCode)
    {
        if (!(OVal.scene is SLockStory))
        {
            return;
        }

        if (errorCode == 1)
        {
            tip.SetActive(true);
            tip.SetText("网络连接错误");
            return;
        }
        try
        {
            var jsonObject = MiniJsonExtensions.hashtableFromJson(info);

            var status = jsonObject["status"].ToString();
            if (status.Equals("1"))
            {
                var datalist = (ArrayList)jsonObject["data"];
                SMall.useItemList.Clear();
                for (int i = 0; i < datalist.Count; i++)
                {
                    var data = (Hashtable)datalist[i];
                    if (!SMall.useItemList.ContainsKey(Int32.Parse(data["goods_id"].ToString())))
                        SMall.useItemList.Add(Int32.Parse(data["goods_id"].ToString()), Int32.Parse(data["using_num"].ToString()));

                    if (!SMall.currentItemList.ContainsKey(Int32.Parse(data["goods_id"].ToString())))
                        SMall.currentItemList.Add(Int32.Parse(data["goods_id"].ToString()), Int32.Parse(data["using_num"].ToString()));
                }
            }
            else
            {
                tip.SetActive(true);
                tip.SetText(jsonObject["msg"].ToString());
            }
        }
        catch
        {
            tip.SetActive(true);
            tip.SetText("服务器出错");
        }

    }



    /// <summary>
    /// Two-stage hash. The expire time and gindex are joined as decimal text with no separator and
    /// hashed, for example expire_time 1200 and gindex 7 become "12007". That key is appended to
    /// uid and id, and the whole string is hashed again in UTF-8. GetLimitInfo compares the result
    /// with the server's md5 field.
    /// </summary>
    public string GetMd5(int id, int expire_time)
    {
        string key = EncryptFile.MDFiveEncryptNormal("" + expire_time + OVal.gindex, System.Text.Encoding.UTF8);
        string value = "" + OVal.uid + id + key;
        string md5 = EncryptFile.MDFiveEncryptNormal(value, System.Text.Encoding.UTF8);
        return md5;


    }
}
