/*
 * Runs the in-game flower shop screen. It works both online and in a standalone offline mode. Init
 * picks the mode: online, it queries the shop server for owned goods and then the flower balance;
 * offline, it loads counts from local storage and the local item store. DrawUI builds the screen,
 * and ButtonClick opens a confirm panel. ConfirmClick then buys either through a server order
 * (SetOrder) or locally (LocalBuyItem then LocalBuyItemCallBack). Purchase counts live in static
 * dictionaries shared by every instance: useItemList holds totals, currentItemList holds values
 * that SaveData, LoadData and the cloud string methods carry. Closing saves itemList, then runs
 * the stored callback or switches scene.
 */
using System;
using System.Text;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System.IO;
using HighlightingSystem;
using XUPorterJSON;
using Util;

/// <summary>
/// Every UI object it creates is tracked in btns, txts, rImgs or items so that dispose can destroy
/// them together.
/// </summary>
public class SMall : SBase
{
	/// <summary>
	/// The second argument is checked by each response handler: a value of 1 is shown as a network
	/// error, and any other value means the first argument is parsed as JSON.
	/// </summary>
	public delegate void MallCallBack(string info,int errorcode);
	private URawImage mallbg;
	/// <summary>
	/// Set by DrawUI and later reused by ButtonClick for the price icon on the confirm panel, so
	/// DrawUI must run first.
	/// </summary>
	public static string FlowerPath;
	private Text remainFlower;
	private Text confirmTitle;
	private Text itemDesc;
	private Text confiremainFlower;
	public UButton paySuccess;
	public URawImage payfaile;
	private UTip tip;
	private GameObject confirmPanel;

	/// <summary>
	/// Lowercased here so that every path built from it matches the lowercase form used by
	/// HalfPath.
	/// </summary>
	private string UIPath = "Game/Graphics/UI/".ToLower();
	private string HalfPath = "game/graphics/half/";

	/// <summary>
	/// 管理button列表
	/// </summary>
	private List<UButton> btns = new List<UButton>();
	/// <summary>
	/// 管理text列表
	/// </summary>
	private List<Text> txts = new List<Text>();
	/// <summary>
	/// 管理rawimg列表
	/// </summary>
	private List<URawImage> rImgs = new List<URawImage>();
	/// <summary>
	/// 管理商品列表
	/// </summary>
	private List<MallItemUI> items = new List<MallItemUI>();

	/// <summary>
	/// Taken from OVal.mall in DrawUI; every later method that reads shop items or layout values
	/// uses it without a null check.
	/// </summary>
	private DMall data;
	/// <summary>
	/// Written by ButtonClick and read by ConfirmClick, which buys whatever item was opened last.
	/// </summary>
	private int _goods_id;
    //商城支持纯单机形态下的购买
    #region
    //这样做是为了可以记录大礼包是否已经购买过
    static public Dictionary<int, int> useItemList = new Dictionary<int, int>();
    //修改用这个list，每次购买的实时信息都保存到这里
    static public Dictionary<int, int> currentItemList = new Dictionary<int, int>();
    /// <summary>
    /// Name-to-int pairs persisted by LoadLocalData and SaveLocalData; nothing in this class adds
    /// entries to it.
    /// </summary>
    static public Dictionary<string, int> itemList = new Dictionary<string, int>();
    #endregion

    #region URL
    /// <summary>
    /// Initial values only; SetPath overwrites all three before the online Init makes its first
    /// request.
    /// </summary>
    public static string GetFlowerUrl = "https://www.shop.example/PropShop/engine/v1/user/getMyAccountMoney";
	public static string InitUrl = "https://www.shop.example/PropShop/engine/v1/user/getUserHaveAllPropNum";
    public static string CreatOrderUrl = "https://www.shop.example//PropShop/engine/v1/PropOrder/createBuyOrder";
    #endregion

    #region Path
    /// <summary>
    /// Chooses the server host for the three shop endpoints from OVal.environment: Release and
    /// Debug each have their own host, and any other value falls to the default branch.
    /// </summary>
    private void SetPath()
    {
        switch (OVal.environment)
        {
            case GameEnvironment.Release:
                InitUrl = "https://www.shop.example/PropShop/engine/v1/user/getUserHaveAllPropNum";
                CreatOrderUrl = "https://www.shop.example/PropShop/engine/v1/PropOrder/createBuyOrder";
                GetFlowerUrl = "https://www.shop.example/PropShop/engine/v1/user/getMyAccountMoney";
                break;
            case GameEnvironment.Debug:
                InitUrl = "https://debug-www.shop.example/PropShop/engine/v1/user/getUserHaveAllPropNum";
                CreatOrderUrl = "https://debug-www.shop.example/PropShop/engine/v1/PropOrder/createBuyOrder";
                GetFlowerUrl = "https://debug-www.shop.example/PropShop/engine/v1/user/getMyAccountMoney";
                break;
            default:
                InitUrl = "https://test-www.shop.example/PropShop/engine/v1/user/getUserHaveAllPropNum";
                CreatOrderUrl = "https://test-www.shop.example/PropShop/engine/v1/PropOrder/createBuyOrder";
                GetFlowerUrl = "https://test-www.shop.example/PropShop/engine/v1/user/getMyAccountMoney";
                break;
        }
    }

    #endregion

    #region MAuth

    /// <summary>
    /// Builds the request signature by hashing the whole input and returning a random slice of that
    /// hash; input shorter than max returns an empty string. Example with defaults and a 20-char
    /// token: num falls in 4..8, say 6, so range is 14 and start is 0..13; the result is 6 hash
    /// characters starting there. The output changes per call.
    /// </summary>
    public static string makeAuth(string pendStr, int min = 4, int max = 9)
    {
        int len = pendStr.Length;  //字符串长度  
        if (len < max)
        {
            return string.Empty;
        }
        // UnityEngine.Random.Range with int arguments excludes the upper bound, so num never
        // equals max.
        int num = UnityEngine.Random.Range(min, max);  //随机返回截取字符串的长度  
        int range = len - num;  //可以随机截取的范围;  
        int start = UnityEngine.Random.Range(0, range);  //随机返回截取字符串的从第几位开始截取  
        string md5Str = EncryptFile.MDFiveEncryptNormal(pendStr, Encoding.UTF8);  //md5加密字符串  
        string retStr = md5Str.Substring(start, num);  //从已经加密的字符串中，随机截取一段出来作为新的字符串  
        return retStr;
    }

    #endregion
    /// <summary>
    /// 默认构造函数
    /// </summary>
    public SMall()
    { }
    /// <summary>
    /// 带回调的构造函数
    /// </summary>
    /// <param name="callBack">需要执行的代码</param>
    public SMall(Action callBack)
    {
        // Stored callback decides how CloseMallUI leaves: when set it is invoked instead of
        // switching scene.
        CallBack = callBack;
    }
    #region life
    /// <summary>
    /// 初始化数据
    /// </summary>
    public override void Init()
    {
        //获取鲜花和商品数据
        if (OVal.isNormalGame)
        {
            // Endpoints must be set before the request is built. SetInit, the response handler,
            // later asks for the flower balance and refreshes the item rows.
            SetPath();
            CreatInit(InitUrl, SetInit);
            DrawUI();
        }
        else
        {
            // Offline order matters. Stored counts are loaded and useItemList is refreshed from
            // the local store before DrawUI creates rows. The rows are then refreshed from those
            // counts.
            LoadLocalData();
            UpdateLocalMall();
            DrawUI();
            InitRepeatInfo();
            InitFreePrice();
        }
    }

    /// <summary>
    /// Reads a count followed by that many string/int pairs from the file at OVal.newVarExPath; a
    /// missing file leaves itemList unchanged.
    /// </summary>
    private void LoadLocalData()
    {
        if(File.Exists(OVal.newVarExPath))
        {
            OReadData read = new OReadData(OVal.newVarExPath);
            int count = read.ReadInt();
            if(count > 0)
            {
                int loop;
                // The dictionary is cleared only when the stored count is positive, so a zero
                // count keeps any entries already in memory.
                itemList.Clear();
                for(loop = 0; loop <count;loop++)
                {
                    // Add throws on a repeated name, so the file must hold distinct keys.
                    itemList.Add(read.ReadString(), read.ReadInt());
                }
            }
        }
    }

    /// <summary>
    /// Writes itemList to the same file that LoadLocalData reads, as a count and then name/int
    /// pairs. An empty itemList writes nothing and leaves any existing file in place.
    /// </summary>
    static public void SaveLocalData(List<byte> list)
    {
        if(itemList.Count>0)
        {
            OWriteData.writeInt(list, itemList.Count);
            foreach(string name in itemList.Keys)
            {
                OWriteData.writeString(list, name);
                OWriteData.writeInt(list, itemList[name]);
            }
            OWriteData.writeFile(OWriteData.listToByte(list), OVal.newVarExPath);
            // Clears the caller's buffer after writing so it can be reused.
            list.Clear();
        }
    }

    /// <summary>
    /// 更新状态
    /// </summary>
    public override void update() 
    {

    }
    /// <summary>
    /// 销毁
    /// </summary>
    public override void dispose()
    {
        // Drops references and destroys every tracked button, text, image and item row. The tip is
        // disposed too, so dispose must not run before DrawUI has created it.
        mallbg = null;
        remainFlower = null;

        confirmTitle = null;
        itemDesc = null;
        paySuccess = null;
        payfaile = null;
        confirmPanel = null;
        foreach (UButton btn in btns)
        {
            btn.DestroyBtn();
        }
        btns.Clear();
        btns = null;
        foreach (Text txt in txts)
        {
            UnityEngine.Object.DestroyObject(txt.gameObject);
        }
        txts.Clear();
        txts = null;
        foreach (URawImage rImg in rImgs)
        {
            rImg.DestroyRImg();
        }
        // tip exists only after DrawUI has passed its OVal.mall null check.
        tip.Dispose();
        tip = null;
        for (int loop = 0; loop<items.Count ; loop++)
        {
            items[loop].Dispose();
        }
        //用以保证ui界面的层次正常
        UCanvas.UIInit();
        // Releases the callback so it cannot be invoked again after the screen is gone.
        if (CallBack != null)
        {
            CallBack = null;
        }
    }
    #endregion

    /// <summary>
    /// 画UI
    /// </summary>
    public void DrawUI()
    {
        // With no shop data nothing is drawn; the fields then stay null, and later handlers that
        // use them are not guarded.
        data = OVal.mall;
        if (data == null)
        {
            return;
        }
        //商城整体背景
        mallbg = new URawImage(UCanvas.MallRoot);
        mallbg.SetRImgPic(OBitmap.LoadBitmap(UIPath + data.MallBg.Name));
        mallbg.SetRImgLocation(0, 0);
        if (!rImgs.Contains(mallbg))
        {
            rImgs.Add(mallbg);
        }

        URawImage RightPic = new URawImage(UCanvas.MallRoot);
        RightPic.SetRImgPic(OBitmap.LoadBitmap(HalfPath + data.RightPic.Name));
        // Places the side picture flush with the bottom-right corner of the background: x =
        // background width − picture width, y = background height − picture height.
        RightPic.SetRImgLocation((int)(mallbg.Width - RightPic.Width), (int)(mallbg.Height - RightPic.Height));
        if (!rImgs.Contains(RightPic))
        {
            rImgs.Add(RightPic);
        }
        //剩余鲜花标签
        GameObject txtObj = UnityEngine.Object.Instantiate(Resources.Load("Prefab/UGUIText")) as GameObject;
        Text remainText = txtObj.GetComponent<Text>();
        RectTransform remainText_rt = remainText.GetComponent<RectTransform>();
        remainText_rt.anchorMax = new Vector2(0, 1);
        remainText_rt.anchorMin = new Vector2(0, 1);
        remainText_rt.pivot = new Vector2(0, 1);
        if (!txts.Contains(remainText))
        {
            txts.Add(remainText);
        }
        remainText.transform.SetParent(UCanvas.MallRoot.transform);
        remainText.transform.localScale = new Vector3(1, 1, 1);
        remainText.text = "剩余鲜花:";
        remainText.transform.localPosition = new Vector3(data.RemainFlowerPosX, -data.RemainFlowerPosY, 0);
        remainText.fontSize = data.RemainFlowerFontSize;
        remainText.color = OVal.data.system.FontUiColor.GetUnityColor();

        //剩余鲜花数量（数量需用代码控制）
        URawImage flower = new URawImage(UCanvas.MallRoot);
        if (!rImgs.Contains(flower))
        {
            rImgs.Add(flower);
        }
        // The flower icon path is kept static so the confirm panel can show the same picture.
        FlowerPath = UIPath + data.FlowerPic.Name;
        flower.SetRImgPic(OBitmap.LoadBitmap(FlowerPath));
        flower.SetRImgLocation(data.FlowerPic.posX, data.FlowerPic.posY);
        //充值按钮
        DButton rechargebutton = OVal.data.system.Buttons[data.RechargeButton.index];
        UButton reBtn = new UButton(UCanvas.MallRoot);
        reBtn.SetBtnLocation(data.RechargeButton.PosX, data.RechargeButton.PosY);
        reBtn.SetBtnBG(rechargebutton.LoadAllImage());
        reBtn.btn.onClick.AddListener(() =>
        {
            SendFlower();
        });
        if (!btns.Contains(reBtn))
        {
            btns.Add(reBtn);
        }
        //我的大礼包按钮
        DButton prizeButt = OVal.data.system.Buttons[data.PrizeButt.index];
        UButton priBtn = new UButton(UCanvas.MallRoot);
        priBtn.SetBtnLocation(data.PrizeButt.PosX, data.PrizeButt.PosY);
        priBtn.SetBtnBG(prizeButt.LoadAllImage());
        // Offline, the gift-pack button toggles the Award panel; online, it goes through
        // SendFlower like the recharge button.
        if(!OVal.isNormalGame)
        {
            priBtn.btn.onClick.AddListener(() =>
            {
                AwardClick();
            });
        }
        else
        {
            priBtn.btn.onClick.AddListener(() =>
            {
                SendFlower();
            });
        }
        if (!btns.Contains(priBtn))
        {
            btns.Add(priBtn);
        }
        //商城关闭按钮
        DButton closebtn = OVal.data.system.Buttons[data.CloseButton.index];
        UButton clStoreBtn = new UButton(UCanvas.MallRoot);
        clStoreBtn.SetBtnLocation(data.CloseButton.PosX, data.CloseButton.PosY);
        clStoreBtn.SetBtnBG(closebtn.LoadAllImage());
        clStoreBtn.btn.onClick.AddListener(CloseMallUI);
        if (!btns.Contains(clStoreBtn))
        {
            btns.Add(clStoreBtn);
        }

        //可购买的商品栏
        for (int loop = 0; loop < data.ItemNum; loop++)
        {
            // Builds one row per configured item; ShopItemList must hold at least ItemNum entries.
            CreateButton(data.ShopItemList[loop], loop);
        }

        // The shared message box, centred on the background; all response handlers write their
        // error text into it.
        tip = new UTip(UCanvas.MallRoot, string.Empty);
        tip.SetActive(false);
        tip.SetBtnLocation((int)mallbg.rImg_rt.sizeDelta.x / 2, (int)mallbg.rImg_rt.sizeDelta.y / 2);
        //单机形态显示鲜花数
        if(!OVal.isNormalGame)
        {
            // Online, the balance label is created later by SetFlower when the server answers.
            SetLocalFlower(OVal.curentOwnFlowerNum);
        }
    }

    /// <summary>
    /// Creates the balance label on first call and then only updates its text. The text is always
    /// the number followed by a single suffix character, and SetOrder and LocalBuyItemCallBack
    /// depend on that format when they parse it back.
    /// </summary>
    public void SetLocalFlower(int flowerNum)
    {
        if(remainFlower == null)
        {
            GameObject txtObj = UnityEngine.Object.Instantiate(Resources.Load("Prefab/UGUIText")) as GameObject;
            remainFlower = txtObj.GetComponent<Text>();
            RectTransform remainFlower_rt = remainFlower.GetComponent<RectTransform>();
            remainFlower_rt.anchorMax = new Vector2(0, 1);
            remainFlower_rt.anchorMin = new Vector2(0, 1);
            remainFlower_rt.pivot = new Vector2(0, 1);
            remainFlower.transform.SetParent(UCanvas.MallRoot.transform);
            remainFlower.transform.localScale = new Vector3(1, 1, 1);
            remainFlower.alignment = TextAnchor.UpperLeft;
            remainFlower.transform.localPosition = new Vector3(data.RemainFlowerNumPosX, -data.RemainFlowerNumPosY, 0);
            // Example: 25 becomes "25朵"; removing the last character gives back 25.
            remainFlower.text = flowerNum + "朵";
            remainFlower.fontSize = data.RemainFlowerFontSize;
            remainFlower.color = OVal.data.system.FontUiColor.GetUnityColor();
            if(!txts.Contains(remainFlower))
            {
                txts.Add(remainFlower);
            }
        }
        else
        {
            remainFlower.text = flowerNum + "朵";
        }
    }

    /// <summary>
    /// 关闭商城界面按键回调
    /// </summary>
    void CloseMallUI()
    {
        //执行回调
        List<byte> list = new List<byte>();
        // itemList is saved on every close, whatever path is taken below.
        SMall.SaveLocalData(list);
        // With a callback the caller owns what happens next, so no scene is chosen here.
        if (CallBack != null)
        {
            CallBack();
            dispose();
            return;
        }

        // Without a callback the next scene is chosen in this order: lock story first, then the
        // screen recorded in CUIFromIndex (−1 means none), then the main game.
        if (OVal.IsLockStory)
        {
            OVal.scene = new SLockStory();
        }
        else if (OVal.CUIFromIndex != -1)
        {
            OVal.scene = new SCUI(OVal.CUIFromIndex);
        }
        else
        {
            OVal.scene = new SGame();
        }
        dispose();
    }

    /// <summary>
    /// 更新本地商城商品数据
    /// </summary>
    /// <param name="id"></param>
    public static void UpdateLocalMall(int id = -2)
    {
        // The default id of −2 means no item: useItemList is refreshed for every shop item from
        // the local store, while currentItemList is changed only for the item whose id matches.
        int tempId;
        int tempValue;
        foreach (DMall.ShopItem item in OVal.mall.ShopItemList)
        {
            tempId = item.itemId;
            tempValue = DlocalManager.GetMallItem(tempId);
            if (!useItemList.ContainsKey(tempId))
            {
                useItemList.Add(tempId, tempValue);
            }
            else
            {
                useItemList[tempId] = tempValue;
            }
            if (id != -2 && item.itemId == id)
            {
                if (!currentItemList.ContainsKey(tempId))
                {
                    currentItemList.Add(tempId, tempValue);
                }
                else
                {
                    currentItemList[tempId] = tempValue;
                }
            }
        }
    }

    /// <summary>
    /// Buys the first shop item whose id matches and whose price the current flower count covers.
    /// Both flower counters are reduced and the balance is saved. Non-repeatable items are pinned
    /// to 1 in both dictionaries. Example: 30 flowers, price 10 leaves 20. Returns false when no
    /// item matches or flowers are short.
    /// </summary>
    public static bool LocalBuyItem(int itemid)
    {
        foreach (DMall.ShopItem item in OVal.mall.ShopItemList)
        {
            if (item.itemId == itemid && OVal.curentOwnFlowerNum >= item.itemPrice)
            {
                OVal.curentOwnFlowerNum -= item.itemPrice;
                // startOwnFlowerNum is reduced by the same price, which keeps the gap between the
                // two counters unchanged.
                OVal.startOwnFlowerNum -= item.itemPrice;
                OVal.system.flower.SaveData(OVal.curentOwnFlowerNum);
                if (!useItemList.ContainsKey(item.itemId))
                {
                    useItemList.Add(item.itemId, 1);
                }
                else
                {
                    useItemList[item.itemId]++;
                }
                // Applied after the increment, so a non-repeatable item always ends at exactly 1
                // whatever count was stored before.
                if (!item.BuyRepeat)
                {
                    useItemList[item.itemId] = 1;
                }
                DlocalManager.SetMallItem(item.itemId, useItemList[item.itemId]);
                if (!currentItemList.ContainsKey(item.itemId))
                {
                    currentItemList.Add(item.itemId, 1);
                }
                else
                {
                    currentItemList[item.itemId]++;
                }
                if (!item.BuyRepeat)
                {
                    currentItemList[item.itemId] = 1;
                }
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// 发送鲜花按键回调
    /// </summary>
    void SendFlower()
    {
        // Online, this only sets IsEnd on the current logic when the active scene is an SCUI.
        // Offline, it toggles the recharge panel.
        if(OVal.isNormalGame)
        {
            if((OVal.scene is SCUI))
            {
                OVal.logic.IsEnd = true;
            }
            
        }else
        {
            // The true argument lets GetComponentInChildren find the panel even while it is
            // inactive, so each click flips its visibility.
            Recharge handle = GameObject.Find("Canvas").GetComponentInChildren<Recharge>(true);
            if (handle != null)
            {
                handle.gameObject.SetActive(!handle.gameObject.activeInHierarchy);
            }
        }
        
    }

    /// <summary>
    /// 我的大礼包按键回调
    /// </summary>
    void AwardClick()
    {
        if(!OVal.isNormalGame)
        {
            // Same toggle pattern as the recharge panel, used for the gift-pack panel.
            Award handle = GameObject.Find("Canvas").GetComponentInChildren<Award>(true);
            if (handle != null)
            {
                handle.gameObject.SetActive(!handle.gameObject.activeInHierarchy);
            }
        }
        
    }

    /// <summary>
    /// 创建按键
    /// </summary>
    void CreateButton(DMall.ShopItem _data, int id)
    {
        // Each row is given the shop item and its index in ShopItemList.
        MallItemUI item = new MallItemUI(_data, id);
        if (!items.Contains(item))
        {
            items.Add(item);
        }
    }
    #region net

    /// <summary>
    /// Builds the balance request. It sends the game index, token, pmode=0, a fresh makeAuth
    /// signature and the version as query parameters, then hands the URL and the handler to OMain.
    /// </summary>
    public void CreatFlowerUrl(string url, MallCallBack a)
    {
        string sign;
        url = url + "?gindex=" + OVal.gindex.ToString() + "&token=" + OVal.token + "&pmode=0";
        // The signature is computed from the token alone, so a token shorter than nine characters
        // sends an empty sign.
        sign = makeAuth(OVal.token); url = url + "&sign=" + sign;
        url = url + "&ios_cur_ver=" + OVal.version;
        OMain.GetInstance().ShopGetFlowers(url, a);
    }

    /// <summary>
    /// Handles the balance response. Status "1" shows the coin count converted to flowers, any
    /// other status shows the server's msg, and a parse failure shows a server-error message.
    /// </summary>
    void SetFlower(string info, int errorCode)
    {
        if (errorCode == 1)
        {
            tip.SetActive(true);
            tip.SetText("网络连接错误");
            return;
        }
        try
        {
            Hashtable json = info.hashtableFromJson();
            string status = json["status"].ToString();
            if (status == "1")
            {
                if(remainFlower == null)
                {
                    GameObject txtObj = UnityEngine.Object.Instantiate(Resources.Load("Prefab/UGUIText")) as GameObject;
                    remainFlower = txtObj.GetComponent<Text>();
                    RectTransform remainFlower_rt = remainFlower.GetComponent<RectTransform>();
                    remainFlower_rt.anchorMax = new Vector2(0, 1);
                    remainFlower_rt.anchorMin = new Vector2(0, 1);
                    remainFlower_rt.pivot = new Vector2(0, 1);
                    remainFlower.transform.SetParent(UCanvas.MallRoot.transform);
                    remainFlower.transform.localScale = new Vector3(1, 1, 1);
                    remainFlower.alignment = TextAnchor.UpperLeft;
                    remainFlower.transform.localPosition = new Vector3(data.RemainFlowerNumPosX , -data.RemainFlowerNumPosY, 0);
                    // The server count is divided by 100 with integer division; for example 1250
                    // becomes 12, and the remainder is dropped.
                    int count = int.Parse(((Hashtable)json["data"])["coin_count"].ToString()) / 100;
                    remainFlower.text = count + "朵";
                    remainFlower.fontSize = data.RemainFlowerFontSize;
                    remainFlower.color = OVal.data.system.FontUiColor.GetUnityColor();
                    if (!txts.Contains(remainFlower))
                    {
                        txts.Add(remainFlower);
                    }
                }else
                {
                    int count = int.Parse(((Hashtable)json["data"])["coin_count"].ToString()) / 100;
                    remainFlower.text = count + "朵";
                }

                
            }
            else
            {
                // This branch and the catch check tip for null, unlike the errorCode branch above.
                if (tip != null)
                {
                    tip.SetActive(true);
                    tip.SetText(json["msg"].ToString());
                }
            }

        }
        catch
        {
            if (tip != null)
            {
                tip.SetActive(true);
                tip.SetText("服务器出错");
            }
        }

    }

    /// <summary>
    /// Static twin of CreatFlowerUrl with the same parameters and signature, used for the
    /// owned-goods query during Init.
    /// </summary>
    public static void CreatInit(string url, MallCallBack a)
    {
        string sign;
        url = url + "?gindex=" + OVal.gindex.ToString() + "&token=" + OVal.token + "&pmode=0";

        sign = makeAuth(OVal.token); url = url + "&sign=" + sign;
        url = url + "&ios_cur_ver=" + OVal.version;
        OMain.GetInstance().ShopGetFlowers(url, a);
    }

    /// <summary>
    /// Handles the owned-goods response. On success useItemList is rebuilt from the data array of
    /// goods_id/using_num records. The balance is then requested and the item rows are refreshed
    /// from the new counts.
    /// </summary>
    void SetInit(string info, int errorCode)
    {
        if (errorCode == 1)
        {
            tip.SetActive(true);
            tip.SetText("网络连接错误");
            return;
        }
        try
        {
            OVal.print(info);
            Hashtable json = info.hashtableFromJson();
            string status = json["status"].ToString();
            if (status.Equals("1"))
            {
                ArrayList infoList = (ArrayList)json["data"];
                // Cleared before the loop, so goods missing from the response lose any previous
                // count.
                useItemList.Clear();
                for (int loop = 0; loop < infoList.Count; loop++)
                {
                    Hashtable o = (Hashtable)infoList[loop];
                    // If a goods_id repeats, only its first using_num is kept.
                    if (!useItemList.ContainsKey(int.Parse(o["goods_id"].ToString())))
                    {
                        useItemList.Add(int.Parse(o["goods_id"].ToString()), int.Parse(o["using_num"].ToString()));
                    }
                    
                }

                // This request is issued only after the owned-goods reply succeeds, which makes
                // the two calls run in sequence.
                CreatFlowerUrl(GetFlowerUrl, SetFlower);

                InitRepeatInfo();
                InitFreePrice();
            }
            else
            {
                if (tip != null)
                {
                    tip.SetActive(true);
                    tip.SetText(json["msg"].ToString());
                }
                
            }

        }
        catch
        {
            tip.SetActive(true);
            tip.SetText("服务器出错");
        }

    }

    /// <summary>
    /// Builds the order request for one unit (buy_num=1) of the given goods id, with fixed plat_id,
    /// device and engine values and the same token and signature scheme as the other requests.
    /// </summary>
    void CreatOrder(string url, MallCallBack a, int itemid)
    {
        string sign;
        url = url + "?gindex=" + OVal.gindex.ToString() + "&goods_id=" + itemid.ToString() + "&buy_num=1&plat_id=0&device=3&engine=4&token=" + OVal.token + "&pmode=0";
        sign = makeAuth(OVal.token); url = url + "&sign=" + sign;
        url = url + "&ios_cur_ver=" + OVal.version;
        OMain.GetInstance().ShopGetFlowers(url, a);
    }

    /// <summary>
    /// Handles the order response. On success it records the bought quantity and lowers the
    /// displayed balance by the item price. It updates counts for each bundled id in itemattri,
    /// refreshes the rows and hides the confirm panel. A status other than "1" shows the server
    /// msg.
    /// </summary>
    void SetOrder(string info, int errorCode)
    {
        if (errorCode == 1)
        {
            tip.SetActive(true);
            tip.SetText("网络连接错误");
            return;
        }
        try
        {
            Hashtable json = info.hashtableFromJson();
            string status = json["status"].ToString();

            if (status.Equals("1"))
            {
                // The server's buy_num replaces the stored count for the goods id instead of being
                // added to it.
                Hashtable infolist = (Hashtable)json["data"];
                int goods_id = int.Parse(infolist["goods_id"].ToString());
                int num = int.Parse(infolist["buy_num"].ToString());
                if (!useItemList.ContainsKey(goods_id))
                {
                    useItemList.Add(goods_id, num);
                }
                else
                {
                    useItemList[goods_id] = num;
                }
                if (!currentItemList.ContainsKey(goods_id))
                {
                    currentItemList.Add(goods_id, num);
                }
                else
                {
                    currentItemList[goods_id] = num;
                }
                // Reads the balance back from the label by dropping its suffix character, e.g.
                // "12朵" gives 12, so the label must already exist.
                int curremainFlower = int.Parse(remainFlower.text.Substring(0, remainFlower.text.Length - 1));
                int tempint = int.Parse(((Hashtable)json["data"])["goods_id"].ToString());
                for (int loop = 0; loop < data.ShopItemList.Count; loop++)
                {
                    if (data.ShopItemList[loop].itemId == tempint)
                    {
                        curremainFlower = curremainFlower - data.ShopItemList[loop].itemPrice;
                        remainFlower.text = curremainFlower + "朵";
                        if (!string.IsNullOrEmpty(data.ShopItemList[loop].itemattri))
                        {
                            // itemattri is a comma-separated list of item ids granted with this
                            // item; any entry that is not an integer throws and lands in the
                            // catch.
                            string[] temps = data.ShopItemList[loop].itemattri.Split(',');
                            for (int tempnum = 0; tempnum < temps.Length; tempnum++)
                            {
                                int tempNum = int.Parse(temps[tempnum]);
                                if (!useItemList.ContainsKey(tempNum))
                                {
                                    useItemList.Add(tempNum, 1);
                                }
                                else
                                {
                                    useItemList[tempNum]++;
                                }
                                if (!currentItemList.ContainsKey(tempNum))
                                {
                                    currentItemList.Add(tempNum, num);
                                }
                                else
                                {
                                    currentItemList[tempNum]++;
                                }
                                for (int tempItemLoop = 0; tempItemLoop < items.Count; tempItemLoop++)
                                {
                                    if (items[tempItemLoop].data.itemId == tempNum)
                                    {
                                        items[tempItemLoop].AddAttri(false);
                                    }
                                }
                            }
                        }
                    }
                }
                // Every row reapplies its repeat state, and only the bought row gets AddAttri.
                for (int itemLoop = 0; itemLoop < items.Count; itemLoop++)
                {
                    items[itemLoop].NorepeatSet();
                    if (items[itemLoop].data.itemId == tempint)
                    {
                        items[itemLoop].AddAttri(false);
                    }
                }

                // Reached only on success; on failure the panel stays open so the message can be
                // read over it.
                confirmPanel.gameObject.SetActive(false);
                return;
            }

            if (tip != null)
            {
                tip.SetActive(true);
                tip.SetText(json["msg"].ToString());
            }
        }
        catch
        {
            tip.SetActive(true);
            tip.SetText("服务器出错");
        }

    }
    #endregion

    #region method

    /// <summary>
    /// goods_id is the id to buy and itemid is the index into ShopItemList used for the texts. The
    /// panel and its children are built once. Later calls re-show it and replace only the title,
    /// description and price.
    /// </summary>
    public void ButtonClick(int goods_id,int itemid)
    {
        _goods_id = goods_id;
        //购买界面按键回调
        //创建背景
        if (confirmPanel == null)
        {
            // The panel background is sized to the whole game area, so it covers the shop behind
            // it.
            URawImage confirmPanelbg = new URawImage(UCanvas.MallRoot);
            this.confirmPanel = confirmPanelbg.gameObject;
            confirmPanelbg.SetRImgPic(OBitmap.LoadBitmap(UIPath + data.BuyTipPic.Name));
            confirmPanelbg.SetRImgLocation(0, 0);
            confirmPanelbg.SetSize(OVal.iosToUnityGameWidth, OVal.iosToUnityGameHeight);
            if (!rImgs.Contains(confirmPanelbg))
            {
                rImgs.Add(confirmPanelbg);
            }
            //创建确认按键
            DButton ConfirmButt = OVal.data.system.Buttons[data.BuyConfirmButton.index];
            UButton confirmBtn = new UButton(confirmPanelbg.gameObject) { };
            confirmBtn.btn.onClick.AddListener (() =>
            {
                ConfirmClick();
            });
            confirmBtn.SetBtnLocation(data.BuyConfirmButton.PosX, data.BuyConfirmButton.PosY);
            confirmBtn.SetBtnBG(ConfirmButt.LoadAllImage());
            //创建取消按钮
            DButton CancelButton = OVal.data.system.Buttons[data.BuyCancelButton.index];
            UButton cancelBtn = new UButton(confirmPanelbg.gameObject);
            cancelBtn.SetBtnLocation(data.BuyCancelButton.PosX, data.BuyCancelButton.PosY);
            cancelBtn.SetBtnBG(CancelButton.LoadAllImage());
            cancelBtn.btn.onClick.AddListener(() =>
            {
                CancelClick();
            });
            //标题
            GameObject txtObj = UnityEngine.Object.Instantiate(Resources.Load("Prefab/UGUIText")) as GameObject;
            confirmTitle = txtObj.GetComponent<Text>();
            confirmTitle.transform.SetParent(confirmPanel.transform);
            RectTransform confirmTitle_rt = confirmTitle.GetComponent<RectTransform>();
            confirmTitle_rt.anchorMax = new Vector2(0, 1);
            confirmTitle_rt.anchorMin = new Vector2(0, 1);
            confirmTitle_rt.pivot = new Vector2(0, 1);
            confirmTitle.transform.localScale = new Vector3(1, 1, 1);
            confirmTitle.alignment = TextAnchor.UpperCenter;
            confirmTitle.text = data.ShopItemList[itemid].Name;
            confirmTitle.color = OVal.data.system.FontUiColor.GetUnityColor();
            confirmTitle.transform.localPosition = new Vector3(confirmPanelbg.Width / 2 - confirmTitle_rt.sizeDelta.x / 2, -confirmPanelbg.Height / 2 + 60 + (60 - 12.8f), 0);
            if(!txts.Contains(confirmTitle))
            {
                txts.Add(confirmTitle);
            }

            //描述
            txtObj = UnityEngine.Object.Instantiate(Resources.Load("Prefab/UGUIText")) as GameObject;
            itemDesc = txtObj.GetComponent<Text>();
            itemDesc.transform.SetParent(confirmPanel.transform);
            // The rect variable now points at the description's RectTransform, so every later use
            // of its sizeDelta refers to the description box and not the title.
            confirmTitle_rt = itemDesc.GetComponent<RectTransform>();
            confirmTitle_rt.anchorMax = new Vector2(0, 1);
            confirmTitle_rt.anchorMin = new Vector2(0, 1);
            confirmTitle_rt.pivot = new Vector2(0, 1);
            itemDesc.transform.localScale = new Vector3(1, 1, 1);
            itemDesc.alignment = TextAnchor.UpperLeft;
            itemDesc.text = data.ShopItemList[itemid].itemDesc;
            itemDesc.horizontalOverflow = HorizontalWrapMode.Wrap;
            // The description is 356 wide and wraps. Example: on a panel 1136 wide its left edge
            // is 568 − 178 = 390, and the flower icon below uses the same x.
            confirmTitle_rt.sizeDelta = new Vector2(356, 20);
            itemDesc.transform.localPosition = new Vector3(confirmPanelbg.Width / 2 - confirmTitle_rt.sizeDelta.x / 2, -confirmPanelbg.Height / 2 + 60, 0);
            itemDesc.color = OVal.data.system.FontUiColor.GetUnityColor();
            if (!txts.Contains(itemDesc))
            {
                txts.Add(itemDesc);
            }

            // In portrait, where width is less than height, the title and description move to
            // fixed positions and the description narrows to 300.
            if(OVal.iosToUnityGameWidth < OVal.iosToUnityGameHeight)
            {
                confirmTitle.transform.localPosition = new Vector3(225, -321, 0);
                itemDesc.transform.localPosition = new Vector3(120, -370, 0);
                confirmTitle_rt.sizeDelta = new Vector2(300, 20);
            }

            //鲜花数量
            URawImage curRImg = new URawImage(confirmPanelbg.gameObject);
            curRImg.SetRImgPic(OBitmap.LoadBitmap(FlowerPath));
            curRImg.SetRImgLocation((int)(confirmPanelbg.Width / 2 - confirmTitle_rt.sizeDelta.x / 2),
                            (int)(confirmPanelbg.Height / 2 + 40));
            if (!rImgs.Contains(curRImg))
            {
                rImgs.Add(curRImg);
            }
            //数值
            txtObj = UnityEngine.Object.Instantiate(Resources.Load("Prefab/UGUIText")) as GameObject;
            confiremainFlower = txtObj.GetComponent<Text>();
            RectTransform confiremainFlower_rt = confiremainFlower.GetComponent<RectTransform>();
            confiremainFlower_rt.anchorMax = new Vector2(0, 1);
            confiremainFlower_rt.anchorMin = new Vector2(0, 1);
            confiremainFlower_rt.pivot = new Vector2(0, 1);
            confiremainFlower.transform.SetParent(confirmPanel.transform);
            confiremainFlower.transform.localScale = new Vector3(1, 1, 1);
            confiremainFlower.alignment = TextAnchor.UpperLeft;
            // The price text sits 2 units to the right of the flower icon, at the same left edge
            // as the description.
            confiremainFlower.transform.localPosition = new Vector3(confirmPanelbg.Width / 2 - confirmTitle_rt.sizeDelta.x / 2 + curRImg.rImg_rt.sizeDelta.x + 2, -confirmPanelbg.Height / 2 - 40, 0);
            confiremainFlower.text = data.ShopItemList[itemid].itemPrice.ToString() + "朵";
            confiremainFlower.color = OVal.data.system.FontUiColor.GetUnityColor();
            if (!txts.Contains(confiremainFlower))
            {
                txts.Add(confiremainFlower);
            }

            //层次位置设置
            cancelBtn.btn.transform.SetAsLastSibling();
            // Moved last so both buttons draw above the texts and icon added after them, and stay
            // clickable.
            confirmBtn.btn.transform.SetAsLastSibling();
        }
        else
        {
            // Reuses the objects built on the first call; the confirm and cancel listeners stay
            // attached.
            confirmPanel.gameObject.SetActive(true);
            confirmTitle.text = data.ShopItemList[itemid].Name;
            itemDesc.text = data.ShopItemList[itemid].itemDesc;
            confiremainFlower.text = data.ShopItemList[itemid].itemPrice.ToString() + "朵";
        }
    }

    void ConfirmClick()
    {
        //confirm方法
        if(OVal.isNormalGame)
        {
            // The online purchase finishes in SetOrder, which runs when the server answers.
            CreatOrder(CreatOrderUrl, SetOrder, _goods_id);
        }
        else
        {
            // The local purchase changes the counters first. Only on success does the popup and
            // row update run, after which the label is reset from the authoritative flower count.
            if(LocalBuyItem(_goods_id))
            {
                LocalBuyItemCallBack(_goods_id);
                SetLocalFlower(OVal.curentOwnFlowerNum);
            }
            else
            {
                // A failed local purchase, usually from too few flowers, opens the recharge panel.
                SendFlower();
            }
        }
    }

    /// <summary>
    /// Hides the purchase-success popup when it is clicked while visible.
    /// </summary>
    void BtnClick()
    {
        if(paySuccess.btn.gameObject.activeInHierarchy)
        {
            paySuccess.btn.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Finishes a local purchase. It shows the success popup, lowers the displayed balance and
    /// grants bundled items, persisting each to the local store. It marks the first shop item (the
    /// big pack) as owned when its contents are complete. It then refreshes the rows and hides the
    /// confirm panel.
    /// </summary>
    void LocalBuyItemCallBack(int itemid)
    {
        // The popup is created once and re-shown afterwards.
        if(paySuccess == null)
        {
            paySuccess = new UButton(UCanvas.MallRoot);
            paySuccess.SetBtnBG(new Texture2D[] { OBitmap.LoadBitmap(UIPath + data.BuySuccessPic.Name), OBitmap.LoadBitmap(UIPath + data.BuySuccessPic.Name) });
            paySuccess.btn.onClick.AddListener(() =>
            {
                BtnClick();
            });
            if (!btns.Contains(paySuccess))
            {
                btns.Add(paySuccess);
            }
        }
        else
        {
            paySuccess.btn.gameObject.SetActive(true);
        }
        //更改剩余鲜花和玩家背包
        int curremainFlower = int.Parse(remainFlower.text.Substring(0, remainFlower.text.Length - 1));
        int tempint = itemid;
        for(int loop = 0; loop < data.ShopItemList.Count; loop++)
        {
            if (data.ShopItemList[loop].itemId == tempint)
            {
                curremainFlower = curremainFlower - data.ShopItemList[loop].itemPrice;
                remainFlower.text = curremainFlower + "朵";
                if (!string.IsNullOrEmpty(data.ShopItemList[loop].itemattri))
                {
                    string[] temps = data.ShopItemList[loop].itemattri.Split(',');
                    for (int tempnum = 0; tempnum < temps.Length; tempnum++)
                    {
                        int tempNum = int.Parse(temps[tempnum]);
                        if (!useItemList.ContainsKey(tempNum))
                        {
                            useItemList.Add(tempNum, 1);
                        }
                        else
                        {
                            useItemList[tempNum]++;
                        }
                        // Bundled ids keep their incremented count only when they are both
                        // repeat-buyable and count-based; otherwise they are pinned to 1.
                        if(!(OVal.mall.IsRepeatBuy(tempNum) && OVal.mall.IsNumItem(tempNum)))
                        {
                            useItemList[tempNum] = 1;
                        }
                        DlocalManager.SetMallItem(tempNum, useItemList[tempNum]);  //保存信息到本地sqlite
                        if (!currentItemList.ContainsKey(tempNum))
                        {
                            currentItemList.Add(tempNum, 1);
                        }
                        else
                        {
                            currentItemList[tempNum]++;
                        }
                        if (!(OVal.mall.IsRepeatBuy(tempNum) && OVal.mall.IsNumItem(tempNum)))
                        {
                            currentItemList[tempNum] = 1;
                        }
                        for (int tempItemLoop = 0; tempItemLoop < items.Count; tempItemLoop++)
                        {
                            if (items[tempItemLoop].data.itemId == tempNum)
                            {
                                items[tempItemLoop].AddAttri(false);
                            }
                        }

                    }
                }
            }
        }
        // The first shop item is treated as the big pack. It is recorded only when it has no count
        // yet or a count below 1, and only when IsBigLiftBuy reports all its contents owned.
        if (!useItemList.ContainsKey(data.ShopItemList[0].itemId))
        {
            if (IsBigLiftBuy())
            {
                if (!useItemList.ContainsKey(data.ShopItemList[0].itemId))
                {
                    useItemList.Add(data.ShopItemList[0].itemId, 1);
                }
                else
                {
                    useItemList[data.ShopItemList[0].itemId] = 1;
                }
                if (!currentItemList.ContainsKey(data.ShopItemList[0].itemId))
                {
                    currentItemList.Add(data.ShopItemList[0].itemId, 1);
                }
                else
                {
                    currentItemList[data.ShopItemList[0].itemId] = 1;
                }
                DlocalManager.SetMallItem(data.ShopItemList[0].itemId, useItemList[data.ShopItemList[0].itemId]);  //保存信息到本地sqlite
            }
        }
        else if (useItemList[data.ShopItemList[0].itemId] < 1)
        {
            // Same marking as above, for a pack already stored with a count below 1.
            if (IsBigLiftBuy())
            {
                if (!useItemList.ContainsKey(data.ShopItemList[0].itemId))
                {
                    useItemList.Add(data.ShopItemList[0].itemId, 1);
                }
                else
                {
                    useItemList[data.ShopItemList[0].itemId] = 1;
                }
                if (!currentItemList.ContainsKey(data.ShopItemList[0].itemId))
                {
                    currentItemList.Add(data.ShopItemList[0].itemId, 1);
                }
                else
                {
                    currentItemList[data.ShopItemList[0].itemId] = 1;
                }
                DlocalManager.SetMallItem(data.ShopItemList[0].itemId, useItemList[data.ShopItemList[0].itemId]);  //保存信息到本地sqlite
            }
        }



        // Runs after all counts change so each row's repeat state reflects this purchase.
        for (int itemLoop = 0; itemLoop < items.Count; itemLoop++)
        {
            items[itemLoop].NorepeatSet();
            if (items[itemLoop].data.itemId == tempint)
            {
                items[itemLoop].AddAttri(false);
            }
        }
        //全部执行完再徐关闭
        confirmPanel.gameObject.SetActive(false);
    }

    /// <summary>
    /// Reports whether every id listed in the first shop item's itemattri has a count of at least 1
    /// in useItemList. ItemState 2 or an empty list gives false. Example: "3,4" with 3 owned once
    /// and 4 missing returns false.
    /// </summary>
    public bool IsBigLiftBuy()
    {
        if (data.ShopItemList[0].ItemState == 2) return false;
        if (!string.IsNullOrEmpty(data.ShopItemList[0].itemattri))
        {
            string[] temps = data.ShopItemList[0].itemattri.Split(',');
            for (int tempnum = 0; tempnum < temps.Length; tempnum++)
            {
                // A non-integer entry throws, which the callers here do not catch.
                int tempNum = int.Parse(temps[tempnum]);
                if (!useItemList.ContainsKey(tempNum))
                {
                    return false;
                }
                if (useItemList[tempNum] < 1)
                {
                    return false;
                }
            }
            return true;
        }
        return false;
    }

    /// <summary>
    /// Only hides the panel, keeping it and the last chosen item for reuse.
    /// </summary>
    void CancelClick()
    {
        if (confirmPanel != null)
        {
            confirmPanel.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Lets each row reapply its repeat-buy state from the shared counts.
    /// </summary>
    void InitRepeatInfo()
    {
        for(int loop=0;loop<items.Count;loop++)
        {
            items[loop].NorepeatSet();
        }
    }

    /// <summary>
    /// Lets each row recompute its price display.
    /// </summary>
    void InitFreePrice()
    {
        for (int loop = 0; loop < items.Count; loop++)
        {
            items[loop].SetFreePrice();
        }
    }

    /// <summary>
    /// Refreshes every row with the given id: price, repeat state and attribute mark.
    /// </summary>
    public void UpdateItem(int id)
    {
        foreach (MallItemUI item in items)
        {
            if (item.data.itemId == id)
            {
                item.SetFreePrice();
                item.NorepeatSet();
                item.AddAttri(false);
            }
        }
    }
    /// <summary>
    /// 这个是联网情况下更新鲜花的数据
    /// </summary>
    public void UpdateFlower()
    {
        // Offline the balance comes from OVal and is shown through SetLocalFlower, so only the
        // online mode asks the server.
        if(OVal.isNormalGame)
        {
            CreatFlowerUrl(GetFlowerUrl, SetFlower);

        }
        
    }

    public static void IsOpenBigBag()
    {

    }
    #endregion


    #region 用于在mall里记录大礼包信息
    /// <summary>
    /// 保存数据
    /// </summary>
    /// <param name="list"></param>
    public static void SaveData(List<byte> list)
    {
        // Appends the currentItemList count followed by id/value int pairs to the caller's buffer;
        // an empty dictionary appends nothing.
        if(currentItemList.Count>0)
        {
            OWriteData.writeInt(list, currentItemList.Count);
            foreach(int id in currentItemList.Keys)
            {
                OWriteData.writeInt(list, id);
                OWriteData.writeInt(list, currentItemList[id]);
            }
        }
    }
    /// <summary>
    /// 加载数据
    /// </summary>
    /// <param name="read"></param>
    public static void LoadData(OReadData read)
    {
        // Reads the layout SaveData writes. A positive count replaces the whole dictionary, while
        // zero or less keeps the current entries.
        int currentItemCount = read.ReadInt();
        if(currentItemCount>0)
        {
            currentItemList.Clear();
            for(int loop = 0;loop < currentItemCount; loop++)
            {
                currentItemList.Add(read.ReadInt(), read.ReadInt());
            }
        }
    }

    /// <summary>
    /// Encodes purchases as "N|id|current|used|id|current|used…" with one triple per shop item;
    /// counts missing from a dictionary become 0. Example: two items where id 5 has 1/1 and id 7
    /// has none give "2|5|1|1|7|0|0". No shop data or zero items gives an empty string.
    /// </summary>
    public static string SaveCloudData()
    {
        if(OVal.mall != null)
        {
            if(OVal.mall.ItemNum > 0)
            {
                // N is ItemNum, while the triples cover all of ShopItemList, so the two must match
                // for GetCloudData to line up.
                string buyItems = OVal.mall.ItemNum.ToString();
                foreach(DMall.ShopItem shopitem in OVal.mall.ShopItemList)
                {
                    buyItems += "|";
                    buyItems += shopitem.itemId;
                    buyItems += "|";
                    if(currentItemList.ContainsKey(shopitem.itemId))
                    {
                        buyItems += currentItemList[shopitem.itemId];
                    }else
                    {
                        buyItems += "0";
                    }
                    buyItems += "|";
                    if(useItemList.ContainsKey(shopitem.itemId))
                    {
                        buyItems += useItemList[shopitem.itemId];
                    }else
                    {
                        buyItems += "0";
                    }
                }
                return buyItems;
            }else
            {
                return string.Empty;
            }
        }else
        {
            return string.Empty;
        }
    }
    
    /// <summary>
    /// Applies a string from SaveCloudData back to currentItemList. Nothing changes unless N equals
    /// the current dictionary size. Only ids already present get their current count; the used
    /// count is not read.
    /// </summary>
    public static void GetCloudData(string buyItems)
    {
        if(string.IsNullOrEmpty(buyItems))
        {
            return;
        }
        // An empty input returns earlier; otherwise the fields are split on '|' without checking
        // how many there are.
        string[] alldata = buyItems.Split('|');
        int num;
        if (int.TryParse(alldata[0], out num))
        {
            if (currentItemList.Count == num)
            {
                for (int i = 0; i < currentItemList.Count; i++)
                {
                    int id;
                    // Triple i starts after the leading count, so its id is at 3i+1 and its
                    // current count at 3i+2; for i = 1 that is fields 4 and 5.
                    if (int.TryParse(alldata[3 * i + 1], out id))
                    {
                        if (currentItemList.ContainsKey(id))
                        {
                            currentItemList[id] = int.Parse(alldata[3 * i + 2]);
                        }
                    }
                }
            }
        }
    }
    #endregion
}
