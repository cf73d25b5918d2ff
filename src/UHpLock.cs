/*
 * Controls a stamina-lock popup whose buttons and texts Init looks up by name. SetFirstUI fills
 * the texts and picks the visible buttons for one of three cases: a first-use confirmation showing
 * a cost, a notice that names a shop item, or a plain notice. On landscape screens it also moves
 * and resizes the visible buttons. Save and shop clicks pass control to the current SHpLock scene,
 * while close and cancel tear down the scene and the interpreter. Each click hides the popup
 * first.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class UHpLock : MonoBehaviour {

    private Button btnSave = null;

    private Button btnGoMall = null;

    private Button btnClose = null;

    private GameObject info = null;
    private GameObject info1 = null;

    private Button btnCancel = null;

    private bool isFirstUI = false;

    private void Awake()
    {
       Init();
    }

    public void Init()
    {
        btnSave = GameObject.Find("BtSave").GetComponent<Button>();
        btnSave.onClick.AddListener(() => { OnClickBtnSave(); });

        btnGoMall = GameObject.Find("BtShop").GetComponent<Button>();
        btnGoMall.onClick.AddListener(() => { OnClickBtnShop(); });

        btnClose = GameObject.Find("BtX").GetComponent<Button>();
        btnClose.onClick.AddListener(() => { OnClickBtnExit(); });

        // Unlike the other buttons, this one is found relative to this object's transform rather
        // than across the whole scene.
        btnCancel = transform.Find("Btcancel").GetComponent<Button>();
        btnCancel.onClick.AddListener(() => { OnClickBtnExit(); });

        info = GameObject.Find("info").gameObject;
        info1= GameObject.Find("info1").gameObject;
        // When info1 exists, the popup starts with info hidden; SetBtnMallActive later decides
        // which of the two texts shows.
        if(info1!=null)
        {
            info.SetActive(false);

        }
    }

    /// <summary>
    /// hpcost is only used in the first-use branch, and its default of -1 would be printed as it
    /// is.
    /// </summary>
    public void SetFirstUI(bool isfirst, int hpcost=-1)
    {
        isFirstUI = isfirst;
        if (isFirstUI)
        {
            btnGoMall.transform.Find("Text").GetComponent<Text>().text = "确认"; //显示确认字样
            info1.GetComponent<Text>().text = string.Format("继续后面的内容需要消耗{0}点体力哦~是否确认继续呢？",hpcost.ToString()); //显示指定文字
            btnSave.transform.gameObject.SetActive(true);
            btnGoMall.transform.gameObject.SetActive(true);
            btnCancel.transform.gameObject.SetActive(true);
            // The screen counts as landscape when the game width is greater than the height. Three
            // 138-wide buttons at x -162, 0 and 162 leave a 24-unit gap between neighbours.
            if (OVal.iosToUnityGameWidth>OVal.iosToUnityGameHeight) //横屏游戏处理
            {
                //设置三个按钮居中对齐
                btnSave.transform.localPosition = new Vector3(-162, -94, 0.0f);
                btnGoMall.transform.localPosition = new Vector3(0, -94, 0.0f);
                btnCancel.transform.localPosition = new Vector3(162, -94, 0.0f);

                btnSave.transform.GetComponent<RectTransform>().sizeDelta = new Vector2(138, 45);
                btnGoMall.transform.GetComponent<RectTransform>().sizeDelta = new Vector2(138, 45);
                btnCancel.transform.GetComponent<RectTransform>().sizeDelta = new Vector2(138, 45);

            }





        }
        else
        {

            btnGoMall.transform.Find("Text").GetComponent<Text>().text = "前往商城"; //显示商城字样
            // IsHaveHpItem returns -1 when no item is found; any other value is used as the shop
            // item id whose name goes into the text.
            int hpLockid = OVal.mall.IsHaveHpItem(); //检查是否拥有体力锁道具
            if (hpLockid != -1)  //有装备(显示指定的文字)
            {//购买  前往商城
                DMall.ShopItem item = OVal.mall.GetShopItem(hpLockid);
                info.GetComponent<Text>().text = string.Format("体力不足！\n购买{0}可以解锁体力锁哦~", item.Name);

                btnSave.transform.gameObject.SetActive(true);
                btnGoMall.transform.gameObject.SetActive(true);
                btnCancel.transform.gameObject.SetActive(false);

                // Two 168-wide buttons centred at x -100 and 100 leave a 32-unit gap between them.
                if (OVal.iosToUnityGameWidth > OVal.iosToUnityGameHeight) //横屏游戏处理
                {
                    btnSave.transform.localPosition = new Vector3(-100, -94, 0.0f);
                    btnGoMall.transform.localPosition = new Vector3(100, -94, 0.0f);

                    btnSave.transform.GetComponent<RectTransform>().sizeDelta = new Vector2(168, 45);
                    btnGoMall.transform.GetComponent<RectTransform>().sizeDelta = new Vector2(168, 45);
                }

            }
            else  //没有装备(显示固定文字) 
            {  //确认 取消
                // This branch writes to info1 while the item branch writes to info; Init and
                // SetBtnMallActive decide which one is visible, not this method.
                info1.GetComponent<Text>().text = "体力不足！\n每天8点，20点都可以恢复体力哦~";
                btnSave.transform.gameObject.SetActive(true);
                btnGoMall.transform.gameObject.SetActive(false);
                btnCancel.transform.gameObject.SetActive(false);
                if (OVal.iosToUnityGameWidth > OVal.iosToUnityGameHeight) //横屏游戏处理
                {
                    //设置一个按钮mid中间显示
                    btnSave.transform.localPosition = new Vector3(0, -94, 0.0f);
                    btnSave.transform.GetComponent<RectTransform>().sizeDelta = new Vector2(168, 45);      
                }
            }
          
        }
    }
    public void OnClickBtnSave()
    {
        this.gameObject.SetActive(false);
        OVal.data.system.SEClick.Play();
        // The click is forwarded only when the active scene is an SHpLock; otherwise it just hides
        // the popup and plays the sound.
        if (OVal.scene is SHpLock)
        {
            SHpLock scene = OVal.scene as SHpLock;
            scene.GotoSave();
        }
    }

    public void OnClickBtnShop()
    {
        this.gameObject.SetActive(false);
        OVal.data.system.SEClick.Play();
        if (OVal.scene is SHpLock)
        {
            SHpLock scene = OVal.scene as SHpLock;
            scene.GotoShop();
        }
    }
    public void OnClickBtnExit()
    {
        this.gameObject.SetActive(false);
        OVal.data.system.SEClick.Play();
        // The current scene is disposed first, then the message box is hidden, the interpreter
        // ended and OMain notified.
        OVal.scene.dispose();
        UMessageBox.messageBox.SetActive(false);
        OVal.logic.EndInterpreter();
        OMain.GetInstance().UnityToiOSADTip();
    }


    public void SetBtnMallActive(bool active)
    {
        // SetFirstUI(false) builds the notice layout first, and then the mall button and both
        // texts are overridden: active shows info and hides info1, and inactive does the reverse.
        SetFirstUI(false);
        if (btnGoMall!=null)
        {
            btnGoMall.gameObject.SetActive(active);
        }

        if (info!=null)
        {
            info.SetActive(active);
        }

        if (info1 != null)
        {
            info1.SetActive(!active);
        }
    }

}
